/*
 * Creates, renames, copies, moves and deletes objects by following the site's windows in one
 * Browser, and checks that a user without the modify right gets read-only properties. Node finds a
 * tree node's "sel:" argument from the text it shows, so tests can reach objects they created
 * without knowing their paths. Create goes from the New Object page to the properties popup it
 * opens, saves a name there, and returns the new id taken from that popup's URL. Name reads the
 * name box of the properties window.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Backup.Tests
{
    // New objects, the properties window, copy, move and delete.
    [Collection("site")]
    public class ObjectTests
    {
        readonly SiteFixture site;
        public ObjectTests(SiteFixture site) { this.site = site; }

        // The postback argument that selects the tree node showing this text.
        static string Node(Browser b, string text)
        {
            // Captures "sel:path" from the onclick of the link whose text is text, allowing icon
            // images before that text. A node that is not rendered, such as one under a collapsed
            // parent, gives "".
            return Regex.Match(b.Html, "&#39;(sel:[\\d.]+)&#39;\\)\"[^>]*>(?:<img[^>]*>)*" + Regex.Escape(text) + "</a>").Groups[1].Value;
        }

        // Follows a New Object window: picks the class, names the object in the properties window
        // it opens, saves it, and returns the new object's id.
        static string Create(Browser b, string newObjectUrl, string className, string name)
        {
            b.Get(newObjectUrl);
            // Selects the class's node in the New Object list. OK then opens the new object's
            // properties window as the first popup.
            b.PostBack("xtvObjects", Node(b, className));
            b.PostBack("xbtOk");
            string properties = b.Popups()[0];
            b.Get(properties);
            // The name goes out in the Generic tab's name box together with OK, which saves the
            // object.
            b.PostBack("XbtOK", "", new Dictionary<string, string> { { "Property_Generic$NameReadWrite", name } });
            // The id is the objectId parameter of the properties URL, or "" if the URL has none.
            return Regex.Match(properties, "objectId=(\\d+)").Groups[1].Value;
        }

        static string Name(Browser b)
        {
            // The regex expects value before name in the input tag. When no editable name box is
            // rendered that way, it returns "".
            return Regex.Match(b.Html, "value=\"([^\"]*)\" name=\"Property_Generic\\$NameReadWrite\"").Groups[1].Value;
        }

        [Fact]
        public void ANewObjectIsNamedInItsPropertiesAndShownInTheTree()
        {
            var browser = Browser.AtConsole(site);
            browser.PostBack("TabStrip", "tab:1");
            // Selects folder 0.2 on the Backup tab. Toolbar button 2 then asks for the New Object
            // popup for that node's object.
            browser.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "sel:0.2");
            browser.PostBack("Tab_Backup$ComboView$Toolbar$ToolbarControl", "btn:2");
            Assert.Equal("Page_NewObject.aspx?view=BACKUP&objectId=22", browser.Popups()[0]);
            Create(browser, browser.Popups()[0], "Backup Job", "Nightly Mail");

            browser.Get("default.aspx");
            browser.PostBack("TabStrip", "tab:1");
            browser.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "exp:0.2");
            // With the folder expanded, the new job is listed after its sibling File Server.
            Assert.Contains("+ File Server + Nightly Mail", browser.Text());
        }

        [Fact]
        public void AChangedNameIsShownWhenThePropertiesOpenAgain()
        {
            var browser = Browser.AtConsole(site);
            string id = Create(browser, "Page_NewObject.aspx?view=RESTORE&objectId=4294967294", "Restore Job", "Restore Mail");
            browser.Get("Page_Properties.aspx?view=RESTORE&objectId=" + id);
            Assert.Equal("Restore Mail", Name(browser));
            Assert.Contains("Type: Restore Job", browser.Text());

            // Apply saves without closing the window, and a fresh properties page shows the new
            // name.
            browser.PostBack("XbtApply", "", new Dictionary<string, string> { { "Property_Generic$NameReadWrite", "Restore Mailboxes" } });
            browser.Get("Page_Properties.aspx?view=RESTORE&objectId=" + id);
            Assert.Equal("Restore Mailboxes", Name(browser));
        }

        [Fact]
        public void AFileShowsItsSizeInKilobytes()
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Properties.aspx?view=DEVICE&objectId=68");
            // The file's size is shown in kilobytes with one decimal place.
            Assert.Contains("2.0 KB", browser.Text());
        }

        [Fact]
        public void CopyMoveAndDeleteChangeTheFolders()
        {
            var browser = Browser.AtConsole(site);
            const string home = "Page_NewObject.aspx?view=VERIFY&objectId=4294967294";
            // A folder and two verify jobs are created in the same place, so they appear side by
            // side in the dialogs' trees.
            Create(browser, home, "Job Folder", "Vault");
            string job = Create(browser, home, "Verify Job", "Verify Mail");
            string old = Create(browser, home, "Verify Job", "Verify Old");

            // Copy and move pick the target folder in the dialog's tree.
            foreach (var action in new[] { "Copy", "Move To" })
            {
                // The first pass copies "Verify Mail" into Vault, and the second moves "Verify
                // Old" there.
                browser.Get("Page_Confirm.aspx?view=VERIFY&objectId=" + (action == "Copy" ? job : old) + "&action=" + action);
                // Vault is found by its text only after node 0.2 of the dialog's tree has been
                // expanded.
                browser.PostBack("MediaFolders$TreeControl", "exp:0.2");
                browser.PostBack("MediaFolders$TreeControl", Node(browser, "Vault"));
                browser.PostBack("OKButton");
                // A page that answers with window.close() has carried out the action.
                Assert.Contains("window.close()", browser.Html);
            }
            // Deleting the original leaves only its copy inside Vault.
            browser.Get("Page_Confirm.aspx?view=VERIFY&objectId=" + job + "&action=Delete");
            Assert.Contains("The selected objects will be deleted. Objects: Verify Mail", browser.Text());
            browser.PostBack("OKButton");

            browser.Get("default.aspx");
            browser.PostBack("TabStrip", "tab:3");
            // Vault is still collapsed, so neither job name appears at the top level: one was
            // moved and the other deleted.
            Assert.DoesNotContain("Verify Mail", browser.Text());
            Assert.DoesNotContain("Verify Old", browser.Text());
            // Node returns a "sel:" argument, and swapping in "exp:" expands Vault instead of
            // selecting it.
            browser.PostBack("Tab_Verify$ComboView$TreeView$TreeControl", Node(browser, "Vault").Replace("sel:", "exp:"));
            Assert.Contains("- Vault + Verify Old + Verify Mail", browser.Text());
        }

        [Fact]
        public void ANameUsedInTheTargetFolderIsRefusedOnTheErrorPage()
        {
            var browser = Browser.AtConsole(site);
            // Copies job 23 into Servers, which already holds an object with the same name.
            browser.Get("Page_Confirm.aspx?view=BACKUP&objectId=23&action=Copy");
            browser.PostBack("MediaFolders$TreeControl", "exp:0.0");
            browser.PostBack("MediaFolders$TreeControl", Node(browser, "Servers"));
            browser.PostBack("OKButton");
            // Without window.close() the dialog stays open, and the error page is its first popup.
            Assert.DoesNotContain("window.close()", browser.Html);

            browser.Get(browser.Popups()[0]);
            Assert.Contains("Error 54: An object with this name already exists.", browser.Text());
        }

        [Fact]
        public void WithoutTheModifyRightThePropertiesAreReadOnly()
        {
            // The operator account lacks the modify right; btnContinue gets past the page shown
            // after login.
            var browser = new Browser(site.BaseUrl).LogIn("operator", "operator");
            browser.PostBack("btnContinue");
            browser.Get("Page_Properties.aspx?view=BACKUP&objectId=20");
            Assert.Contains("Name: Daily Incremental Type: Backup Job", browser.Text());
            // The name is shown as text, not in the editable box, so Name finds nothing and
            // returns "".
            Assert.Equal("", Name(browser));
            Assert.Matches("name=\"XbtOK\"[^>]*disabled", browser.Html);
            Assert.Matches("name=\"XbtApply\"[^>]*disabled", browser.Html);
        }
    }
}
