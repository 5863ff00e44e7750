using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Backup.Tests
{
    // Run, stop, pause and continue a job, watch its status, view the queue. Each test
    // runs its own job and leaves it not running.
    [Collection("site")]
    public class RunTests
    {
        readonly SiteFixture site;
        public RunTests(SiteFixture site) { this.site = site; }

        // Opens the window at url and answers Yes; the page it shows is left showing.
        static void Yes(Browser browser, string url)
        {
            browser.Get(url);
            browser.PostBack("xbnYes");
        }

        // Runs the job at the tree node of the tab from the toolbar, as confirmed in the Yes/No
        // window; returns the status window it opens.
        static string Run(Browser browser, int tab, string tabName, string node)
        {
            browser.PostBack("TabStrip", "tab:" + tab);
            browser.PostBack(tabName + "$ComboView$TreeView$TreeControl", "sel:" + node);
            browser.PostBack(tabName + "$ComboView$Toolbar$ToolbarControl", "btn:12");
            Yes(browser, browser.Popups().Last());
            return browser.Popups().Single(u => u.StartsWith("Page_JobStatus.aspx"));
        }

        static string Queue(Browser browser)
        {
            browser.Get("default.aspx");
            browser.PostBack("TabStrip", "tab:6");
            return browser.Text();
        }

        // Selects the job's row in the queue: the toolbar and menus then act on it.
        static void SelectRow(Browser browser, string job)
        {
            Queue(browser);
            browser.PostBack(Regex.Match(browser.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + job + "</a>").Groups[1].Value);
        }

        static string MenuPrompt(Browser browser, string messageId)
        {
            return browser.Popups().Single(u => u.StartsWith("Page_YesNo.aspx") && u.EndsWith("messageId=" + messageId));
        }

        [Fact]
        public void ARunJobShowsRunningInTheQueueAndItsStatusThenCompletes()
        {
            var browser = Browser.AtConsole(site);
            Assert.DoesNotContain("Restore Documents", Queue(browser));
            string status = Run(browser, 2, "Tab_Restore", "0.0");
            Assert.Matches("Restore Documents Restore Job [0-9/: ]+ (Starting|Running) ", Queue(browser));

            browser.Get(status);
            Assert.Contains("Job Status - Restore Documents", browser.Text());
            // The timer's and the confirmations' script finds the form by its name.
            Assert.Contains("<form name=\"Page_JobStatus\"", browser.Html);
            Assert.Matches("Starting|Running", browser.Fields()["JobStatus"]);
            Assert.Equal("2", browser.Fields()["ObjectsSelected"]);
            // The page's timer posts the refresh back until the job has ended.
            for (int i = 0; i < 30 && browser.Fields()["JobStatus"] != "Completed"; i++)
            {
                Thread.Sleep(1000);
                browser.PostBack("xbnRefresh");
            }
            Assert.Equal("Completed", browser.Fields()["JobStatus"]);
            Assert.Equal("2", browser.Fields()["ObjectsCompleted"]);
            Assert.Equal("39 KB completed", browser.Fields()["SizeCompleted"]);
            // Run only now, it has left the queue.
            Assert.DoesNotContain("Restore Documents", Queue(browser));
        }

        [Fact]
        public void PauseAndStopChangeTheJobsStateInTheQueue()
        {
            var browser = Browser.AtConsole(site);
            Run(browser, 1, "Tab_Backup", "0.1");
            SelectRow(browser, "Weekly Full");
            Yes(browser, MenuPrompt(browser, "460300"));
            Assert.Matches("Weekly Full Backup Job [0-9/: ]+ Paused [0-9]+% 0% admin Weekly", Queue(browser));

            SelectRow(browser, "Weekly Full");
            browser.PostBack("Tab_Queue$QueueBar$ToolbarControl", "btn:13");
            Assert.DoesNotContain(browser.Popups(), u => u.StartsWith("Page_Error.aspx"));
            // A scheduled job stays in the queue for its next run.
            browser.PostBack("Tab_Queue$xbnRefresh");
            Assert.Contains("Weekly Full Backup Job", browser.Text());
            Assert.Matches("Weekly Full Backup Job [0-9/: ]+ Not running 0% 0% admin Weekly", browser.Text());
        }

        [Fact]
        public void StoppingAJobThatIsNotRunningShowsTheEnginesRefusal()
        {
            var browser = Browser.AtConsole(site);
            Run(browser, 3, "Tab_Verify", "0.0");
            browser.Get("default.aspx");
            browser.PostBack("TabStrip", "tab:3");
            browser.PostBack("Tab_Verify$ComboView$TreeView$TreeControl", "sel:0.0");
            string url = browser.Url, console = browser.Html;
            // Stopped in another window, the console's toolbar still offers Stop.
            Yes(browser, MenuPrompt(browser, "460274"));
            browser.Url = url;
            browser.Html = console;
            browser.PostBack("Tab_Verify$ComboView$Toolbar$ToolbarControl", "btn:13");
            var error = browser.Popups().Single(u => u.StartsWith("Page_Error.aspx"));
            Assert.StartsWith("Page_Error.aspx?errorCode=231", error);
            browser.Get(error);
            Assert.Contains("The job is not running.", browser.Text());
        }

        [Fact]
        public void PauseAndContinueGoInTurn()
        {
            var browser = Browser.AtConsole(site);
            string status = Run(browser, 3, "Tab_Verify", "0.1");
            browser.Get(status);
            browser.PostBack("PauseButton");
            browser.PostBack("xbnRefresh");
            Assert.Equal("Paused", browser.Fields()["JobStatus"]);
            browser.PostBack("ContinueButton");
            Assert.Matches("Starting|Running", browser.Fields()["JobStatus"]);
            string url = browser.Url, page = browser.Html;

            // Paused again from the console's menu, the status window still offers Pause.
            browser.Get("default.aspx");
            browser.PostBack("TabStrip", "tab:3");
            browser.PostBack("Tab_Verify$ComboView$TreeView$TreeControl", "sel:0.1");
            Yes(browser, MenuPrompt(browser, "460300"));
            browser.Url = url;
            browser.Html = page;
            browser.PostBack("PauseButton");
            var error = browser.Popups().Single();
            Assert.StartsWith("Page_Error.aspx?errorCode=233", error);
            Assert.Equal("Paused", browser.Fields()["JobStatus"]);
            browser.Get(error);
            Assert.Contains("The job is already paused.", browser.Text());

            browser.Get(status);
            browser.PostBack("ContinueButton");
            // ConfirmStop's target.
            browser.PostBack("StopButton");
            browser.PostBack("xbnRefresh");
            Assert.Equal("Terminated", browser.Fields()["JobStatus"]);
        }
    }
}
