/*
 * Drives the alert, trace and report pages through Browser sessions on one SiteFixture, shared by
 * the site collection, so tests see each other's changes on the server. OpenAlert selects an alert
 * row by replaying its postback and follows View into the prompt popup. Report polls Refresh until
 * the answer is no longer a form. Answers, logins and printed reports are then checked on
 * Page_Messages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Backup.Tests
{
    // Alerts are seen and answered, the server's trace messages read, reports
    // run and downloaded.
    [Collection("site")]
    public class AlertsTests
    {
        readonly SiteFixture site;
        public AlertsTests(SiteFixture site) { this.site = site; }

        // Opens the alert of that job with that text from the alert list, as its View button does.
        static void OpenAlert(Browser b, string job, string details)
        {
            // Reloads the list so the row search sees the current alerts.
            b.Get("Page_Alert.aspx");
            // Rows are matched lazily across lines, so each match ends at its first </tr>. First
            // throws unless a row holds both the job and the details as whole cell texts, e.g.
            // >Weekly Full< but not >Weekly Full Backup<.
            var row = Regex.Matches(b.Html, "<tr.*?</tr>", RegexOptions.Singleline).Cast<Match>()
                .First(m => m.Value.Contains(">" + job + "<") && m.Value.Contains(">" + details + "<"));
            // Takes the HTML-encoded first argument of the row's __doPostBack call; posting it
            // selects the row, and View needs a selected row.
            b.PostBack(Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value);
            b.PostBack("xbtView");
            // The last listed popup is taken as the prompt.
            b.Get(b.Popups().Last());
        }

        // The report Download started: Refresh, once the report is done, sends it.
        static string Report(Browser b)
        {
            // At most 20 tries 250 ms apart, about 5 s, then returns whatever came last, so a slow
            // report fails the callers' asserts instead of hanging.
            for (int i = 0; i < 20 && b.Html.Contains("<form"); i++)
            {
                Thread.Sleep(250);
                b.PostBack("xbtRefresh");
            }
            return b.Html;
        }

        [Fact]
        public void PendingAlertIsListedAnsweredAndGone()
        {
            var browser = Browser.AtConsole(site);
            Assert.Contains("src=\"Images\\alert_animation.gif\"", browser.Html);
            // An image button click is posted with its .x and .y coordinates, so both are sent.
            browser.PostBack("ximgAlert", "", new Dictionary<string, string> { { "ximgAlert.x", "1" }, { "ximgAlert.y", "1" } });
            Assert.StartsWith("Page_Alert.aspx", browser.Popups().Last());

            OpenAlert(browser, "Weekly Full", "The media was not found.");
            Assert.Contains("The media was not found. Insert the media WEEK-01 into Tape Drive 0, then choose Retry. Job: Weekly Full Device: Tape Drive 0 Media: WEEK-01", browser.Text());
            Assert.Contains("src=\"Images\\alert_warning.gif\"", browser.Html);
            browser.PostBack("xbtAbort");
            Assert.Contains("window.close()", browser.Html);

            browser.Get("Page_Alert.aspx");
            Assert.Contains("Daily Incremental A job needs attention.", browser.Text());
            Assert.DoesNotContain("Weekly Full The media was not found.", browser.Text());
            browser.Get("Page_Messages.aspx");
            Assert.Contains("of job Weekly Full answered Abort by admin.", browser.Text());
        }

        [Fact]
        public void AJobStoppedBeforeItsEndRaisesAnAlert()
        {
            var browser = Browser.AtConsole(site);
            // Both confirmations for object 24 are answered Yes. Afterwards the trace shows File
            // Server started, then stopped early, which raises the alert opened below.
            browser.Get("Page_YesNo.aspx?view=BACKUP&objectId=24&messageId=460273");
            browser.PostBack("xbnYes");
            browser.Get("Page_YesNo.aspx?view=BACKUP&objectId=24&messageId=460274");
            browser.PostBack("xbnYes");

            OpenAlert(browser, "File Server", "A job needs attention.");
            Assert.Contains("A job needs attention. The job was stopped before it completed: 0 of 1 files were done. Job: File Server Device: Tape Drive 0", browser.Text());
            // Kept because View Log moves the browser to the log popup; Continue is then posted on
            // the reopened prompt.
            string prompt = browser.Url;
            browser.PostBack("xbtViewLog");
            browser.Get(browser.Popups().Single(u => u.StartsWith("Page_ViewLog.aspx?")));
            Assert.Contains("Job File Server Started on Tape Drive 0", browser.Text());
            browser.Get(prompt);
            browser.PostBack("xbtContinue");
            browser.Get("Page_Messages.aspx");
            // Each [0-9/: ]+ stands for a varying timestamp, and the three lines must come in this
            // order.
            Assert.Matches("Job File Server started.\\s+[0-9/: ]+Job File Server stopped, 0 of 1 files done.\\s+[0-9/: ]+Alert [0-9]+ raised by job File Server: A job needs attention.", browser.Text());
            Assert.Contains("of job File Server answered Continue by admin.", browser.Text());
        }

        [Fact]
        public void AnAnsweredAlertCannotBeAnsweredAgain()
        {
            var browser = Browser.AtConsole(site);
            OpenAlert(browser, "Mail Server", "File not found.");
            string prompt = browser.Url;
            browser.PostBack("xbtContinue");

            browser.Get(prompt);
            // Reopened, the prompt drops the alert text and opens one popup saying the alert was
            // already answered.
            Assert.DoesNotContain("File not found.", browser.Text());
            browser.Get(browser.Popups().Single());
            Assert.Contains("The alert was already answered.", browser.Text());
        }

        [Fact]
        public void TracePageShowsTheLinesTheServerWroteForLogins()
        {
            // A separate session logs in so the admin's trace page records another user's login.
            new Browser(site.BaseUrl).LogIn("operator", "operator");
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Messages.aspx");
            Assert.Contains("User operator logged in.", browser.Text());

            new Browser(site.BaseUrl).LogIn("operator", "guess");
            // The refused login appears only after Refresh reloads the trace.
            Assert.DoesNotContain("Login refused for user operator.", browser.Text());
            browser.PostBack("xbtRefresh");
            Assert.Contains("Login refused for user operator.", browser.Text());
            browser.PostBack("xbnDownload");
            // Download sends the trace as plain text, ending with the refused login after two
            // spaces.
            Assert.EndsWith("  Login refused for user operator.\n", browser.Html);
        }

        [Fact]
        public void TracePageClosesWithoutALogin()
        {
            var browser = new Browser(site.BaseUrl);
            browser.Get("Page_Messages.aspx");
            // Without a login the page only closes its window and lists no messages.
            Assert.Contains("window.close();", browser.Html);
            Assert.DoesNotContain("logged in.", browser.Text());
        }

        [Fact]
        public void JobReportDownloadsWithTheSeededJobs()
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Reports.aspx");
            Assert.Contains("Job Report", browser.Fields()["xdlReportType"]);
            Assert.Equal("Backup Server", browser.Fields()["xtbStartingObj"]);

            browser.PostBack("xbtDownload");
            string report = Report(browser);
            Assert.Contains("Starting object: Backup Server", report);
            // Other tests add jobs: the numbers are not fixed.
            Assert.Matches("\\d  Backup Jobs\\\\Daily Incremental\n +next run: \\d\\d/", report);
            // A job with no schedule reads not scheduled, while a scheduled one shows a date.
            Assert.Matches("\\d  Backup Jobs\\\\Servers\\\\Mail Server\n +next run: not scheduled", report);
            Assert.Matches("\\d  Verify Jobs\\\\Verify Daily\n", report);
            browser.Get("Page_Messages.aspx");
            Assert.Contains("Report Job Report printed for Backup Server.", browser.Text());
        }

        [Fact]
        public void ABrowsedStartingObjectLimitsTheReport()
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Reports.aspx");
            // Saved because Browse moves the browser into the tree popup; both are restored after
            // OK.
            string url = browser.Url, page = browser.Html;
            browser.PostBack("xbtBrowse");
            browser.Get(browser.Popups().Last());
            // Takes the sel: argument of the tree link whose text, after any icons, is Verify
            // Jobs, and posts it to select that node.
            browser.PostBack("TreeControl$TreeControl", Regex.Match(browser.Html, "&#39;(sel:[\\d.]+)&#39;\\)\"[^>]*>(?:<img[^>]*>)*Verify Jobs</a>").Groups[1].Value);
            browser.PostBack("OKButton");
            // OK answers with a script that would post xbnRefresh on the opener. The browser runs
            // no script, so the test posts it itself.
            Assert.Contains("thisForm.__EVENTTARGET.value = \"xbnRefresh\"", browser.Html);

            browser.Url = url;
            browser.Html = page;
            browser.PostBack("xbnRefresh");
            Assert.Equal("Verify Jobs", browser.Fields()["xtbStartingObj"]);
            browser.PostBack("xbtDownload");
            string report = Report(browser);
            Assert.Contains("Verify Daily", report);
            Assert.DoesNotContain("Daily Incremental", report);
        }

        [Fact]
        public void ARangeThatIsNoNumberBecomesOneToTen()
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Reports.aspx");
            browser.PostBack("xdlReportType", "", new Dictionary<string, string> { { "xdlReportType", "Media Report" } });
            Assert.Equal("Media", browser.Fields()["xtbStartingObj"]);
            // A radio button posts its group name with its value, here Range=xrdRange.
            browser.PostBack("xrdRange", "", new Dictionary<string, string> { { "Range", "xrdRange" } });
            // From is no number, so the page resets the range to 1 to 10, although To was 3.
            browser.PostBack("xbtDownload", "", new Dictionary<string, string> { { "xtbFrom", "two" }, { "xtbTo", "3" } });
            Assert.Equal("1", browser.Fields()["xtbFrom"]);
            Assert.Equal("10", browser.Fields()["xtbTo"]);

            string report = Report(browser);
            // Media 4 being listed shows that the range 1 to 10 was used, not one ending at 3.
            Assert.Contains("   1  Weekly Set\\WEEK-01", report);
            Assert.Contains("   4  ", report);
        }
    }
}
