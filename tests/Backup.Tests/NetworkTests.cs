/*
 * Drives a machine's properties window through its Ping Test, Communication Test, Connections and
 * Diagnostics pages, and the help and about popups, against the shared running site. Most tests
 * open a fresh logged-in browser through Machine, which reaches a node's properties and then
 * switches the tab strip to the page wanted. A test that starts a ping or communication test waits
 * with Thread.Sleep, then posts the page's timer refresh through Refresh. It reads the counters
 * from the form's fields with Value and posts the start/stop button again to stop the test.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Backup.Tests
{
    // Network diagnostics (ping, communication test, connections, diagnostics),
    // help and about.
    [Collection("site")]
    public class NetworkTests
    {
        readonly SiteFixture site;
        public NetworkTests(SiteFixture site) { this.site = site; }

        // The properties of a machine of the Devices tab's network, on the given page.
        Browser Machine(string node, string tab, string user = "admin")
        {
            var browser = SettingsTests.Properties(site, 5, "Tab_Device", node, user);
            browser.PostBack("TabStrip", "tab:" + tab);
            return browser;
        }

        // The refresh the page's timer posts: its script names the target.
        static void Refresh(Browser b, string page)
        {
            string target = page + "$xbnRefresh";
            // Checking the timer script first makes a test fail here if the page names a different
            // refresh target, rather than posting one the page would not send.
            Assert.Contains("targetControl.value = \"" + target + "\"", b.Html);
            // __EVENTTARGET is passed explicitly because PostBack posts a name that it finds as a
            // field or submit button as a button. Passing it forces the event-target form that the
            // timer script uses.
            b.PostBack(target, "", new System.Collections.Generic.Dictionary<string, string> { { "__EVENTTARGET", target } });
        }

        /// <summary>
        /// Throws KeyNotFoundException when the page has no field of that name, so a missing
        /// counter fails the test.
        /// </summary>
        static string Value(Browser b, string name) { return b.Fields()[name]; }

        [Fact]
        public void APingOfAMachineThatAnswersReportsItsReplies()
        {
            var browser = Machine("0.0", "3");
            // The tab strip's whole text is checked, so a renamed or missing page fails here
            // before any test starts.
            Assert.Contains("backupsrv General Address Drivers Ping Test Communication Test Connections Diagnostics", browser.Text());
            browser.PostBack("Property_Ping$xbnStartStop");
            // Half a second lets the answering machine reply at least once before the refresh
            // reads the counters.
            Thread.Sleep(500);
            Refresh(browser, "Property_Ping");
            // int.Parse throws on a non-numeric count, so an empty field also fails.
            Assert.True(int.Parse(Value(browser, "Property_Ping$xtfPacketNo")) >= 1);
            Assert.Matches("^[0-9]+$", Value(browser, "Property_Ping$xtfTripTime"));
            // The same button stops the test, and its label going back to Start Test shows that it
            // stopped.
            browser.PostBack("Property_Ping$xbnStartStop");
            Assert.Contains("value=\"Start Test\"", browser.Html);
        }

        [Fact]
        public void OKWhileAPingRunsEndsThePingAndTheSiteGoesOn()
        {
            var browser = Machine("0.0", "3");
            browser.PostBack("Property_Ping$xbnStartStop");
            Thread.Sleep(500);
            browser.PostBack("XbtOK");
            // The ping's next reply comes after the window's pages were saved.
            Thread.Sleep(2500);
            // A new login reaching the console shows that the site still serves after the late
            // reply.
            Assert.EndsWith("default.aspx", Browser.AtConsole(site).Url);
        }

        [Fact]
        public void AMachineThatDoesNotAnswerLeavesThePingUnansweredAndTheTransferTimedOut()
        {
            var browser = Machine("0.2", "3");
            browser.PostBack("Property_Ping$xbnStartStop");
            // This waits longer than the answering case, giving packets time to go unanswered
            // before the counters are read.
            Thread.Sleep(1300);
            Refresh(browser, "Property_Ping");
            // No packet answered.
            Assert.Equal("0", Value(browser, "Property_Ping$xtfPacketNo"));
            Assert.Equal("0", Value(browser, "Property_Ping$xtfTripTime"));
            browser.PostBack("Property_Ping$xbnStartStop");
            Assert.Contains("value=\"Start Test\"", browser.Html);

            browser = Machine("0.2", "4");
            browser.PostBack("Property_CommTest$xbnStartStop");
            Thread.Sleep(1200);
            Refresh(browser, "Property_CommTest");
            // At least one timeout and no acknowledgements means that every packet sent went
            // unanswered.
            Assert.True(int.Parse(Value(browser, "Property_CommTest$xtfNumberOfTimeouts")) >= 1);
            Assert.Equal("0", Value(browser, "Property_CommTest$xtfNumberOfAcks"));
            browser.PostBack("Property_CommTest$xbnStartStop");
        }

        [Fact]
        public void ACommunicationTestMovesItsPacketsAtTheMachinesSpeed()
        {
            var browser = Machine("0.1", "4");
            browser.PostBack("Property_CommTest$xbnStartStop");
            Thread.Sleep(1000);
            Refresh(browser, "Property_CommTest");
            int packets = int.Parse(Value(browser, "Property_CommTest$xtfPacketNo"));
            Assert.InRange(packets, 1, 1024);
            // Every packet sent is acknowledged, so the two counts must be equal.
            Assert.Equal(packets.ToString(), Value(browser, "Property_CommTest$xtfNumberOfAcks"));
            // The reported rate must fall between 6000 and 12500.
            Assert.InRange(int.Parse(Value(browser, "Property_CommTest$xtfTransferRateKbs")), 6000, 12500);
            browser.PostBack("Property_CommTest$xbnStartStop");
            // This page's button reads Start, not the Start Test shown on the ping page.
            Assert.Contains("value=\"Start\"", browser.Html);
        }

        [Fact]
        public void WithoutTheModifyRightTheTestsCannotStart()
        {
            var browser = Machine("0.1", "4", "operator");
            // [^>]* keeps the match inside the button's own tag, so disabled must belong to that
            // input.
            Assert.Matches("name=\"Property_CommTest\\$xbnStartStop\"[^>]*disabled", browser.Html);
            // Machine opened the Communication Test page, so the Ping Test page is reached by
            // switching tabs in the same window.
            browser.PostBack("TabStrip", "tab:3");
            Assert.Matches("name=\"Property_Ping\\$xbnStartStop\"[^>]*disabled", browser.Html);
        }

        [Fact]
        public void TheConnectionsListTheLoggedInUsersAndTheDiagnosticsTheServer()
        {
            // The operator session must exist before the Connections page is read, so that both
            // users appear in its list.
            var other = new Browser(site.BaseUrl).LogIn("operator", "operator");
            var browser = SettingsTests.Properties(site, 8, "Tab_Database", "0");
            browser.PostBack("TabStrip", "tab:4");
            Assert.Contains("Connections Description Value", browser.Text());
            Assert.Contains("Local admin@BACKUPSRV ASP.NET Web Access", browser.Text());
            Assert.Contains("Local operator@BACKUPSRV ASP.NET Web Access", browser.Text());

            browser.PostBack("TabStrip", "tab:5");
            // This matches against the markup, not Text(), with whitespace runs made one space, so
            // each label and value must sit next to each other with no tag between.
            var text = Regex.Replace(browser.Html, "\\s+", " ");
            // Any count is accepted, because other tests' sessions may still be logged in.
            Assert.Matches("Sessions logged in [0-9]+ Test connections", text);
            Assert.Contains("Machines 3 (1 not answering)", text);
        }

        [Fact]
        public void HelpOpensTheIndexFromTheMenuAndFromAPropertiesWindow()
        {
            var browser = Browser.AtConsole(site);
            // Single throws unless the console opens exactly one help window.
            browser.Get(browser.Popups().Single(u => u.StartsWith("Page_Help.aspx")));
            // Url is the response's final address, so the help request is expected to end at the
            // index.
            Assert.EndsWith("/htmlhelp/index.htm", browser.Url);
            Assert.Contains("Devices The network of machines", browser.Text());

            // The Connections page's help file is not shipped: the index stands in.
            browser = Machine("0.1", "5");
            browser.PostBack("XbtHelp");
            browser.Get(browser.Popups().Single(u => u.StartsWith("Page_Help.aspx?helpId=00321")));
            Assert.EndsWith("/htmlhelp/index.htm", browser.Url);
        }

        [Fact]
        public void AboutShowsTheVersionAndOnlyToALoggedInUser()
        {
            var browser = Browser.AtConsole(site);
            browser.Get(browser.Popups().Single(u => u.StartsWith("Page_About.aspx")));
            Assert.Contains("About Version 399, build 1", browser.Text());

            // A new browser has no cookies, so this request carries no session.
            browser = new Browser(site.BaseUrl);
            browser.Get("Page_About.aspx");
            Assert.DoesNotContain("Version", browser.Text());
            // Without a session the page only closes its own window.
            Assert.Contains("window.close()", browser.Html);
        }
    }
}
