namespace Backup {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using System.Text;

    /// <summary>
    ///		Summary description for Page_AlertPrompt.
    /// </summary>
    /// Shows one of the alerts and give the user the option of: Abort, Retry, Continue or View Log that is associated with the alert context. 
    public class Page_AlertPrompt : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button xbtRetry;
        protected System.Web.UI.WebControls.Button xbtViewLog;
        protected System.Web.UI.WebControls.Image ximgAlert;
        protected System.Web.UI.WebControls.Button xbtContinue;
        protected System.Web.UI.WebControls.Button xbtAbort;
        protected System.Web.UI.HtmlControls.HtmlTableCell xtdAlert;
		protected HtmlGenericControl PageTitle;

        private uint hAlert;
        private uint serverContext;
        private uint hContext;
        private Dtb.cDTB_ALERT alert;
        private Global App; //shared state variable

        //
        // Page Load
        //
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Filled by DtbGetAlertRequest further down.
            alert = new Dtb.cDTB_ALERT();	//new local storage
            StringBuilder msg = new StringBuilder(1000);

            App = (Global)Context.ApplicationInstance;	//shared state
            if ( App.IsConnected() == false)
            {
               	        WebUtil.CloseWindow(this.Page);
                return;
            }
            
            // 'hAlert' is put onto this page via Request["hAlert"] by the calling Alert page.
            if ( Request["hAlert"] == null )
            {
                return;
            }

            // A non-numeric value throws here and raises the page Error event.
            hAlert = uint.Parse(Request["hAlert"]);
            serverContext = App.GetConn();	//shared state
            hContext = App.GetView("DATABASE");

            // Zero means there is no connection or view, so the page stays empty.
            if ((serverContext == 0) || (hContext == 0))
            {
                // error connection and/or view are null, nothing to show on
                // the AlertPrompt page.
                return;
            }
            
            // Only the labels are first-load work. The alert is fetched on every request, because
            // the button handlers run after Load and read alert, hAlert, serverContext and
            // hContext.
            if (!IsPostBack)
            {
                xbtAbort.Text = UI.Message(UI.cMSGID.MSGID_ALERT_DIALOG_BUTTON_ABORT);
                xbtContinue.Text = UI.Message(UI.cMSGID.MSGID_ALERT_DIALOG_BUTTON_CONTINUE);
                xbtRetry.Text = UI.Message(UI.cMSGID.MSGID_ALERT_DIALOG_BUTTON_RETRY);
                xbtViewLog.Text = UI.Message(UI.cMSGID.MSGID_ALERT_DIALOG_BUTTON_VIEW_LOG);
                PageTitle.InnerText = UI.Message(UI.cMSGID.MSGID_ALERT_DIALOG_BUTTON_ALERT_MESSAGE_TITLE);
            }
            
            //retrieve the alert
            uint result = Dtb.DtbGetAlertRequest(serverContext, hAlert, alert);
            // Stops when App.Check returns true for this result.
            if (App.Check(result)) 
                return;

            //check if this is an information or warning alert
            if ( (alert.alertFlags & 0x10000u) !=0 ) 
                ximgAlert.ImageUrl = "Images\\alert_info.gif";
            if ( (alert.alertFlags & 0x20000u) !=0 ) 
                ximgAlert.ImageUrl = "Images\\alert_warning.gif";
                
            //format and the the alert string to page
            result  = Dtb.DtbFormatAlert(hContext, alert, msg);
            // The message is encoded first and newlines become <br> afterwards. Reversing the
            // order would escape the inserted tags.
            xtdAlert.InnerHtml = HttpUtility.HtmlEncode(msg.ToString()).Replace("\n", "<br>");
            
            //if alert flags indicate that alert can be aborted, display the button
            if ( (alert.alertFlags & 4u) != 0)
                xbtAbort.Visible = true;

            //also for continue
            if ( (alert.alertFlags & 1u) != 0)
                xbtContinue.Visible = true;
            
            //also for retry
            if ( (alert.alertFlags & 2u) != 0)
                xbtRetry.Visible = true;
            
