/*
 * Drives the wizard windows opened from the console's Wizards tab, posting each page's fields and
 * Next as a user would. It then checks the jobs the wizards make in the queue and in the
 * properties windows. Node and Marked read the tree controls' markup for a node's select argument
 * and its check box state, so tests can click nodes by their text. Tests that create a job end by
 * deleting it through Delete, leaving the shared site's trees as other tests expect. Each Open,
 * Queue or Properties call logs in anew.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backup.Tests
{
    // The wizards create backup, restore and verify jobs; the media contents wizard.
    [Collection("site")]
    public class WizardTests
    {
        readonly SiteFixture site;
        public WizardTests(SiteFixture site) { this.site = site; }

        // The postback argument that selects the tree node showing this text.
        static string Node(Browser b, string text)
        {
            // Node images may come before the anchor's text. When no node shows that text, the
            // failed match gives an empty string.
            return Regex.Match(b.Html, "&#39;(sel:[\\d.]+)&#39;\\)\"[^>]*>(?:<img[^>]*>)*" + Regex.Escape(text) + "</a>").Groups[1].Value;
        }

        // Whether the check box of the tree node with that text is checked.
        static bool Marked(Browser b, string text)
        {
            // Group 1 succeeds only when the box carries checked="checked".
            var m = Regex.Match(b.Html, "<input type=\"checkbox\"( checked=\"checked\")?[^>]*/>(?:<img[^>]*>|<a[^>]*>)*" + Regex.Escape(text) + "</a>");
            // Fails with the node's text as the message when that node is not in the markup, such
            // as inside an unexpanded branch.
            Assert.True(m.Success, text);
            return m.Groups[1].Success;
        }

        // The Wizards tab's tile (0: this machine … 7: media contents) opens its wizard window.
        static Browser Open(SiteFixture site, int tile)
        {
            var b = Browser.AtConsole(site);
            // The tile index forms the control name; for example, tile 5 gives
            // Tab_Wizard$ctl05$xbtWiz.
            b.PostBack("Tab_Wizard$ctl0" + tile + "$xbtWiz");
            // The first wizard popup in page order is opened in the same browser.
            b.Get(b.Popups().First(p => p.StartsWith("Page_Wizard.aspx")));
            return b;
        }

        static void Next(Browser b, string field = null, string value = null)
        {
            // When a field is given, its value is posted together with the Next button.
            b.PostBack("XbtNext", "", field == null ? null : new Dictionary<string, string> { { field, value } });
        }

        // From the run option item: run later, on this date and time; Finish.
        static void Schedule(Browser b, string on, string at)
        {
            // The Later radio is chosen in its own postback first, so the date and time are posted
            // on the page that follows.
            b.PostBack("RunOption_Item$XrdLater", "", new Dictionary<string, string> { { "RunOption_Item$RunOption", "XrdLater" } });
            b.PostBack("XbtNext", "", new Dictionary<string, string> { { "RunOption_Item$XtbOn", on }, { "RunOption_Item$XtbAt", at } });
        }

        // The console's tab, and the properties window of the tree node with that text.
        static Browser Properties(SiteFixture site, int tab, string tree, string name)
        {
            var b = Browser.AtConsole(site);
            b.PostBack("TabStrip", "tab:" + tab);
            // Node turns the name into the tree's sel: argument.
            b.PostBack(tree + "$ComboView$TreeView$TreeControl", Node(b, name));
            b.Get(b.Popups().First(p => p.StartsWith("Page_Properties.aspx")));
            return b;
        }

        // Deletes the object the properties window shows, so the trees are as the other tests expect.
        static void Delete(Browser properties, string view)
        {
            // The object id is taken from the properties window's URL, the confirm page is asked
            // to delete it, and OKButton answers.
            properties.Get("Page_Confirm.aspx?view=" + view + "&objectId=" + Regex.Match(properties.Url, "objectId=(\\d+)").Groups[1].Value + "&action=Delete");
            properties.PostBack("OKButton");
        }

        static string Queue(SiteFixture site)
        {
            var b = Browser.AtConsole(site);
            b.PostBack("TabStrip", "tab:6");
            return b.Text();
        }

        [Fact]
        public void TheBackupWizardForThisMachineCreatesAScheduledJob()
        {
            var b = Open(site, 0);
            Next(b, "Welcome_Item$XtbJobName", "Nightly Local");
            b.PostBack("Where_Item$deviceList$TreeControl", Node(b, "Tape Drive 0"));
            Next(b);
            Next(b, "BkpOption_Item$BkpOption", "XrdIncr");
            Next(b);
            Next(b);
            // Worked example: "12/20/26" at "09:30 PM" is expected in the queue as 12/20/2026
            // 21:30:00.
            Schedule(b, "12/20/26", "09:30 PM");
            // The window's script closing itself shows that the wizard finished.
            Assert.Contains("window.close()", b.Html);

            Assert.Contains("Nightly Local Backup Job 12/20/2026 21:30:00 Not running 0% 0% admin Once", Queue(site));
            b = Properties(site, 1, "Tab_Backup", "Nightly Local");
            Assert.Contains("value=\"Nightly Local\"", b.Html);
            b.PostBack("TabStrip", "tab:1");
            // the machine the server runs on is marked, the others are not
            Assert.True(Marked(b, "backupsrv"));
            Assert.False(Marked(b, "fileserver"));
            Delete(b, "BACKUP");
        }

        [Fact]
        public void TheRestoreWizardCreatesAJobRestoringWhatWasMarked()
        {
            var b = Open(site, 5);
            Next(b, "Welcome_Item$XtbJobName", "Restore Shared");
            const string tree = "What_Item$selectionList$TreeView$TreeControl";
            // Both branches are expanded first, so that the Shared node's check box is in the
            // markup.
            b.PostBack(tree, "exp:0.1");
            b.PostBack(tree, "exp:0.1.0");
            // Posts the chk: argument of the box just before the Shared anchor, which marks it.
            b.PostBack(tree, Regex.Match(b.Html, "&#39;(chk:[\\d.]+)&#39;\\)\" />(?:<img[^>]*>|<a[^>]*>)+Shared</a>").Groups[1].Value);
            Next(b);
            b.PostBack("Where_Item$deviceList$TreeControl", Node(b, "Tape Drive 0"));
            Next(b);
            Next(b);
            Assert.Contains("window.close()", b.Html);

            b = Properties(site, 2, "Tab_Restore", "Restore Shared");
            b.PostBack("TabStrip", "tab:1");
            // The same branches are expanded again, so that Marked can find Shared and Projects in
            // the markup.
            b.PostBack("Property_Selection$selectionList$TreeView$TreeControl", "exp:0.1");
            b.PostBack("Property_Selection$selectionList$TreeView$TreeControl", "exp:0.1.0");
            Assert.True(Marked(b, "Shared"));
            Assert.False(Marked(b, "Projects"));
            Delete(b, "RESTORE");
        }

        [Fact]
        public void TheMediaContentsListTheFilesBackupsWroteThere()
        {
            var b = Open(site, 7);
            const string media = "Media_Item$mediaList$TreeControl", content = "Content_Item$contentList$TreeView$TreeControl";
            // Substring(4) drops "sel:" to leave the node path, which becomes an exp: argument
            // that expands the node.
            b.PostBack(media, "exp:" + Node(b, "Media").Substring(4));
            b.PostBack(media, "exp:" + Node(b, "Weekly Set").Substring(4));
            b.PostBack(media, Node(b, "WEEK-02"));
            Next(b);
            // Only what WEEK-02 holds is listed, and fileserver is not in it.
            Assert.DoesNotContain("fileserver", b.Text());
            b.PostBack(content, "exp:0.1");
            b.PostBack(content, "exp:0.1.0");
            b.PostBack(content, "exp:0.1.0.0");
            Assert.Contains("+ backupsrv - workstation1 - C: - Documents + notes.txt", b.Text());
            // budget.xls is not among WEEK-02's files.
            Assert.DoesNotContain("budget.xls", b.Text());

            // Back returns to the media page, where another medium is picked.
            b.PostBack("XbtBack");
            b.PostBack(media, "exp:" + Node(b, "Daily Set").Substring(4));
            b.PostBack(media, Node(b, "DAY-MON"));
            Next(b);
            b.PostBack(content, "exp:0.0");
            b.PostBack(content, "exp:0.0.0");
            b.PostBack(content, "exp:0.0.0.0");
            b.PostBack(content, "exp:0.0.0.0.0");
            Assert.Contains("Network - fileserver - D: - Projects - Reports + april.txt", b.Text());
        }

        [Fact]
        public void ANameAlreadyUsedIsRefused()
        {
            var b = Open(site, 0);
            Next(b, "Welcome_Item$XtbJobName", "Weekly Full");
            // The refusal comes as an error popup, and the name field keeps the name that was
            // typed.
            Assert.Contains("Page_Error.aspx?errorCode=54", b.Popups()[0]);
            Assert.Contains("value=\"Weekly Full\"", b.Html);
            // Cancel leaves no job behind.
            b.PostBack("XbtCancel");
        }

        [Fact]
        public void AScheduleDateTheParserRefusesLeavesTheJobUnscheduled()
        {
            var b = Open(site, 6);
            Next(b, "Welcome_Item$XtbJobName", "Verify Leap");
            Next(b);
            b.PostBack("Where_Item$deviceList$TreeControl", Node(b, "Tape Drive 0"));
            Next(b);
            Next(b);
            // February 30 does not exist, so the parser refuses the date.
            Schedule(b, "02/30/27", "09:30 PM");
            // Equal, not StartsWith, because the popup URL must carry an empty errorTitle.
            Assert.Equal("Page_Error.aspx?errorCode=1201&errorTitle=", b.Popups()[0]);

            // The job is saved but not queued, so it is found under the Verify tab and deleted
            // there.
            Assert.DoesNotContain("Verify Leap", Queue(site));
            b = Properties(site, 3, "Tab_Verify", "Verify Leap");
            Assert.Contains("value=\"Verify Leap\"", b.Html);
            Delete(b, "VERIFY");
        }
    }
}
