/*
 * Tests job logs in three places: the logs tab of the instructions page, the Logs tab of a job's
 * properties and the log viewer popup, plus the media instructions list. SelectLog posts the first
 * link naming a job. Confirm answers the delete question in its popup and puts back the page it
 * left. Logs counts the selectable rows of a properties log list, which is checked after OK, after
 * Cancel and on fresh loads.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Backup.Tests
{
    // Job logs (Page_Instruction_Logs' logs tab, the Logs property page,
    // Page_ViewLog) and the media instructions.
    [Collection("site")]
    public class LogsTests
    {
        readonly SiteFixture site;
        public LogsTests(SiteFixture site) { this.site = site; }

        static Browser LogsTab(SiteFixture site)
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Instruction_Logs.aspx?WizardId=9&WizardTitle=Logs");
            // The logs list is on tab 1 of the page.
            browser.PostBack("TabStrip", "tab:1");
            return browser;
        }

        // Selects the first row of the logs list naming that job.
        static void SelectLog(Browser browser, string job)
        {
            // The link's postback has an empty argument, and its text must equal the job name.
            // With no such link, the target posted is empty.
            browser.PostBack(Regex.Match(browser.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + job + "<").Groups[1].Value);
        }

        // Answers Yes in the confirmation the page opened, then shows the page again.
        static void Confirm(Browser browser)
        {
            // Saved because opening the popup replaces the page. Restoring Url and Html sends the
            // next postback to the page with the log list.
            string url = browser.Url, html = browser.Html;
            browser.Get(browser.Popups()[0]);
            Assert.Contains("Delete the selected log?", browser.Text());
            browser.PostBack("xbnYes");
            browser.Url = url;
            browser.Html = html;
        }

        [Fact]
        public void AJobsLogOpensWithItsTextAndDownloads()
        {
            var browser = LogsTab(site);
            Assert.Contains("Mail Server Backup Jobs\\Servers", browser.Text());
            SelectLog(browser, "Mail Server");
            browser.PostBack("Logs_Item$xbtView");
            browser.Get(browser.Popups()[0]);
            Assert.Contains("Log - Mail Server", browser.Text());
            Assert.Contains("Started on Tape Drive 0, media SCRATCH-01. Backed up 320 files", browser.Text());

            browser.PostBack("xbtDownLoad");
            Assert.StartsWith("Job Mail Server\nStarted on Tape Drive 0", browser.Html);
            Assert.DoesNotContain("<form", browser.Html);
        }

        [Fact]
        public void ADeletedLogIsGoneFromTheListAndFromTheJob()
        {
            var browser = LogsTab(site);
            SelectLog(browser, "File Server");
            browser.PostBack("Logs_Item$xbtView");
            // Kept to check later that the viewer no longer shows the deleted log's text.
            string log = browser.Popups()[0];
            browser.PostBack("Logs_Item$XbtDelete");
            Confirm(browser);

            browser.Get("Page_Instruction_Logs.aspx?wizardId=9&wizardTitle=Logs&ActiveTab=1");
            Assert.DoesNotContain("File Server", browser.Text());
            browser.Get("Page_Properties.aspx?view=BACKUP&objectId=24&activeTab=16777219");
            Assert.DoesNotContain("XtvLogsList&#39;,&#39;sel:", browser.Html);
            browser.Get(log);
            Assert.DoesNotContain("Backed up 1 files", browser.Text());
        }

        static int Logs(Browser browser)
        {
            // Each selectable row's link posts XtvLogsList with sel:, so the count is the number
            // of logs listed.
            return Regex.Matches(browser.Html, "XtvLogsList&#39;,&#39;sel:").Count;
        }

        [Fact]
        public void ALogDeletedOnTheLogsPageGoesWithOKAndStaysWithCancel()
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Properties.aspx?view=BACKUP&objectId=20&activeTab=16777219");
            int kept = Logs(browser);
            browser.PostBack("Property_Log$XtvLogsList", "sel:1");
            browser.PostBack("Property_Log$XbtDelete");
            Confirm(browser);
            // Refresh shows the delete in the window that is still open.
            browser.PostBack("xbnRefresh");
            Assert.Equal(kept - 1, Logs(browser));
            // Cancel drops the delete: once the job is reopened, all its logs are back.
            browser.PostBack("XbtCancel");
            browser.Get("Page_Properties.aspx?view=BACKUP&objectId=20&activeTab=16777219");
            Assert.Equal(kept, Logs(browser));

            browser.PostBack("Property_Log$XtvLogsList", "sel:1");
            browser.PostBack("Property_Log$XbtDelete");
            Confirm(browser);
            browser.PostBack("xbnRefresh");
            // OK keeps the delete, so one log fewer remains.
            browser.PostBack("XbtOK");
            browser.Get("Page_Properties.aspx?view=BACKUP&objectId=20&activeTab=16777219");
            Assert.Equal(kept - 1, Logs(browser));
        }

        [Fact]
        public void AJobRunWritesItsOwnLog()
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Properties.aspx?view=RESTORE&objectId=32&activeTab=16777219");
            int kept = Logs(browser);
            // Closed with Cancel, the window keeps no copy of the logs in the session.
            browser.PostBack("XbtCancel");
            browser.Get("Page_YesNo.aspx?view=RESTORE&objectId=32&messageId=460273");
            browser.PostBack("xbnYes");
            // Polls up to 30 times, a second apart, until the count changes, cancelling each time
            // so the window keeps no copy. If no log appears within about 30 s, the assert below
            // fails.
            for (int i = 0, now = kept; i < 30 && now == kept; i++)
            {
                Thread.Sleep(1000);
                browser.Get("Page_Properties.aspx?view=RESTORE&objectId=32&activeTab=16777219");
                now = Logs(browser);
                browser.PostBack("XbtCancel");
            }
            browser.Get("Page_Properties.aspx?view=RESTORE&objectId=32&activeTab=16777219");
            Assert.Equal(kept + 1, Logs(browser));
            // The new log is expected first, at row 0.
            browser.PostBack("Property_Log$XtvLogsList", "sel:0");
            browser.PostBack("Property_Log$XbtView");
            browser.Get(browser.Popups()[0]);
            // The media name varies, so any upper-case name with digits and dashes passes.
            Assert.Matches("Job Restore Project Reports Started on Tape Drive 0, media [-A-Z0-9]+\\. Restored 2 of 2 files, 39 KB\\. Completed", browser.Text());
        }

        [Fact]
        public void LogsOlderThanTheDaysChosenShowOnlyWithAllLogs()
        {
            var browser = LogsTab(site);
            // Counts the Weekly Full rows shown by default; All Logs adds one older log.
            int recent = Regex.Matches(browser.Text(), "Weekly Full Backup Jobs").Count;
            browser.PostBack("Logs_Item$xrdAllLogs", "", new Dictionary<string, string> { { "Logs_Item$Age", "xrdAllLogs" } });
            Assert.Equal(recent + 1, Regex.Matches(browser.Text(), "Weekly Full Backup Jobs").Count);
        }

        [Fact]
        public void TheInstructionsNameEachQueuedJobsMediaAndDownload()
        {
            var browser = Browser.AtConsole(site);
            browser.Get("Page_Instruction_Logs.aspx");
            // The run time varies, and a job's media are listed with commas.
            Assert.Matches("Daily Incremental \\(Backup Jobs\\) Runs: [-0-9: ]+ Device: Tape Drive 0 Media: DAY-MON, DAY-TUE", browser.Text());
            Assert.Contains("Weekly Full (Backup Jobs) Runs:", browser.Text());
            Assert.Contains("Device: Tape Drive 0, Autoloader 0 Media: WEEK-01, WEEK-02", browser.Text());

            browser.PostBack("Instructions_Item$xbtDownLoad");
            // Download sends the instructions as plain text under a title line.
            Assert.StartsWith("Media instructions\n", browser.Html);
            Assert.Contains("Weekly Full (Backup Jobs)\n", browser.Html);
        }
    }
}
