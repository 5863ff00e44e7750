/*
 * Opens a job's properties on a named tab and changes what the job covers: tree check boxes,
 * option drop-downs, and popups such as the device picker or the advanced options. A new window is
 * then opened to check what was saved. Properties finds the tab by its label. Checked and Selected
 * read the rendered check boxes and drop-downs by regex. InPopup visits a popup in the same
 * Browser, then puts the calling page back and posts "xbnRefresh" so that the page reloads
 * whatever the popup stored. Each test works on its own job number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backup.Tests
{
    // What a job backs up, restores or verifies (check boxes),
    // and its backup, restore and verify options with their popups.
    [Collection("site")]
    public class JobSelectionTests
    {
        readonly SiteFixture site;
        public JobSelectionTests(SiteFixture site) { this.site = site; }

        const string Tree = "Property_Selection$selectionList$TreeView$TreeControl";

        // A job's properties, on the tab of that name.
        Browser Properties(string view, int job, string tab)
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Properties.aspx?view=" + view + "&objectId=" + job);
            // The tab's "tab:N" argument is read from the TabStrip cell whose text equals tab. A
            // missing label gives "".
            browser.PostBack("TabStrip", Regex.Match(browser.Html, "(tab:[0-9]+)&#39;\\)\"[^>]*>" + tab + "</td>").Groups[1].Value);
            return browser;
        }

        // The names the selection tree shows checked.
        static string[] Checked(Browser b)
        {
            // Matches each checked box whose onclick posts "chk:path" to the selection tree. It
            // skips the icon and any images inside the link and captures the link text. Only
            // rendered nodes are found, so children of collapsed nodes never appear, and the names
            // come back in tree order.
            return Regex.Matches(b.Html, "checked=\"checked\" onclick=\"__doPostBack\\(&#39;" + Regex.Escape(Tree)
                + "&#39;,&#39;chk:[0-9.]+&#39;\\)\" /><img[^>]*><a[^>]*>(?:<img[^>]*>)*([^<]*)</a>")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        static string Selected(Browser b, string list)
        {
            // Finds the element named list, then the first option marked selected after it, and
            // returns that option's value. With no match, it returns "".
            return Regex.Match(b.Html, "name=\"" + Regex.Escape(list) + "\".*?<option selected=\"selected\" value=\"([^\"]*)\"",
                RegexOptions.Singleline).Groups[1].Value;
        }

        // Opens the popup the page opened, runs it, and comes back to the page as the popup's
        // script does (posting it with "xbnRefresh").
        static void InPopup(Browser b, System.Action<Browser> work)
        {
            // Get replaces the page, so the page's url and html are kept and put back after the
            // work is done.
            string url = b.Url, html = b.Html;
            b.Get(b.Popups().Last());
            work(b);
            b.Url = url;
            b.Html = html;
            // Posting "xbnRefresh" to the restored page stands in for the popup's script, which
            // posts that control in the opener once the popup is done.
            b.PostBack("xbnRefresh");
        }

        [Fact]
        public void FoldersAndFilesMarkedOnABackupJobAreCheckedWhenItsPropertiesOpenAgain()
        {
            var browser = Properties("BACKUP", 23, "Selection");
            Assert.Contains("Network + backupsrv + fileserver + workstation1", browser.Text());
            browser.PostBack(Tree, "exp:0.1");
            // D: is marked before it is expanded.
            browser.PostBack(Tree, "chk:0.1.0");
            // Marking D: marks what it holds; Projects is then left out again.
            browser.PostBack(Tree, "exp:0.1.0");
            // Expanding D: shows its folders, which are already checked because their parent was
            // marked.
            Assert.Equal(new[] { "D:", "Projects", "Shared" }, Checked(browser));
            // Clicking the box again unmarks Projects only, and XbtOK then saves the job.
            browser.PostBack(Tree, "chk:0.1.0.0");
            browser.PostBack("XbtOK");

            browser = Properties("BACKUP", 23, "Selection");
            // Nothing is checked at the top level because D: sits under a collapsed node, and
            // Checked sees only rendered nodes.
            Assert.Empty(Checked(browser));
            browser.PostBack(Tree, "exp:0.1");
            browser.PostBack(Tree, "exp:0.1.0");
            // Expanding Shared shows that its file is checked too.
            browser.PostBack(Tree, "exp:0.1.0.1");
            Assert.Equal(new[] { "D:", "Shared", "handbook.pdf" }, Checked(browser));
        }

        [Fact]
        public void ARestoreJobOffersWhatWasBackedUpAndCancelLeavesItsSelectionAsItWas()
        {
            // The restore tree lists only what was backed up. Under workstation1's Documents there
            // is notes.txt but no budget.xls.
            var browser = Properties("RESTORE", 32, "Selection");
            browser.PostBack(Tree, "exp:0.2");
            browser.PostBack(Tree, "exp:0.2.0");
            browser.PostBack(Tree, "exp:0.2.0.0");
            Assert.Contains("- workstation1 - C: - Documents + notes.txt Documents notes.txt", browser.Text());
            Assert.DoesNotContain("budget.xls", browser.Text());
            browser.PostBack(Tree, "chk:0.0");
            Assert.Equal(new[] { "backupsrv" }, Checked(browser));
            // Cancel drops the check on backupsrv, so the reopened tree has nothing checked.
            browser.PostBack("XbtCancel");

            Assert.Empty(Checked(Properties("RESTORE", 32, "Selection")));
        }

        [Fact]
        public void ChangedBackupOptionsAreReadBackWhenThePropertiesOpenAgain()
        {
            // Controls of the backup-options control are posted under this name prefix.
            const string page = "Property_BackupOption$";
            var browser = Properties("BACKUP", 24, "Backup Options");
            Assert.Equal("1", Selected(browser, page + "XdlPasses"));
            Assert.Contains("Media location: Devices: Media:", browser.Text());

            // A device chosen in Page_SelectObject.
            browser.PostBack(page + "XbtAddDevice");
            InPopup(browser, popup =>
            {
                Assert.Contains("Select the item to use and choose OK.", popup.Text());
                popup.PostBack("TreeControl$TreeControl", "sel:0.0.0.0");
                popup.PostBack("OKButton");
            });
            Assert.Contains("Devices: backupsrv\\Tape Drive 0 Media:", browser.Text());

            // An advanced option, saved by Page_AdvancedOptions itself.
            browser.PostBack(page + "xbtAdvanceOpt");
            InPopup(browser, popup =>
            {
                Assert.Contains("File Server", popup.Text());
                // The user clears one box and ticks another.
                popup.Html = popup.Html.Replace("name=\"xcbMacFinder\" checked=\"checked\"", "name=\"xcbMacFinder\"");
                // The extra field posts xcbAutoPrint as "on", as a ticked box would.
                popup.PostBack("xbtOk", "", new Dictionary<string, string> { { "xcbAutoPrint", "on" } });
            });
            // The two drop-downs are posted with new values together with the properties window's
            // OK, which saves the options.
            browser.PostBack("XbtOK", "", new Dictionary<string, string> {
                { page + "XdlPasses", "3" }, { page + "XdlCompressionType", "Fast compression" } });

            browser = Properties("BACKUP", 24, "Backup Options");
            Assert.Equal("3", Selected(browser, page + "XdlPasses"));
            Assert.Equal("Fast compression", Selected(browser, page + "XdlCompressionType"));
            Assert.Contains("Devices: backupsrv\\Tape Drive 0 Media:", browser.Text());
            // The advanced options page shows its boxes from what it saved: the cleared box is
            // absent from the form and the ticked one is present.
            browser.PostBack(page + "xbtAdvanceOpt");
            browser.Get(browser.Popups().Last());
            Assert.DoesNotContain("xcbMacFinder", browser.Fields().Keys);
            Assert.Contains("xcbAutoPrint", browser.Fields().Keys);
        }

        [Fact]
        public void AChangedRestoreOptionIsReadBack()
        {
            const string page = "Property_RestoreOption$";
            var browser = Properties("RESTORE", 30, "Restore Options");
            Assert.Equal("Log a summary only", Selected(browser, page + "XdlLogOptions"));
            Assert.Equal("12", Selected(browser, page + "XdlDelay"));
            Assert.Contains("Devices: Network\\backupsrv\\Tape Drive 0", browser.Text());
            browser.PostBack("XbtOK", "", new Dictionary<string, string> { { page + "XdlLogOptions", "Log errors only" }, { page + "XcbRestore", "on" } });

            browser = Properties("RESTORE", 30, "Restore Options");
            Assert.Equal("Log errors only", Selected(browser, page + "XdlLogOptions"));
            Assert.Equal("12", Selected(browser, page + "XdlDelay"));
            Assert.Contains(page + "XcbRestore", browser.Fields().Keys);
        }

        [Fact]
        public void ADeviceRemovedFromAVerifyJobAfterTheConfirmationStaysRemoved()
        {
            const string page = "Property_VerifyOption$";
            var browser = Properties("VERIFY", 41, "Verify Options");
            Assert.Contains("Devices: backupsrv\\Tape Drive 0 backupsrv\\Autoloader 0 ", browser.Text());
            // Selects the second device in the list, the Autoloader.
            browser.PostBack(page + "XtvDeviceList", "sel:1");
            browser.PostBack(page + "XbtDeleteDevice");
            // The delete button does not delete at once. It opens a Yes/No page whose URL names
            // the job, the message and the control that asked.
            Assert.StartsWith("Page_YesNo.aspx?view=VERIFY&objectId=41&messageId=460226&other1=Property_VerifyOption.ascx&other2=62&",
                browser.Popups().Last());
            InPopup(browser, popup =>
            {
                Assert.Contains("Delete the selected item?", popup.Text());
                // Yes deletes the device, and InPopup's "xbnRefresh" then reloads the list with
                // only the tape drive, followed by the "Last" label.
                popup.PostBack("xbnYes");
            });
            Assert.Contains("Devices: backupsrv\\Tape Drive 0 Last", browser.Text());
            browser.PostBack("XbtOK");

            // A new window shows the device still gone, because XbtOK saved the job.
            Assert.Contains("Devices: backupsrv\\Tape Drive 0 Last", Properties("VERIFY", 41, "Verify Options").Text());
        }

        [Fact]
        public void MediaPasswordsThatDoNotMatchAreNotHandedBack()
        {
            var browser = Properties("BACKUP", 21, "Backup Options");
            browser.PostBack("Property_BackupOption$XbtMediaPassword");
            browser.Get(browser.Popups().Last());
            // The two password boxes differ by two swapped letters.
            browser.PostBack("xbtOk", "", new Dictionary<string, string> { { "xtbNewPass", "secret" }, { "xtbConfirmPass", "secrte" } });
            Assert.Contains("The two passwords do not match.", browser.Text());
            // The popup stays open with its message and has no "xbnRefresh" call, so the opener is
            // not refreshed and no password is handed back.
            Assert.DoesNotContain("xbnRefresh", browser.Html);
        }
    }
}
