/*
 * Opens the properties windows of device, media and database objects through each tab's tree and
 * toolbar, changes a setting, and reloads the page to check what the server kept. Properties walks
 * a dotted node path by expanding each ancestor before selecting the node, and it returns the
 * browser on the last properties popup. Values switches the window's tab and returns its form
 * fields, which the tests use to read setting values. ClearAudit holds the properties page aside
 * while the confirmation popup is answered, then restores it and refreshes it, because the browser
 * holds only one page.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Backup.Tests
{
    // The settings pages of devices, media and the server (address, commands, drivers,
    // storage, media control, audit).
    [Collection("site")]
    public class SettingsTests
    {
        readonly SiteFixture site;
        public SettingsTests(SiteFixture site) { this.site = site; }

        // The properties window of the object selected in the tab's tree, opened with the toolbar.
        internal static Browser Properties(SiteFixture site, int tab, string control, string node, string user = "admin")
        {
            // Uses the user name as the password too, and always presses btnContinue after logging
            // in.
            var browser = new Browser(site.BaseUrl).LogIn(user, user);
            browser.PostBack("btnContinue");
            browser.PostBack("TabStrip", "tab:" + tab);
            // Expands every ancestor of the path in order. For "0.0.0" it posts exp:0, then
            // exp:0.0, then selects sel:0.0.0. A path with no dot, such as "0", skips the loop.
            for (int dot = node.IndexOf('.'); dot > 0; dot = node.IndexOf('.', dot + 1))
                browser.PostBack(control + "$ComboView$TreeView$TreeControl", "exp:" + node.Substring(0, dot));
            browser.PostBack(control + "$ComboView$TreeView$TreeControl", "sel:" + node);
            // The toolbar's btn:4 opens windows, and the last Page_Properties.aspx one is fetched.
            browser.PostBack(control + "$ComboView$Toolbar$ToolbarControl", "btn:4");
            browser.Get(browser.Popups().Last(u => u.StartsWith("Page_Properties.aspx")));
            return browser;
        }

        /// <summary>
        /// The tab argument is the bare index that follows "tab:". The returned values are the ones
        /// a submit would send from that tab.
        /// </summary>
        static Dictionary<string, string> Values(Browser b, string tab)
        {
            b.PostBack("TabStrip", "tab:" + tab);
            return b.Fields();
        }

        [Fact]
        public void ADevicesCommandsAreSavedAndReadBack()
        {
            var browser = Properties(site, 5, "Tab_Device", "0.0.0");
            Assert.Contains("Tape Drive 0 General Status Address Commands", browser.Text());
            browser.PostBack("TabStrip", "tab:2");
            Assert.Contains("Protocol: SCSI Network address: Adapter 0, bus 0, target 4, LUN 0", browser.Text());
            // Reads the stored before-command so the next save can be shown to keep it.
            Assert.Equal("/usr/local/bin/drive-check", Values(browser, "3")["Property_Command$xtbCommandBefore"]);

            browser.PostBack("XbtOK", "", new Dictionary<string, string> { { "Property_Command$xtbCommandFailed", "wall <drive3.msg" } });
            // Reloading the same URL makes the values come from the server rather than from the
            // form just posted.
            browser.Get(browser.Url);
            var values = Values(browser, "3");
            Assert.Equal("/usr/local/bin/drive-check", values["Property_Command$xtbCommandBefore"]);
            Assert.Equal("wall <drive3.msg", values["Property_Command$xtbCommandFailed"]);
        }

        [Fact]
        public void TheServersStorageSettingIsSavedAndReadBack()
        {
            var browser = Properties(site, 8, "Tab_Database", "0");
            browser.PostBack("TabStrip", "tab:1");
            Assert.Contains("Protocol: TCP/IP Network address: 127.0.0.1 port 6101", browser.Text());
            Assert.Equal("Keep every object in one stream", Values(browser, "2")["Property_Storage$xdlStream"]);

            // Select fields are read by option value, so the value posted here must match an
            // existing option.
            browser.PostBack("XbtApply", "", new Dictionary<string, string> { { "Property_Storage$xdlStream", "Put each object fork in its own stream" } });
            browser.Get(browser.Url);
            var values = Values(browser, "2");
            Assert.Equal("Put each object fork in its own stream", values["Property_Storage$xdlStream"]);
            // The audit setting is untouched by saving the stream choice.
            Assert.Equal("Audit every change", values["Property_Storage$xdlAudit"]);
        }

        [Fact]
        public void AMachinesDriversListItsDrivesAndAMediaShowsItsCounters()
        {
            var browser = Properties(site, 5, "Tab_Device", "0.0");
            browser.PostBack("TabStrip", "tab:2");
            browser.PostBack("Property_Drivers$xtvDriverList$xtvDriverTree", "exp:0");
            Assert.Contains("- backupsrv + Clients + Media Agents", browser.Text());
            // Node 0.5 is expanded after its parent 0, because a child can only be expanded once
            // its parent shows.
            browser.PostBack("Property_Drivers$xtvDriverList$xtvDriverTree", "exp:0.5");
            Assert.Contains("- Drives + Tape Drive 0 + Tape Drive 1 + Tape Drive 2 + Tape Drive 3", browser.Text());

            browser = Properties(site, 4, "Tab_Media", "0.0.0");
            browser.PostBack("TabStrip", "tab:1");
            Assert.Contains("Media id: 4101 Volume tag: WEEK-01", browser.Text());
            Assert.Contains("Megabytes written: 25 Megabytes read: 1180 Times written: 6 Times read: 2 Sessions: 6", browser.Text());
        }

        [Fact]
        public void TheDriversRootExpandedAgainShowsEachCategoryOnce()
        {
            var browser = Properties(site, 5, "Tab_Device", "0.0");
            browser.PostBack("TabStrip", "tab:2");
            browser.PostBack("Property_Drivers$xtvDriverList$xtvDriverTree", "exp:0");
            browser.PostBack("Property_Drivers$xtvDriverList$xtvDriverTree", "col:0");
            browser.PostBack("Property_Drivers$xtvDriverList$xtvDriverTree", "exp:0");
            // Expanding the root, collapsing it and expanding it again must list Media Agents
            // once, not once per expand.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(browser.Text(), "Media Agents"));
        }

        // The audit page of a media's properties after the user confirmed its Clear (Yes or No).
        static Browser ClearAudit(SiteFixture site, string node, string answer)
        {
            var browser = Properties(site, 4, "Tab_Media", node);
            browser.PostBack("TabStrip", "tab:2");
            // Kept so the properties window can be restored after the browser moves to the
            // confirmation popup.
            string url = browser.Url, html = browser.Html;
            browser.PostBack("Property_Audit$xbtClear");
            browser.Get(browser.Popups().Last());
            Assert.Contains("Clear the audit log?", browser.Text());
            // The answer only changes the properties window's shown log. Nothing is stored until
            // that window is closed with OK.
            browser.PostBack(answer);
            // The confirmation posts its opener back.
            browser.Url = url;
            browser.Html = html;
            browser.PostBack("xbnRefresh");
            return browser;
        }

        [Fact]
        public void AMediasAuditLogIsShownDownloadedAndCleared()
        {
            var browser = Properties(site, 4, "Tab_Media", "0.0.0");
            browser.PostBack("TabStrip", "tab:2");
            Assert.Contains("11/20/2026 14:00 admin Formatted WEEK-01 12/02/2026 18:30 operator Wrote 25 MB", browser.Text());
            browser.PostBack("Property_Audit$xbtDownload");
            // The download reply replaces Html with the plain log, one line per entry and two
            // spaces between fields.
            Assert.Equal("11/20/2026 14:00  admin  Formatted WEEK-01\n12/02/2026 18:30  operator  Wrote 25 MB to WEEK-01 (Weekly Full)", browser.Html);

            browser = ClearAudit(site, "0.0.0", "xbnYes");
            Assert.DoesNotContain("Formatted WEEK-01", browser.Text());
            browser.PostBack("XbtOK");
            browser.Get(browser.Url);
            browser.PostBack("TabStrip", "tab:2");
            Assert.DoesNotContain("Formatted WEEK-01", browser.Text());
        }

        [Fact]
        public void ACancelledClearKeepsTheAuditLog()
        {
            var browser = ClearAudit(site, "0.0.1", "xbnYes");
            // The Yes answer empties the shown log, but Cancel on the properties window discards
            // that, and the reload still lists the entry.
            Assert.DoesNotContain("Wrote 50 MB", browser.Text());
            browser.PostBack("XbtCancel");
            browser.Get(browser.Url);
            browser.PostBack("TabStrip", "tab:2");
            Assert.Contains("Wrote 50 MB to WEEK-02", browser.Text());
        }

        [Fact]
        public void WithoutTheModifyRightThePagesOnlyShowTheSettings()
        {
            var browser = Properties(site, 8, "Tab_Database", "0", "operator");
            // Operator gets the same window but with OK disabled.
            Assert.Contains("disabled", Tag(browser, "XbtOK"));
            browser.PostBack("TabStrip", "tab:3");
            Assert.Contains("disabled", Tag(browser, "Property_Command$xtbCommandSuccess"));
        }

        // The tag of the named control.
        static string Tag(Browser b, string name)
        {
            // Returns the whole first tag whose name attribute is exactly the given name, or an
            // empty string if there is none.
            return System.Text.RegularExpressions.Regex.Match(b.Html, "<[^>]*name=\"" + System.Text.RegularExpressions.Regex.Escape(name) + "\"[^>]*>").Value;
        }
    }
}
