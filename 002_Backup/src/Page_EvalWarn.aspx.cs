/*
 * Shows license warnings and lets the user continue or go to a purchase address. On first load it
 * reads flags from the application object and, if there are none, sends the user on to
 * default.aspx. Otherwise ShowWarnings adds a browser alert for each set flag and fills a cell
 * with an expiry notice chosen by the days left. The two buttons post back to handlers that
 * redirect.
 */
namespace Backup
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using static Backup.UI;
    using static Backup.Dtb;
    using static Backup.Svc;
   
    public class Page_EvalWarn : System.Web.UI.Page
    {
        private Global m_App;
        /// <summary>
        /// This is copied from the application only on the first, non-postback request. Each
        /// request gets a new page object, so the value is zero during button postbacks, where it
        /// is not read.
        /// </summary>
        private uint m_licenseFlags;
        protected System.Web.UI.WebControls.Button btnContinue;
        protected System.Web.UI.WebControls.Button btnBuyNow;
        protected System.Web.UI.HtmlControls.HtmlTableCell xltWarning;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;

        private void Page_Load(object sender, System.EventArgs e)
        {   
            m_App = (Global)Context.ApplicationInstance;

            if (!IsPostBack)    
            {
                btnBuyNow.Text = UI.Message(UI.cMSGID.MSG_BUTTON_BUY_NOW);
                btnContinue.Text = UI.Message(UI.cMSGID.MSG_BUTTON_CONTINUE);
                PageTitle.InnerText = UI.Message(UI.cMSGID.MSG_CLITITLE_WARNING);
                m_licenseFlags = m_App.licenseFlags;

                if (m_licenseFlags != 0)
                    ShowWarnings();
                else
                    Response.Redirect("default.aspx");
            }
        }

        private void ShowWarnings()
        {
            bool has_warnings = false;
            StringBuilder js;

            // The script is started unconditionally but registered only if at least one flag adds
            // an alert, so with neither flag no script reaches the page.
            js = new StringBuilder("<script language=\"javascript\">\n\r");
            js.Append("<!--\r\n");
            if ((m_licenseFlags & cLOGINSTATUS_KEY.LS_KEY_EXPIRE_SOON) > 0)
            {
                has_warnings = true;
                js.Append("var msg1 = \"" + UI.Message(UI.cMSGID.MSG_LICENSE_EXPIRE_SOON) + "\";\r\n");
                js.Append("alert(msg1);\r\n");
            }

            if ((m_licenseFlags & cLOGINSTATUS_KEY.LS_KEY_CONCURRENT_LIMIT) > 0)
            {
                has_warnings = true;
                js.Append("var msg2 = \"" + UI.Message(UI.cMSGID.MSG_CAP_WARNING) + "\";\r\n");
                js.Append("alert(msg2);\r\n");
            }

            if (has_warnings)
            {
                js.Append("// -->\r\n");
                js.Append("</script>\r\n");
                RegisterClientScriptBlock("WarningAlerts", js.ToString());
            }

            //
            // Show daysLeft
            //
            uint rc = 0;
            uint profile_handle = 0;
            uint days;
            uint secs = 0;
            uint msgID = 0;

            // Days left are the whole days, truncated, between the service time and
            // m_App.m_expire, so 15.5 days of seconds gives 15.
            rc = Svc.SvcGetTime(ref secs);
            // The whole days from now to the expiry time.
            days = (m_App.m_expire - secs) / Dtb.cTIME_ONE_DAY;

            rc = Svc.SvcOpenProfile("", UI.Message(UI.cMSGID.MSG_SEC_LOGIN), ref profile_handle);
            if (rc == 0)
            {    
                // The computed days are passed in and the result is written back into the same
                // variable, so a stored "daysLeft" value can replace the count. If the profile
                // does not open, the computed count stands.
                rc = Svc.SvcGetProfileDword(profile_handle, "login", "daysLeft", days, ref days);
                rc = Svc.SvcCloseProfile(profile_handle);
            }

            // Exactly one message is picked: 20 or more days gives the plain expiry text, 11 to 19
            // the expire-soon text, and 10 or fewer the very-soon text.
            if (days >= 20)
                msgID = (uint)cMSGID.MSG_LICENSE_EXPIRE;
            if ((days > 10) && (days < 20))
                msgID = (uint)cMSGID.MSG_LICENSE_EXPIRE_SOON;
            if (days <= 10)
                msgID = (uint)cMSGID.MSG_LICENSE_EXPIRE_VERY_SOON;

            StringBuilder warningMessage = new StringBuilder(cSizes.cURLMAXLEN);
            rc = Svc.SvcGetLoadableMessage(msgID, (uint)cSizes.cURLMAXLEN, warningMessage);

            // Blank lines become paragraphs and asterisks become list items, then the list is
            // wrapped. For example, "A\n\n*x\n*y\n\nB" becomes
            // "A\n<p><ul><li>x\n<li>y\n</ul><p>B".
            warningMessage.Replace("\n\n", "\n" + "<p>");
            warningMessage.Replace("*", "<li>");
       
            int firstUL = warningMessage.ToString().IndexOf("<li>", 0);
            warningMessage.Replace("<li>", "<ul><li>", firstUL, 4);

            // The position is taken from a fresh string because inserting "<ul>" shifted the later
            // text.
            int lastUL = warningMessage.ToString().LastIndexOf("<p>");
            warningMessage.Replace("<p>", "</ul><p>", lastUL, 3);

            xltWarning.InnerHtml = warningMessage.ToString();
        }

        private void OnContinue(Object sender, System.EventArgs e)
        {   
            Response.Redirect("default.aspx");
        }

        private void OnBuyNow(Object sender, System.EventArgs e)
        {
            StringBuilder buynow_url = new StringBuilder(1024);
            // The user is logged out first. Then "$buynowurl$" is expanded in place, and the true
            // argument ends this response.
            m_App.Logout();
            buynow_url.Append("$buynowurl$");
            Svc.SvcExpandString(buynow_url);
            Response.Redirect(buynow_url.ToString(), true);
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {   
            this.btnContinue.Click += new System.EventHandler(this.OnContinue);
            this.btnBuyNow.Click += new System.EventHandler(this.OnBuyNow);
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
