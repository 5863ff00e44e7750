namespace Backup {
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Lets the user change the status (and, in limited mode, the maximum number of cycles)
    /// of the selected media elements of a loader.
    /// </summary>
    public class Page_ChangeStatus : System.Web.UI.Page
    {
		protected System.Web.UI.WebControls.Literal xltStatus; 
		protected System.Web.UI.WebControls.Literal xltCycles; 
		protected System.Web.UI.WebControls.DropDownList xddlStatus; 
        protected System.Web.UI.WebControls.TextBox xtbCycles; 
		protected System.Web.UI.WebControls.Button xbnOk; 
		protected System.Web.UI.WebControls.Button xbnCancel;
        
        protected uint m_elemCount;
        protected uint[] m_elemArray;
        // 'hContext' is shared across multiple windows
        protected uint m_hContext;
        protected uint m_objectId;

        protected Dtb2.cDTB_PRP_LOADER_STATUS m_loaderStatus;

        protected Global m_App;
        
        //
        // Page_Load
        //
        private void Page_Load(object sender, System.EventArgs e)
        {			
            m_App = (Global)Context.ApplicationInstance; 
            if (base.IsPostBack == false)
            {
                // only try to obtain from Request stream if this is the first-time
                // loading this window.
                m_hContext = uint.Parse(Request["hContext"]);
                m_objectId = uint.Parse(Request["objectId"]);

                // attempt to retrieve elemCount and elemArray from previous window
                if (Session["elemCount"] != null)
                {
                    m_elemCount = (uint)Session["elemCount"];
                    m_elemArray = (uint [])Session["elemArray"];
                    // save values to ViewState
                    this.ViewState["elemCount"] = m_elemCount;
                    this.ViewState["elemArray"] = m_elemArray;                    
                    // remove values from Session
                    Session.Remove("elemCount");
                    Session.Remove("elemArray");
                }
                // 'hContext' is shared across multiple windows
                this.ViewState["hContext"] = m_hContext;
                this.ViewState["objectId"] = m_objectId;

                //Fill in the form with internalized messages
                xltCycles.Text = UI.Message(UI.cMSGID.MSGID_MAXIMUM_MEDIA_CYCLES);
                xltStatus.Text = UI.Message(UI.cMSGID.MSGID_MEDIA_STATUS);
                xbnCancel.Text = UI.Message(UI.cMSGID.MSGID_BUTTON_CANCEL);
                xbnOk.Text = UI.Message(UI.cMSGID.MSGID_BUTTON_OK);
            
                //Fill in the dropdown list (there are differnet states that the media can be set to)
                int i;
                // The status names arrive as one newline-separated message, and empty lines are
                // skipped. The resulting order must be disabled, enabled, limited, quarantine,
                // because OnOK and GetLoaderStatus map dropdown indexes 0 to 3 in that order.
                string msg = UI.Message(UI.cMSGID.MSGID_MEDIA_STATUS_VALUE);
                String [] temp = new String[10];
                temp= msg.Split('\n');
                for(i=0; i<temp.Length; i++)
                    if(temp[i].Length > 0)
                        xddlStatus.Items.Add(temp[i]);

                //Gets the loader status from the db and keeps it in the session for the OK click
                GetLoaderStatus();
            }
            else
            {
                if (this.ViewState["hContext"] != null)
                    m_hContext = (uint)this.ViewState["hContext"];
                if (this.ViewState["objectId"] != null)
                    m_objectId = (uint)this.ViewState["objectId"];
                // The session key includes the object id, so windows open for different loaders
                // keep separate copies.
                if (Session["propLoader" + m_objectId] != null)
                    m_loaderStatus = (Dtb2.cDTB_PRP_LOADER_STATUS)Session["propLoader" + m_objectId];
                m_elemCount = (uint)this.ViewState["elemCount"];
                m_elemArray = (uint [])this.ViewState["elemArray"];
            }
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {

            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.xddlStatus.SelectedIndexChanged += new System.EventHandler(this.OnSelectedStatusChanged);
            this.xbnOk.Click += new System.EventHandler(this.OnOK);
            this.xbnCancel.Click += new System.EventHandler(this.OnCancel);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion



        private void OnCancel(object sender, System.EventArgs e)
        {
            //close changestatus.aspx and remove any session state variables
			WebUtil.CloseWindow(this.Page);
			// The cached loader status is dropped so that a later window reads fresh data.
			if(Session["propLoader" + m_objectId] != null)
				Session.Remove("propLoader" + m_objectId);                    
        }

        private void OnSelectedStatusChanged(object sender, System.EventArgs e)
        {
            // Index 2 is limited mode, the only mode that uses a cycle count.
            if(xddlStatus.SelectedIndex == 2)
            {
                xltCycles.Visible = true;
                xtbCycles.Visible = true;
            }
            else
            {
                xltCycles.Visible = false;
                xtbCycles.Visible = false;
            }
        }

        /// <summary>
        /// Saves the state controls, and lets the parent window know it needs to refresh.
        /// </summary>
        private void OnOK(object sender, System.EventArgs e)
        {
            uint i;
            uint result = 0;
            
            // set the loader status array, based on controls selected.
            byte status=0;       
            // The same chosen status is written to every selected element.
            for (i = 0; i < m_elemCount; i++)
            {
                switch (xddlStatus.SelectedIndex)
                {
                    // disabled mode
                    case 0: 
                        status = 4;
                        break;

                    // enabled mode
                    case 1: 
                        status = 0;
                        break;


                    // limited mode
                    case 2: 
                        // Limited mode maps to status 1, disabled to 4, enabled to 0, and
                        // quarantine to 2. GetLoaderStatus applies the reverse mapping.
                        status = 1;
                        uint cycles;
                        // Invalid cycle text returns before DtbPutProperty, so nothing is written
                        // to the database.
                        if (!uint.TryParse(xtbCycles.Text, out cycles))
                            return;
                         m_loaderStatus.cValue[m_elemArray[i]] = cycles;
                       break;

                    // quarantine mode
                    case 3: 
                        status = 2;
                        break;
                }

                // Bit 32 is set on every written value. Example: limited gives 1 | 32 = 33.
                m_loaderStatus.status[m_elemArray[i]] = (byte) (status | 32);
			}        
            
            // Writes the whole loader status structure, including elements that were not selected.
            result = Dtb2.DtbPutProperty(m_hContext, m_objectId, m_loaderStatus);
            m_App.Check(result);

            if (Session["propLoader" + m_objectId] != null)
                Session.Remove("propLoader" + m_objectId);
        
            //Refreses the window with properties tree and closes this one.
            RefreshParent(true);
        }
        
        /// <summary>
        /// GetLoaderStatus - query the database and obtain the status of the media.
		/// Updates the dropdown list and textbox above and saves the state variable for later when OK is clicked.
        /// </summary>
        private void GetLoaderStatus()
        {
            m_loaderStatus = new Dtb2.cDTB_PRP_LOADER_STATUS();
            uint result =  Dtb2.DtbGetProperty(m_hContext, m_objectId, m_loaderStatus);
            m_App.Check(result);
            
            // assume only single 'element' per 'loaderStatus', so m_elemArray[0]
            // must be something...
            xtbCycles.Visible = false;
            xltCycles.Visible = false;
            // Only the first selected element decides the preset dropdown value.
            switch(m_loaderStatus.status[m_elemArray[0]])
            {
                // disabled
                case 4:
                    xddlStatus.SelectedIndex = 0;        
                    break;

                // enabled
                case 0:
                    xddlStatus.SelectedIndex = 1;        
                    break;

                // limited mode
                case 1:
                    xtbCycles.Text = m_loaderStatus.cValue[m_elemArray[0]].ToString();
                    xltCycles.Visible = true;
                    xtbCycles.Visible = true;
                    xddlStatus.SelectedIndex = 2;
                    break;

                // quarantine mode
                case 2:
                    xddlStatus.SelectedIndex = 3;        
                    break;

                // Unrecognized values are shown as disabled.
                default:
                    xddlStatus.SelectedIndex = 0;        
                    break;
            }
            // Kept in Session because OnOK runs on a postback and reloads it there.
            Session["propLoader" + m_objectId] = m_loaderStatus;
        }
        
        /// Helper function that refreshes the parent window without reloading
        /// it.  This application is different from most, as we cannot simply
        /// close the child (new) window, as we are changing values in the
        /// parent window - so we have to force a refresh of it.!
        /// 
        public void RefreshParent(bool closeThisWindow)
        {
            // Assigning the opener's own href reloads it, and only when the opener is still open.
            System.Text.StringBuilder sb
                = new System.Text.StringBuilder
                ("<script language=\"JavaScript\" type=\"text/javascript\">\n");

            sb.Append("<!--\n");
            // only if parent is available
            sb.Append("if(!opener.closed){");
            // refresh parent
            sb.Append("parentWindow = this.window.opener;\n");
            sb.Append("currHref = parentWindow.location.href; \n");
            sb.Append("parentWindow.location.href=currHref;\n");
            sb.Append("}");
            // close this window
            if (closeThisWindow)
                sb.Append("this.window.close();\n");
            sb.Append("//-->\n");

            sb.Append("</script>");
            
            // Registered under a fixed key, so only the first block with this key is kept for a
            // request.
            RegisterClientScriptBlock("STARTUP",sb.ToString());
        }
    }

}
