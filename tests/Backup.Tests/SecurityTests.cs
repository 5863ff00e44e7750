/*
 * Drives the security pages of the running site through the Browser helper, as an administrator
 * and as the operator account, then checks the effect by logging in again or reopening a
 * properties window. Helpers create a user from the New Object window and read tree-node arguments
 * and menu text out of raw HTML. Because Browser holds one page, tests that need a popup and its
 * opener both open save Url and Html first and restore them afterwards. All tests share one site
 * through the "site" collection, and each test that creates a user gives it a name no other test
 * uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Backup.Tests
{
    // Users and groups, their rights, groups and members, logon control, passwords.
    [Collection("site")]
    public class SecurityTests
    {
        readonly SiteFixture site;
        public SecurityTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Finds the link whose text is exactly the given text, allowing images before it, and
        /// returns the 'sel:…' argument from its script call. For example, a link ending in
        /// &amp;#39;sel:0.3&amp;#39;)"&gt;User&lt;/a&gt; gives "sel:0.3". When nothing matches, it
        /// returns an empty string.
        /// </summary>
        static string Node(Browser b, string text)
        {
            return Regex.Match(b.Html, "&#39;(sel:[\\d.]+)&#39;\\)\"[^>]*>(?:<img[^>]*>)*" + Regex.Escape(text) + "</a>").Groups[1].Value;
        }

        /// <summary>
        /// Reads the arguments as alternating key and value, and a later duplicate key overwrites
        /// an earlier one. An odd count throws on the missing value.
        /// </summary>
        static Dictionary<string, string> Values(params string[] pairs)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) d[pairs[i]] = pairs[i + 1];
            return d;
        }

        // The admin's console on the Security tab.
        Browser AdminAtSecurity()
        {
            var browser = Browser.AtConsole(site);
            browser.PostBack("TabStrip", "tab:7");
            return browser;
        }

        // A new user made from the Security tab's New Object window, given a password when one is
        // passed; returns its id.
        static string NewUser(Browser b, string name, string password)
        {
            // Picks User in the object tree and confirms with OK. The first window the page then
            // opens is the new object's properties window, and the id is parsed from that window's
            // objectId. Setting the password as the admin posts no old password. When a password
            // is given, the browser is left on the change-password result.
            b.Get("Page_NewObject.aspx?view=DATABASE&objectId=4294967293");
            b.PostBack("xtvObjects", Node(b, "User"));
            b.PostBack("xbtOk");
            string properties = b.Popups()[0];
            b.Get(properties);
            b.PostBack("XbtOK", "", Values("Property_Generic$NameReadWrite", name));
            string id = Regex.Match(properties, "objectId=(\\d+)").Groups[1].Value;
            if (password != null)
            {
                b.Get("Page_ChangePassword.aspx?objectId=" + id);
                b.PostBack("xbtOk", "", Values("xtbNewPass", password, "xtbConfirmPass", password));
            }
            return id;
        }

        /// <summary>
        /// Collects the caption of each menuitemOffNS item, skipping a leading image and any
        /// &amp;nbsp; run, up to the next &amp; or &lt;.
        /// </summary>
        static string[] Menu(Browser b)
        {
            return Regex.Matches(b.Html, "class=\"menuitemOffNS\"[^>]*>(?:<img[^>]*>)?(?:&nbsp;)*([^&<]*)")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>
        /// Unlike Browser.AtConsole, this presses btnContinue only when the login lands on
        /// Page_EvalWarn.aspx, so a failed login is left on whatever page it reached.
        /// </summary>
        static Browser LogIn(SiteFixture site, string user, string password)
        {
            var browser = new Browser(site.BaseUrl).LogIn(user, password);
            if (browser.Url.EndsWith("Page_EvalWarn.aspx")) browser.PostBack("btnContinue");
            return browser;
        }

        [Fact]
        public void AChangedPasswordIsTheOneTheNextLoginAccepts()
        {
            var admin = AdminAtSecurity();
            string id = NewUser(admin, "pat", "first1");
            // NewUser's last post was the password change, and window.close() in its reply means
            // the change was accepted.
            Assert.Contains("window.close()", admin.Html);

            var pat = LogIn(site, "pat", "first1");
            pat.PostBack("TabStrip", "tab:7");
            // Selects pat's row by finding the grid postback target (ctlNN$ctl00) of the link
            // whose text is pat.
            pat.PostBack("Tab_Security$xdgSecurity$" + Regex.Match(pat.Html, "Tab_Security\\$xdgSecurity\\$(ctl\\d+\\$ctl00)&#39;,&#39;&#39;\\)\">pat<").Groups[1].Value);
            Assert.Contains("Page_ChangePassword.aspx?objectId=" + id, pat.Html);
            pat.Get("Page_ChangePassword.aspx?objectId=" + id);
            Assert.Contains("Old password:", pat.Text());
            pat.PostBack("xbtOk", "", Values("xtbOldPass", "first1", "xtbNewPass", "second2", "xtbConfirmPass", "second2"));
            Assert.Contains("window.close()", pat.Html);

            // A bare Browser is used so a refused login stays visibly on Page_Login.aspx.
            Assert.EndsWith("Page_Login.aspx", new Browser(site.BaseUrl).LogIn("pat", "first1").Url);
            Assert.EndsWith("default.aspx", LogIn(site, "pat", "second2").Url);
        }

        [Fact]
        public void AMemberAddedToAGroupIsAmongTheUsersGroups()
        {
            var admin = AdminAtSecurity();
            // Selects a grid row by its fixed control index. The toolbar's btn:2 must then open
            // the same New Object URL that NewUser fetches directly.
            admin.PostBack("Tab_Security$xdgSecurity$ctl04$ctl00");
            admin.PostBack("Tab_Security$SecurityBar$ToolbarControl", "btn:2");
            Assert.Equal("Page_NewObject.aspx?view=DATABASE&objectId=4294967293", admin.Popups().Last());
            string id = NewUser(admin, "lee", null);

            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=93");
            admin.PostBack("TabStrip", "tab:2");
            // On the Members tab, lee is selected in the right tree and moved over with xbtRight
            // before OK saves the group.
            admin.PostBack("Property_Members$AddRemoveMembers$xtvRight", Node(admin, "lee"));
            admin.PostBack("Property_Members$AddRemoveMembers$xbtRight");
            admin.PostBack("XbtOK");

            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:2");
            // Text() collapses whitespace, so the Member of list reads as one run of names.
            Assert.Contains("Member of Administrators Groups Operators", admin.Text());
        }

        [Fact]
        public void ARightTakenFromOperatorIsMissingAfterTheNextLogin()
        {
            var op = LogIn(site, "operator", "operator");
            op.PostBack("TabStrip", "tab:1");
            op.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "sel:0.0");
            Assert.Contains("Copy...", Menu(op));

            var admin = AdminAtSecurity();
            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=91");
            admin.PostBack("TabStrip", "tab:1");
            // Confirms Create starts checked, so its absence later comes from this change.
            Assert.Contains("checked", Regex.Match(admin.Html, "<input[^>]*xcbCreate[^>]*>").Value);
            admin.PostBack("Property_Permissions$xbtUncheckAll");
            // After Uncheck All no box is posted as checked, so Read and Access are the only
            // rights saved.
            admin.PostBack("XbtOK", "", Values("Property_Permissions$xcbRead", "on", "Property_Permissions$xcbAccess", "on"));

            op = LogIn(site, "operator", "operator");
            op.PostBack("TabStrip", "tab:1");
            op.PostBack("Tab_Backup$ComboView$TreeView$TreeControl", "sel:0.0");
            Assert.DoesNotContain("Copy...", Menu(op));
            // Run Job stays in the menu while Copy... disappears.
            Assert.Contains("Run Job", Menu(op));
        }

        [Fact]
        public void ATrusteeGivenSupervisorOnAUserSetsItsPasswordWithoutTheOldOne()
        {
            var admin = AdminAtSecurity();
            string id = NewUser(admin, "ann", "annann");
            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:1");
            // Add opens the trustee picker as a popup. Choosing operator there and pressing
            // OKButton adds it to the object's trustees.
            admin.PostBack("Property_Permissions$xbtAdd");
            admin.Get(admin.Popups().Last());
            admin.PostBack("TreeControl$TreeControl", Node(admin, "operator"));
            admin.PostBack("OKButton");

            // The picked trustee is in the list when the properties open again.
            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:1");
            admin.PostBack("Property_Permissions$xtvTrustee", Node(admin, "operator"));
            // Saves Supervisor for the trustee just selected in xtvTrustee.
            admin.PostBack("XbtOK", "", Values("Property_Permissions$xcbSupervisor", "on"));

            var op = LogIn(site, "operator", "operator");
            op.PostBack("TabStrip", "tab:7");
            op.Get("Page_ChangePassword.aspx?objectId=" + id);
            // With Supervisor on ann, operator's change-password page asks for no old password,
            // and the new one alone is accepted.
            Assert.DoesNotContain("Old password:", op.Text());
            op.PostBack("xbtOk", "", Values("xtbNewPass", "annnew", "xtbConfirmPass", "annnew"));
            Assert.EndsWith("default.aspx", LogIn(site, "ann", "annnew").Url);
        }

        [Fact]
        public void RightsChangedBeforeATrusteeIsAddedAreTheOnesSaved()
        {
            var admin = AdminAtSecurity();
            string id = NewUser(admin, "cid", null);
            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:1");
            admin.PostBack("Property_Permissions$xbtUncheckAll");
            // The Read box is posted together with Add, so the unsaved rights travel with that
            // postback before the picker opens.
            admin.PostBack("Property_Permissions$xbtAdd", "", Values("Property_Permissions$xcbRead", "on"));
            // Kept so the properties window can be shown again after the browser has moved to the
            // picker.
            string url = admin.Url, html = admin.Html;
            admin.Get(admin.Popups().Last());
            admin.PostBack("TreeControl$TreeControl", Node(admin, "operator"));
            admin.PostBack("OKButton");
            // The picker's OK posts the properties window back to show the new trustee.
            admin.Url = url;
            admin.Html = html;
            admin.PostBack("xbnRefresh");
            Assert.Contains("operator", admin.Text());
            admin.PostBack("XbtOK");

            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:1");
            // Read stays checked and Create unchecked after the trustee was added, so the rights
            // posted with Add are the ones saved.
            Assert.Contains("checked", Regex.Match(admin.Html, "<input[^>]*xcbRead[^>]*>").Value);
            Assert.DoesNotContain("checked", Regex.Match(admin.Html, "<input[^>]*xcbCreate[^>]*>").Value);
        }

        [Fact]
        public void ADisabledAccountIsRefusedAtLogin()
        {
            var admin = AdminAtSecurity();
            string id = NewUser(admin, "kim", "kimkim");
            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:4");
            admin.PostBack("XbtOK", "", Values("Property_LogonControl$xcbAccountDisabled", "on"));

            var kim = new Browser(site.BaseUrl).LogIn("kim", "kimkim");
            // The refused login opens exactly one error popup, and it carries code 251.
            Assert.StartsWith("Page_Error.aspx?errorCode=251", kim.Popups().Single());
            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:4");
            Assert.Contains("checked", Regex.Match(admin.Html, "<input[^>]*xcbAccountDisabled[^>]*>").Value);
        }

        [Fact]
        public void LogonControlSavedInASecondWindowAfterTheFirstClosedWithOK()
        {
            var admin = AdminAtSecurity();
            string id = NewUser(admin, "noa", "noanoa");
            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:4");
            // Holds the Logon Control page as a second window still open after the first is closed
            // with OK.
            string url = admin.Url, html = admin.Html;
            admin.PostBack("XbtOK", "", Values("Property_LogonControl$xcbAccountDisabled", "on"));
            admin.Url = url;
            admin.Html = html;
            // Applies a minimum length from the second window after the first saved the disabled
            // flag.
            admin.PostBack("XbtApply", "", Values("Property_LogonControl$xddlMinPasswordLength", "3"));

            admin.Get("Page_Properties.aspx?view=SECURITY&objectId=" + id);
            admin.PostBack("TabStrip", "tab:4");
            // Skips any unselected numeric options before it and requires the option with value 3
            // to be the selected one.
            Assert.Matches("xddlMinPasswordLength\"[^>]*>(\\s*<option[^>]*>\\d+</option>)*\\s*<option selected=\"selected\" value=\"3\"", admin.Html);
        }

        [Fact]
        public void AWrongOldPasswordIsRefused()
        {
            var op = LogIn(site, "operator", "operator");
            op.PostBack("TabStrip", "tab:7");
            op.Get("Page_ChangePassword.aspx?objectId=91");
            op.PostBack("xbtOk", "", Values("xtbOldPass", "wrong", "xtbNewPass", "other1", "xtbConfirmPass", "other1"));
            // The error shows in a popup, so the popup is fetched to read its message.
            op.Get(op.Popups().Single());
            Assert.Contains("Error 250: The old password is not correct.", op.Text());
            // The failed change leaves operator's old password working.
            Assert.EndsWith("default.aspx", LogIn(site, "operator", "operator").Url);
        }

        [Fact]
        public void TwoDifferentNewPasswordsAreRefused()
        {
            var op = LogIn(site, "operator", "operator");
            op.PostBack("TabStrip", "tab:7");
            op.Get("Page_ChangePassword.aspx?objectId=91");
            op.PostBack("xbtOk", "", Values("xtbOldPass", "operator", "xtbNewPass", "other1", "xtbConfirmPass", "other2"));
            // The mismatch is reported on the same page, and the window does not close.
            Assert.Contains("The two passwords do not match.", op.Text());
            Assert.DoesNotContain("window.close()", op.Html);
            Assert.EndsWith("default.aspx", LogIn(site, "operator", "operator").Url);
        }

        [Fact]
        public void APasswordShorterThanTheLogonControlAllowsIsRefused()
        {
            var op = LogIn(site, "operator", "operator");
            op.PostBack("TabStrip", "tab:7");
            op.Get("Page_ChangePassword.aspx?objectId=91");
            op.PostBack("xbtOk", "", Values("xtbOldPass", "operator", "xtbNewPass", "abc", "xtbConfirmPass", "abc"));
            // A three-character new password gets one error popup with code 252, and the old
            // password still logs in.
            Assert.StartsWith("Page_Error.aspx?errorCode=252", op.Popups().Single());
            Assert.EndsWith("default.aspx", LogIn(site, "operator", "operator").Url);
        }
    }
}
