/*
 * Reads what the console draws for each tab, tree node and selection straight from the HTML. Menu
 * collects the enabled menu entries, and Button gets the image file of a toolbar button, which
 * ends in _dis when the button is disabled. Tests post TabStrip and tree events with tab:, exp:,
 * col: or sel: arguments, then compare menus, buttons and text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backup.Tests
{
    // The console's tabs, trees, menu bar and toolbar.
    [Collection("site")]
    public class ConsoleTests
    {
        readonly SiteFixture site;
        public ConsoleTests(SiteFixture site) { this.site = site; }

        // The menu entries that can be chosen (the others are drawn disabled).
        static string[] Menu(Browser b)
        {
            // Enabled entries carry menuitemOffNS; the capture skips an optional icon and &nbsp;
            // padding and stops at the next & or <.
            return Regex.Matches(b.Html, "class=\"menuitemOffNS\"[^>]*>(?:<img[^>]*>)?(?:&nbsp;)*([^&<]*)")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        // The image of the toolbar button with that tooltip: its "_dis" form when disabled.
        static string Button(Browser b, string toolTip)
        {
            // The tooltip is put into the pattern unescaped. When no button matches, the result is
            // an empty string.
            return Regex.Match(b.Html, "<img src=\"Images/([^\"]*)\" alt=\"" + toolTip + "\"").Groups[1].Value;
        }

        [Fact]
        public void EachTabShowsItsViewsObjects()
        {
            var browser = Browser.AtConsole(site);
            Assert.Contains("Wizards Backup Restore Verify Media Devices Queue Security Database admin@BACKUPSRV", browser.Text());
            Assert.Contains("Back up this machine.", browser.Text());

            var shows = new[] { "Weekly Full", "Restore Documents", "Verify Daily", "SCRATCH-01", "Tape Drive 0",
                "Daily Incremental Backup Job", "Administrators Group", "Verify Jobs" };
            // Tabs count from 1, so tab n is checked against shows[n - 1]: tab 1 against Weekly
            // Full, tab 8 against Verify Jobs.
            for (int tab = 1; tab <= shows.Length; tab++)
            {
                browser.PostBack("TabStrip", "tab:" + tab);
                Assert.Contains(shows[tab - 1], browser.Text());
            }
        }

        [Fact]
        public void ExpandingANodeShowsItsChildrenAndCollapsingHidesThem()
        {
            var browser = Browser.AtConsole(site);
            browser.PostBack("TabStrip", "tab:1");
            Assert.DoesNotContain("Mail Server", browser.Text());

            // exp: takes a dotted node path; 0.2 here is Servers.
            browser.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "exp:0.2");
            Assert.Contains("- Servers + Mail Server + File Server", browser.Text());
            // Collapsed, the tree drops the children; the list still shows them.
            browser.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "col:0.2");
            Assert.Contains("+ Servers Servers Mail Server File Server", browser.Text());
        }

        [Fact]
        public void SelectingAnObjectSetsTheMenusAndToolbarItAllows()
        {
            var browser = Browser.AtConsole(site);
            browser.PostBack("TabStrip", "tab:1");
            // With nothing selected, Run Job is off in both the menu and the toolbar.
            Assert.DoesNotContain("Run Job", Menu(browser));
            Assert.Equal("button_11_dis.gif", Button(browser, "Run Job"));

            // Selecting the first job enables Run Job but leaves device actions such as Rewind
            // off.
            browser.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "sel:0.0");
            Assert.Contains("Run Job", Menu(browser));
            Assert.Contains("Properties...", Menu(browser));
            Assert.DoesNotContain("Rewind", Menu(browser));
            Assert.Equal("button_11.gif", Button(browser, "Run Job"));

            // On the device tab, selecting the drive at 0.0.0 swaps this: Rewind is on and Run Job
            // is off.
            browser.PostBack("TabStrip", "tab:5");
            Assert.Equal("button_14_dis.gif", Button(browser, "Rewind"));
            browser.PostBack("Tab_Device$ComboView$TreeView$TreeControl", "sel:0.0.0");
            Assert.Contains("Rewind", Menu(browser));
            Assert.DoesNotContain("Run Job", Menu(browser));
            Assert.Equal("button_14.gif", Button(browser, "Rewind"));
        }

        [Fact]
        public void TheMenusOfferOnlyWhatTheUsersRightsAllow()
        {
            var browser = new Browser(site.BaseUrl).LogIn("operator", "operator");
            // The operator login stops on a page that needs Continue before the console.
            browser.PostBack("btnContinue");
            browser.PostBack("TabStrip", "tab:1");
            browser.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "sel:0.0");
            Assert.Contains("Run Job", Menu(browser));
            Assert.DoesNotContain("Delete", Menu(browser));
            Assert.DoesNotContain("Rename", Menu(browser));
        }
    }
}
