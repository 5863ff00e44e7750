/*
 * Walks sessions through the running site: the login page, the licence warning on the way to the
 * console, a refused password, logging out through the Yes/No window, and the error page. Each
 * test starts from its own browser, so no test depends on another's cookies.
 */
using System.Linq;
using Xunit;

namespace Backup.Tests
{
    // The session starts, a user logs in, sees the licence warning, logs out,
    // and errors are shown.
    [Collection("site")]
    public class StartTests
    {
        readonly SiteFixture site;
        public StartTests(SiteFixture site) { this.site = site; }

        [Fact]
        public void LoginLeadsThroughTheLicenceWarningToTheConsole()
        {
            var browser = new Browser(site.BaseUrl);
            browser.Get("Page_Login.aspx");
            Assert.Contains("User name:", browser.Text());
            // Fields gives the selected option's value, or the first option's value when none is
            // selected.
            Assert.Contains("BACKUPSRV", browser.Fields()["Login1$xdlStorageServers"]);

            browser.LogIn("admin", "admin");
            // Url is the final address after redirects, so a successful login is expected to land
            // on the warning page.
            Assert.EndsWith("Page_EvalWarn.aspx", browser.Url);
            // 30 days left: the plain expiry text, its "*" items made a list.
            Assert.Contains("It expires in a few weeks.", browser.Text());
            Assert.Contains("<ul><li>", browser.Html);

            browser.PostBack("btnContinue");
            Assert.EndsWith("default.aspx", browser.Url);
            // The console names the logged-in user at the server.
            Assert.Contains("admin@BACKUPSRV", browser.Text());
        }

        [Fact]
        public void WrongPasswordShowsItsErrorAndDoesNotLogIn()
        {
            var browser = new Browser(site.BaseUrl).LogIn("admin", "wrong");
            Assert.EndsWith("Page_Login.aspx", browser.Url);
            // Single requires exactly one popup: the error window.
            var error = browser.Popups().Single();
            Assert.StartsWith("Page_Error.aspx?errorCode=202", error);

            browser.Get(error);
            Assert.Contains("Unknown user name or wrong password.", browser.Text());
            // Asking for the console leads back to the login page, which shows that no session was
            // made.
            browser.Get("default.aspx");
            Assert.EndsWith("Page_Login.aspx", browser.Url);
        }

        [Fact]
        public void LogoutEndsTheConnection()
        {
            var browser = Browser.AtConsole(site);
            int before = browser.Popups().Count;
            browser.PostBack("xlbLogout");
            // The button adds its window to those the menu's File/Logout entry opens.
            Assert.Equal(before + 1, browser.Popups().Count);
            var prompt = browser.Popups().Last();
            Assert.StartsWith("Page_YesNo.aspx", prompt);

            browser.Get(prompt);
            Assert.Contains("Log out from the backup server?", browser.Text());
            browser.PostBack("xbnYes");
            // The browser runs no script, so the next line follows the page's redirect by hand.
            Assert.Contains("document.location.href=\"default.aspx\"", browser.Html);

            browser.Get("default.aspx");
            Assert.EndsWith("Page_Login.aspx", browser.Url);
        }

        [Fact]
        public void ErrorPageShowsTheTextOfItsStatus()
        {
            var browser = new Browser(site.BaseUrl);
            // A page that does not exist is sent to err.aspx with its status.
            browser.Get("Page_Nothing.aspx");
            Assert.Contains("Error:404 File not found.", browser.Text());
            // Each status given to err.aspx shows its own text.
            browser.Get("err.aspx?status=498");
            Assert.Contains("Help files are not installed.", browser.Text());
        }
    }
}