            if ( alert.alertCode == 177u)
                xbtViewLog.Visible = true;
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            // Do not modify it using the code editor.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.xbtContinue.Click += new System.EventHandler(this.xbtContinue_Click);
            this.xbtAbort.Click += new System.EventHandler(this.xbtAbort_Click);
            this.xbtRetry.Click += new System.EventHandler(this.xbtRetry_Click);
            this.xbtViewLog.Click += new System.EventHandler(this.xbtViewLog_Click);
            this.Error += new System.EventHandler(this.Page_AlertPrompt_Error);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void xbtViewLog_Click(object sender, System.EventArgs e)
        {
			//Open Up the View Log for the object that triggered the alert
            Dtb.cDTB_PRPLOGS logs = new Dtb.cDTB_PRPLOGS();
            Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
            uint result = Dtb.DtbGetProperty(hContext, alert.objectId1, logs);
            if (result != Dtb.cERROR_SUCCESS)
                return;

			//Finding the log with the most recent time.
			uint timeMax = 0;
			// This sentinel means no slot was found. A time of 0 never beats timeMax, and on ties
			// the lowest index wins.
			uint index = uint.MaxValue;
			// Scans 64 time slots, so logs.time must hold at least 64 entries.
			for(uint i=0; i<64; i++)
			{
				if(logs.time[i] > timeMax)
				{
					timeMax = logs.time[i];
					index = i;
				}
			}

			//If no log  was found - return
			if(index == uint.MaxValue)
				return;

            //now open the View Log window for the object (with the correct context id) that generated the alert
            string popupString = "'Page_ViewLog.aspx?hContext=" + hContext + "&objectId=" + alert.objectId1 + "&hiveId=" + index + "','Log', 'toolbar=no,menubar=no,scrollbars=yes, resizable=yes, width=550, height=600'";
            WebUtil.PopupWindow(this.Page, popupString, false);
			
        }

        // Generic procedure to Refresh parent windows and close the child despite the location of this alert.
        // The parent windows are not refereshed correctly (due to ASPX IsPostBack) so we end refresh these manually.
        private void RefreshParent()
        {
            // Reloads the opener by assigning its own href. If the opener is Page_Alert, the
            // grandparent is sent to default.aspx, and then this window closes.
            Response.Write("<script>\n");
            Response.Write("var wndParent = window.opener;\n");
            Response.Write("var wndGrandParent = wndParent.opener;\n");
            //refresh only if parent not cloed
            Response.Write("if(wndParent.closed == false){\n");
            Response.Write("\tvar oldHref=wndParent.document.location.href;\n");
            Response.Write("\twndParent.document.location.href=oldHref;\n");
                        //refresh default if the parent is a Page_Alert.
            Response.Write("\tvar pageAlertOffset = oldHref.search(\"Page_Alert\");\n");
            Response.Write("\tif(pageAlertOffset != -1){\n");
            Response.Write("\t\twndGrandParent.document.location.href=\"default.aspx\";\n");
            Response.Write("\t}\n");
            Response.Write("}\n");
            // close the child window
            Response.Write(" window.close();\n");
            Response.Write("</script>");
        }

        private void xbtContinue_Click(object sender, System.EventArgs e)
        {

            // Response 1 matches the continue flag bit tested in Page_Load.
            Dtb.DtbSendAlertResponseWithInfo(serverContext, hAlert, 1u);     
			RefreshParent();
        }

        private void xbtAbort_Click(object sender, System.EventArgs e)
        {
			Dtb.DtbSendAlertResponseWithInfo(serverContext, hAlert, 4u); 
			RefreshParent();
        }

        private void xbtRetry_Click(object sender, System.EventArgs e)
        {

            Dtb.DtbSendAlertResponseWithInfo(serverContext, hAlert, 2u); 	
			RefreshParent();
        }

        //Error occured, remember the failing page for the error page
        private void Page_AlertPrompt_Error(object sender, System.EventArgs e)
        {
            Session["ErrorPage"] = this.ToString();
        }

    }
}
