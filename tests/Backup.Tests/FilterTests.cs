/*
 * Drives the site through a Browser bound to the shared SiteFixture. It posts back to tree,
 * toolbar and button controls by name and event argument, then checks the page's HTML, visible
 * text or form fields. Selection opens a job's properties on its Selection tab and expands tree
 * nodes. Instances and Filters follow the popup the toolbar asked for inside the same Browser.
 * Instances then puts the selection page's Url and Html back, so later postbacks reach that page
 * again. Each test saves a change to a job or view and reads it back from a freshly opened page,
 * so the steps within a test depend on their order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backup.Tests
{
    // Filter a job's selection or query a view (Page_Filters and its range pages),
    // and choose the backup instance a restore takes (Page_Instances).
    [Collection("site")]
    public class FilterTests
    {
        /// <summary>
        /// xUnit hands every class in the "site" collection this one fixture and runs them one
        /// after another, so state a test saves stays visible to the tests that follow it.
        /// </summary>
        readonly SiteFixture site;
        public FilterTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Postback targets of the selection tab's tree and toolbar. The tree takes "exp:", "sel:"
        /// or "chk:" plus a dotted node path, and the toolbar takes "btn:" plus a button number.
        /// </summary>
        const string Tree = "Property_Selection$selectionList$TreeView$TreeControl";
        const string Bar = "Property_Selection$selectionList$Toolbar$ToolbarControl";

        // A job's selection tab, its tree opened along the given nodes.
        Browser Selection(string view, int job, params string[] nodes)
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Properties.aspx?view=" + view + "&objectId=" + job);
            // The tab's number is not fixed, so it is read from the TabStrip cell labelled
            // Selection. The regex captures "tab:N" from the onclick that closes with "')" just
            // before that cell's text. With no such cell, Groups[1].Value is "" and the postback
            // goes out with an empty argument.
            browser.PostBack("TabStrip", Regex.Match(browser.Html, "(tab:[0-9]+)&#39;\\)\"[^>]*>Selection</td>").Groups[1].Value);
            // Nodes are expanded in the order given, so a parent such as "0.1" must come before
            // "0.1.0".
            foreach (string node in nodes) browser.PostBack(Tree, "exp:" + node);
            return browser;
        }

        // Runs work on the instances page of a node of the selection tree (the toolbar's Instances
        // button opens it), then comes back to the selection.
        static void Instances(Browser selection, string node, System.Action<Browser> work)
        {
            // The node is selected first so that the toolbar button that follows acts on it.
            selection.PostBack(Tree, "sel:" + node);
            selection.PostBack(Bar, "btn:28");
            // Get replaces the Browser's page with the popup. Keeping the selection page's url and
            // html here lets the last two lines put it back, so later PostBack calls reach the
            // properties window and not the closed popup.
            string url = selection.Url, html = selection.Html;
            // Last() takes the newest popup URL, the one the button just asked for.
            selection.Get(selection.Popups().Last());
            work(selection);
            selection.Url = url;
            selection.Html = html;
        }

        // The row of the instance the page shows chosen: date, status, media.
        static string Chosen(Browser instances)
        {
            // The chosen instance is the row rendered in bold. Singleline lets the lazy .*? run
            // across line breaks up to that row's own </tr>. With no bold row, the result is "".
            string row = Regex.Match(instances.Html, "<tr style=\"font-weight:bold;\">(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
            // Tags become spaces, &nbsp; becomes a space, and runs of whitespace collapse. For
            // example, "<td>No</td><td>&nbsp;content</td>" becomes "No content".
            return Regex.Replace(Regex.Replace(row, "<[^>]*>", " ").Replace("&nbsp;", " "), "\\s+", " ").Trim();
        }

        [Fact]
        public void TheOlderInstancesChosenForTwoFilesAreTheOnesTheRestoreJobHolds()
        {
            // Opens restore job 32 with its tree expanded down to the folder whose files are then
            // listed.
            var browser = Selection("RESTORE", 32, "0.1", "0.1.0", "0.1.0.0");
            // Reports is marked (seed.txt): its files restore their latest backup.
            browser.PostBack(Tree, "exp:0.1.0.0.0");
            // The two files under that folder. The later title check shows that the first one is
            // march.txt.
            foreach (string file in new[] { "0.1.0.0.0.0", "0.1.0.0.0.1" })
                Instances(browser, file, popup =>
                {
                    // The normal content (the latest backup) first, then each instance, newest first.
                    Assert.Matches("Date Status Media No content [A-Za-z]+day, .* Complete DAY-(MON|TUE) [A-Za-z]+day, .* Complete (WEEK-01|DAY-TUE) ", popup.Text());
                    // Before any choice, the bold row is the normal-content row, which shows "No
                    // content".
                    Assert.Equal("No content", Chosen(popup));
                    // The oldest.
                    popup.PostBack(Regex.Matches(popup.Html, "xdgInstances\\$ctl[0-9]+\\$ctl00").Cast<Match>().Last().Value);
                    popup.PostBack("xbnOk");
                });
            // OK on the properties window saves the job. The chosen instances are checked only
            // after the window is opened again.
            browser.PostBack("XbtOK");

            // A fresh window, this time with the files' folder expanded as well, so both file
            // nodes can be selected at once.
            browser = Selection("RESTORE", 32, "0.1", "0.1.0", "0.1.0.0", "0.1.0.0.0");
            Instances(browser, "0.1.0.0.0.0", march =>
            {
                Assert.Contains("Instances of march.txt", march.Text());
                // march.txt's oldest row in the first popup was WEEK-01, and the other file's was
                // DAY-TUE, as the next check shows.
                Assert.EndsWith("Complete WEEK-01", Chosen(march));
                // Details shows the chosen instance's size in the xtbDataSize box.
                march.PostBack("xbnDetails");
                Assert.Equal("15360 bytes", march.Fields()["xtbDataSize"]);
            });
            Instances(browser, "0.1.0.0.0.1", april => Assert.EndsWith("Complete DAY-TUE", Chosen(april)));
        }

        // The job's filter page, opened from the selection's toolbar.
        static void Filters(Browser selection)
        {
            selection.PostBack(Bar, "btn:50");
            // The Browser is left on the filter page and the selection page is not put back, so
            // callers open a new Selection once the filter is saved.
            selection.Get(selection.Popups().Last());
        }

        [Fact]
        public void ASizeFilterHidesTheLargerFilesOfAJobsSelectionUntilItIsReset()
        {
            var browser = Selection("BACKUP", 20, "0.1", "0.1.0", "0.1.0.0");
            // Unfiltered, the expanded Projects folder lists Reports, plan.txt and Shared.
            Assert.Contains("- Projects + Reports + plan.txt + Shared", browser.Text());
            Filters(browser);
            Assert.Equal("Any size", browser.Fields()["xtbSizeRange"]);
            // The range editor replaces the filter page in the same Browser, so its controls are
            // posted to directly.
            browser.PostBack("xbnSizeRange");
            // Changing the range type posts back with the new drop-down value before any size box
            // is filled in.
            browser.PostBack("xddlRangeType", "", new Dictionary<string, string> { { "xddlRangeType", "Less than" } });
            // OK on the range editor returns to the filter page and writes the range's summary
            // into xtbSizeRange.
            browser.PostBack("xbnOk", "", new Dictionary<string, string> { { "xtbMaxSize", "10000" } });
            Assert.Equal("Less than 10000 bytes", browser.Fields()["xtbSizeRange"]);
            // OK on the filter page saves the filter and answers with the window.close() script.
            browser.PostBack("xbnOk");
            Assert.Contains("window.close()", browser.Html);

            // Only plan.txt (4096 bytes) is left in Projects; Reports and Shared hold larger files.
            browser = Selection("BACKUP", 20, "0.1", "0.1.0", "0.1.0.0");
            Assert.Contains("- fileserver - D: - Projects + plan.txt + workstation1", browser.Text());
            Filters(browser);
            // Reset clears the size range back to "Any size". OK then saves that state, so the
            // next Selection shows every file again.
            browser.PostBack("xbnReset");
            Assert.Equal("Any size", browser.Fields()["xtbSizeRange"]);
            browser.PostBack("xbnOk");

            Assert.Contains("- Projects + Reports + plan.txt + Shared", Selection("BACKUP", 20, "0.1", "0.1.0", "0.1.0.0").Text());
        }

        [Fact]
        public void ASizeRangeWhoseMinimumIsAboveItsMaximumIsPulledDownToIt()
        {
            var browser = Selection("BACKUP", 20);
            Filters(browser);
            browser.PostBack("xbnSizeRange");
            browser.PostBack("xddlRangeType", "", new Dictionary<string, string> { { "xddlRangeType", "Between" } });
            // The minimum of 50000 is above the maximum of 20000, so both ends come back as 20000.
            browser.PostBack("xbnOk", "", new Dictionary<string, string> { { "xtbMinSize", "50000" }, { "xtbMaxSize", "20000" } });
            Assert.Equal("Between 20000 and 20000 bytes", browser.Fields()["xtbSizeRange"]);
            browser.PostBack("xbnCancel");
        }

        [Fact]
        public void ADateRangeWithADateTheParserRefusesIsShownAsAnErrorAndNotSaved()
        {
            var browser = Selection("BACKUP", 20);
            Filters(browser);
            browser.PostBack("xbnBackupRange");
            browser.PostBack("xddlRangeType", "", new Dictionary<string, string> { { "xddlRangeType", "After" } });
            // "13/45/26" has no valid month or day, so the date cannot be parsed.
            browser.PostBack("xbnOk", "", new Dictionary<string, string> { { "xtbStartingDate", "13/45/26" } });
            // The error page is the first popup, with code 1201 and an empty title.
            Assert.Equal("Page_Error.aspx?errorCode=1201&errorTitle=", browser.Popups()[0]);
            // Cancel leaves the range editor and returns to the filter page, which still shows
            // "Any date".
            browser.PostBack("xbnCancel");
            Assert.Equal("Any date", browser.Fields()["xtbBackupRange"]);
            browser.PostBack("xbnCancel");
        }

        [Fact]
        public void AQueryOfTheDatabaseForWhatAMediaHoldsLeavesOnlyThoseMachinesInItsTree()
        {
            // Tab 8 is the Database tab. Its toolbar button 62 opens the Query Filters page as a
            // popup.
            var browser = Browser.AtConsole(site);
            browser.PostBack("TabStrip", "tab:8");
            browser.PostBack("Tab_Database$ComboView$Toolbar$ToolbarControl", "btn:62");
            browser.Get(browser.Popups().Last());
            Assert.Contains("Query Filters", browser.Text());
            // The media list takes a media picked in Page_TreeView, in the same window.
            browser.PostBack("xbnAddMedia");
            browser.PostBack("TreeControl$TreeControl", "exp:0.0");
            browser.PostBack("TreeControl$TreeControl", "exp:0.0.0");
            browser.PostBack("TreeControl$TreeControl", "sel:0.0.0.1");
            browser.PostBack("OKButton");
            // The text that follows the list is removed first, so the list's last row, the media
            // just added, ends the text.
            Assert.EndsWith("Hard link Image WEEK-02", browser.Text().Replace(" Last updated by the backup server", "").TrimEnd());
            browser.PostBack("xbnOk");

            // A fresh console with the Database tab's network node expanded shows the tree with
            // the saved query applied.
            browser.Get("default.aspx");
            browser.PostBack("TabStrip", "tab:8");
            browser.PostBack("Tab_Database$ComboView$TreeView$TreeControl", "exp:0.0");
            // WEEK-02 holds files of backupsrv and workstation1 only.
            Assert.Contains("Backup Server - Network + backupsrv + workstation1 Network", browser.Text());
        }
    }
}
