namespace Backup {
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    ///		Summary description for Page_ChangePassword.
    /// </summary>
    /// A screen that changes the password for the security object that the user clicks on.
    public class Page_ChangePassword : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlTableCell xtdNewPass;
        protected System.Web.UI.WebControls.TextBox xtbNewPass;
        protected System.Web.UI.WebControls.TextBox xtbConfirmPass;
        protected System.Web.UI.HtmlControls.HtmlTableCell xtdConfirmPass;
        protected System.Web.UI.WebControls.Button xbtOk;
        protected System.Web.UI.WebControls.Button xbtCancel;
        protected System.Web.UI.HtmlControls.HtmlTableCell xtdOldPass;
        protected System.Web.UI.WebControls.TextBox xtbOldPass;

        // 'objectId' is put onto this page via Request["objectId"] by the calling page.
        private uint objectId;
        // 'hContext' is the connect to the Database instance and the 'view'
        private uint hContext;

		protected System.Web.UI.HtmlControls.HtmlTableCell xtdErrorMessage;
		protected HtmlGenericControl PageTitle;

        private Global app;
        
        //
        // Page_Load
        //
        private void Page_Load(object sender, System.EventArgs e)
        {
            uint rights = 0;
            
            // 'objectId' is put onto this page via Request["objectId"] by the calling page.
            if ( Request["objectId"] == null )
            {
                return;
            }

            // A non-numeric objectId throws here and raises the page Error event.
            objectId = uint.Parse(Request["objectId"]);
            app = (Global)Context.ApplicationInstance;
            if (app.IsConnected() == false)
            	        WebUtil.CloseWindow(this.Page);

            // The password object is looked up in the SECURITY view.
            hContext = app.GetView("SECURITY");		
            // Runs on every request, postbacks included, so obj.name is filled in before
            // xbtOk_Click uses it.
            uint result = Dtb.DtbGetObject(hContext, objectId, 0, obj);
            if (app.Check(result))
                return;
            
            //Fill in the form with internationalilzed messages
            if (!IsPostBack)
            {
                xtdNewPass.InnerText = UI.Message(UI.cMSGID.MSGID_NEW_PASSWORD);
                xtdConfirmPass.InnerText = UI.Message(UI.cMSGID.MSGID_CONFIRM_PASSWORD);
                xtdOldPass.InnerHtml = UI.Message(UI.cMSGID.MSGID_OPERATION_MODE_SUBMIT_OLD_PASSWORD);
                xbtCancel.Text = UI.Message(UI.cMSGID.MSGID_BUTTON_CANCEL);
                xbtOk.Text = UI.Message(UI.cMSGID.MSGID_BUTTON_OK);		
				PageTitle.InnerText = UI.Message(UI.cMSGID.MSGID_AUTOMATION_PAGE_CHNAGE_PSWD);
			
                // Only on first load. A postback that reaches this check keeps whatever visibility
                // the old-password field was given in ViewState.
                result = Dtb.DtbGetEffectiveRights(hContext, objectId, ref rights);
                if (app.Check(result))
                        return;

				//If the user has the user right - hide the old field as he/she is the admin user and will not be queried
				//for their old password.
                if ((rights & 64u) != 0)
                {
                    xtbOldPass.Visible = false;
					xtdOldPass.InnerText = "";
                }
            }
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
            this.xbtOk.Click += new System.EventHandler(this.xbtOk_Click);
            this.xbtCancel.Click += new System.EventHandler(this.xbtCancel_Click);
            this.Error += new System.EventHandler(this.Page_ChangePassword_Error);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        //
        // Closes the form when the Cancel button was pressed.
        //	
        private void xbtCancel_Click(object sender, System.EventArgs e)
        {
            WebUtil.CloseWindow(this.Page);
        }
        
        //
        // Attemtps to change the password with Dtb.DtbChangePassword and closes once the password was set
        //	
        private void xbtOk_Click(object sender, System.EventArgs e)
        {
            // On a mismatch, the message is shown and no change is attempted.
            if(!xtbNewPass.Text.Equals(xtbConfirmPass.Text))
                    xtdErrorMessage.InnerHtml = UI.Message(UI.cMSGID.MSGID_CONFIRM_PASSWORD_FAILED);	
            else
            {
                // Clears any earlier mismatch message before the attempt.
                xtdErrorMessage.InnerHtml = "";
                uint result = Dtb.DtbChangePassword(hContext, obj.name, xtbOldPass.Text, xtbNewPass.Text);
                if (app.Check(result))
                        return;
                        
                // The window closes only after App.Check accepts the result.
                WebUtil.CloseWindow(this.Page);
            }	
        }

        //Error occured, remember the failing page for the error page
        private void Page_ChangePassword_Error(object sender, System.EventArgs e)
        {
            Session["ErrorPage"] = this.ToString();
        }
        
        private Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT(); // local storage for 'DtbGetObject' call
    
    }
}
