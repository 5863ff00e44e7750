/*
 * Runs a Yes/No confirmation popup whose message and Yes action are picked by a numeric message id
 * in the query string. Page_Load reads view, objectId, messageId and the optional other1 to other3
 * into fields, resolves the view to a context handle, and fills the message and button labels.
 * OnYes switches on those fields: it sets session values, calls Dtb on the object, opens a further
 * popup, logs out, or makes the opener window post back or reload. In ASP.NET, Load runs before
 * postback click events, so the fields are filled before either button handler reads them.
 * PreRender adds a script that focuses the window.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup
{
	public class Page_YesNo : System.Web.UI.Page
	{
		/// <summary>
		/// These controls are matched by name to the ones declared in the page markup, and
		/// InitializeComponent wires their Click events.
		/// </summary>
		protected System.Web.UI.WebControls.Button xbnYes;
		protected System.Web.UI.WebControls.Literal xltMessage;
		protected System.Web.UI.WebControls.Button xbnNo;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;

        /// <summary>
        /// Runs on the first request and again on each button postback, so every field is rebuilt
        /// from the query string before OnYes or OnNo reads it.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            m_App = (Global)this.Context.ApplicationInstance;  

			//----------------------------------------------------------------
			// Initialize the HTML page with language-specific labels
			// and initial values
			//----------------------------------------------------------------
			if( !m_App.IsConnected() )
            {
                // With no connection the popup closes itself and returns before any field is set.
                WebUtil.CloseWindow(this.Page);
				return;
            }

			m_viewName = Request["view"];
			m_hContext = m_App.GetView(m_viewName);
			// A zero handle means the view did not resolve; the page then renders with no message
			// text and no button labels.
			if( m_hContext == 0 )
				return;

			// uint.Parse throws if objectId or messageId is missing or not numeric. The cast
			// accepts any number, and a value with no matching case reaches the default branch of
			// OnYes.
			m_objectId = uint.Parse( Request["objectId"] );
			m_messageId = ( (UI.cMSGID) uint.Parse( Request["messageId"] ) );

			// Absent values stay null. Requests with SeditCancelLogsChanges need other3, and
			// requests with SeditCloseLogs need other1 and other2, because OnYes calls methods on
			// them.
			if( Request["other1"] != null )
				m_other1 = Request["other1"];
			if( Request["other2"] != null )
				m_other2 = Request["other2"];
			if( Request["other3"] != null )
				m_other3 = Request["other3"];

			if( m_messageId == UI.cMSGID.SeditNotReplicatedModifyFormatNow )
			{
				// Special case - section break already set in resource file
				String strMsg = (UI.Message(UI.cMSGID.SeditNotReplicatedModifyFormatNow));
				// A Literal writes its Text as markup, so replacing each blank line in the
				// resource text with <p> turns the section break into a paragraph break.
				xltMessage.Text = (strMsg.Replace( "\n\n", "<p>" ));
			}
			else
				xltMessage.Text = (UI.Message(m_messageId));

			xbnYes.Text = (UI.Message(UI.cMSGID.Syes));
			xbnNo.Text = (UI.Message(UI.cMSGID.Sno));

            ((HtmlContainerControl)PageTitle).InnerText = m_App.ProductName;
        }
        public void Logout()
        {  m_App.Logout(); }

        /// <summary>
        /// Makes the opener post back as if a control named xbnRefresh had raised the event, then
        /// closes this popup. The opener must still be open and its first form must carry the
        /// __EVENTTARGET and __EVENTARGUMENT fields.
        /// </summary>
        private void RefreshParent( )
        {
            StringBuilder startScript = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n"); 
			startScript.Append("<!--\n");
			startScript.Append("var thisForm = opener.document.forms[0];\n");
			startScript.Append("thisForm.__EVENTTARGET.value = \"xbnRefresh\" \n");
			startScript.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");            
            startScript.Append("thisForm.submit();\n");			
			startScript.Append("this.window.close();\n");
			startScript.Append("//-->\n");
			startScript.Append("</script>");

            Response.Write( startScript.ToString() );
        }

		#region Button Click Events

        /// <summary>
        /// m_messageId selects the action. Return codes from Dtb calls go to m_App.Check.
        /// </summary>
        private void OnYes(object sender, System.EventArgs e)
        {
			uint			rc = 0;
            string additionalPropWindow = "";
            Dtb.cDTB_PRPLOGS logConfig;

			switch (m_messageId)
			{	
				case UI.cMSGID.SeditClearAuditLog:	// Clear Log (See Edit)
                    // The key carries the object id, so object 7 sets ClearAudit_7 without
                    // touching the flags of other objects.
                    Session["ClearAudit_" + m_objectId.ToString()] = true;
                    RefreshParent();
                    break;
				case UI.cMSGID.SeditCancelLogsChanges:		// Cancel Changes in Logs page
					// Only the delete keys that the property pages name in other3 are written.
					if (m_other3.EndsWith("_Delete_" + m_objectId.ToString()))
						Session[m_other3] = m_other2;
					RefreshParent();
					break;
				case UI.cMSGID.SeditCloseLogs:				// Close target window
                    // An empty instance is created here so the Page_Instruction_Logs branch has an
                    // object for DtbGetProperty to fill.
                    logConfig = new Dtb.cDTB_PRPLOGS();
                    // The two page-name checks run one after the other. Since other1 can equal
                    // only one name, at most one branch acts.
                    if (m_other1.Equals("Page_Properties.aspx"))
                    {
                        if (Session["LogProp_" + m_objectId] != null)
                        {
                            logConfig = (Dtb.cDTB_PRPLOGS)Session["LogProp_" + m_objectId];
                            // other2 is an index into time. For example, other2 = 2 zeros time[2].
                            // A non-numeric value or an index out of range throws.
                            logConfig.time[uint.Parse(m_other2)] = 0;
                            Session["LogProp_" + m_objectId.ToString()] = logConfig;
                            // The edited copy goes back into the same session key, and
                            // LogPropModified_ is set for that object before the opener posts
                            // back.
                            Session["LogPropModified_" + m_objectId.ToString()] = true;
                        }
                        RefreshParent();
                    }
                    if (m_other1.Equals("Page_Instruction_Logs.aspx"))
                    {
                        rc = Dtb.DtbGetProperty(m_hContext, m_objectId, logConfig);
                        // When Check returns true, the switch is left before the property is
                        // changed or the opener is reloaded.
                        if (m_App.Check(rc))
                            break;
                        logConfig.time[uint.Parse(m_other2)] = 0;
                        rc = Dtb.DtbPutProperty(m_hContext, m_objectId, logConfig);
                        // The opener is reloaded on the instruction logs page with wizardId 9, the
                        // localized title and ActiveTab=1.
                        string tmpUrl = "Page_Instruction_Logs.aspx?wizardId=9&wizardTitle=" + UI.Message(UI.cMSGID.SeditPageTitleInstructionLogs) + "&ActiveTab=1";
                        WebUtil.RefreshParentWindow(this.Page, tmpUrl, true);
                    }

                    break;
				case UI.cMSGID.SeditLogPropertiesRefresh:	// Target window - Properties
					break;
                case UI.cMSGID.SeditRunObject: // Logs page - Run
				case UI.cMSGID.SeditRunSync:  // Logs page - Run
                    rc = Dtb.DtbRunObject(m_hContext, m_objectId, 0);
					m_App.Check( rc );
					// The string holds three single-quoted JavaScript arguments: the URL, an empty
					// window name and the window features.
					additionalPropWindow = "'Page_JobStatus.aspx?view=" + m_viewName + "&objectId=" 
                        + m_objectId.ToString() + "&action=" + UI.Message(UI.cMSGID.SeditMenuRun) 
                        + "','','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=550,width=625'";
					WebUtil.PopupWindow( this.Page, additionalPropWindow, true);
                    break;
				case UI.cMSGID.SeditStopObject:  //Logs page - Stop
					// Stop, Pause and Continue each call their Dtb function, pass the code to
					// Check, and then close the popup whatever Check reports.
					rc = Dtb.DtbStopObject(m_hContext, m_objectId, 0);
					m_App.Check( rc );
					WebUtil.CloseWindow( this.Page );
                    break;
                case UI.cMSGID.SeditPauseObject:  //Logs page - Pause
                    rc = Dtb.DtbPauseObject(m_hContext, m_objectId);
                    m_App.Check(rc);
                    WebUtil.CloseWindow(this.Page);
                    break;
                case UI.cMSGID.SeditContinueObject:  //Logs page - Continue
                    rc = Dtb.DtbContinueObject(m_hContext, m_objectId);
                    m_App.Check(rc);
                    WebUtil.CloseWindow(this.Page);
                    break;
                case UI.cMSGID.SeditDeviceProtectEnable:  // Prompt for DeviceProtect enable
                    break;
				case UI.cMSGID.SeditNotReplicatedModifyFormatNow:	// Prompt for Resize window
					// The window name differs per prompt (Properties here, Format and RestoreDB
					// below), so each prompt opens its own window.
					additionalPropWindow = "'Page_Device.aspx?view=" + m_viewName + "&objectId=" 
                        + m_objectId.ToString() + "&action=" + UI.Message(UI.cMSGID.SeditMenuFormat) 
                        + "','Properties','scrollbars=yes,alwaysRaised=yes,height=500,width=550,resizable=yes'";
					WebUtil.PopupWindow( this.Page, additionalPropWindow, true);
                    break;
                case UI.cMSGID.SdevProtectEnabled:  // prompt when Protect EXE has been turned on
                    break;
                case UI.cMSGID.SdevActionResize:  // prompt to resize the device
                    break;
                case UI.cMSGID.SdevResizeMessage:  // prompt to resize the device
                    break;
				case UI.cMSGID.SeditLogoutPrompt:		// Prompt for webasp Logout
					// The session is logged out through Global before the opener is sent to
					// default.aspx.
					Logout();
					WebUtil.RefreshParentWindow( this.Page, "default.aspx", true);
					break;
				case UI.cMSGID.SeditFormatNow:			// Prompt for Format now
                    additionalPropWindow = "'Page_Device.aspx?view=" + m_viewName + "&objectId=" 
                        + m_objectId.ToString() + "&action=" + UI.Message(UI.cMSGID.SeditMenuFormatDevice) 
                        + "','Format','scrollbars=true,alwaysRaised=yes,height=500,width=550,resizable=yes'";
					WebUtil.PopupWindow( this.Page, additionalPropWindow, true);
					break;
				case UI.cMSGID.cIDR_WIN_CONFIRM_RESTORE_DATABASE:	// Prompt for Restore Database (Device menu)
                    additionalPropWindow = "'Page_Device.aspx?view=" + m_viewName + "&objectId=" 
                        + m_objectId.ToString() + "&action=" + UI.Message(UI.cMSGID.MediaDefault_Button_Restore) 
                        + "','RestoreDB','scrollbars=true,alwaysRaised=yes,height=500,width=550,resizable=yes'";
					WebUtil.PopupWindow( this.Page, additionalPropWindow, true);
					break;
                case UI.cMSGID.SeditRevert:
                case UI.cMSGID.SeditRevertVM:
                case UI.cMSGID.SeditRevertCDP:
                default:
                    // taken care by JavaScript onclick function
                    break;
            }
		}

        private void OnNo(object sender, System.EventArgs e)
        {
			// No leaves all state unchanged and only closes the popup.
			WebUtil.CloseWindow( this.Page );
		}


		#endregion	//Button Click events

        //
        // Use registerstartupscript to show message box & set focus after the 
        // event has been processed
        //
        private void Page_PreRender(object sender, EventArgs e)
        {
            // focus() brings the popup in front of its opener after each request, including
            // postbacks.
            StringBuilder startScript = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            startScript.Append("<!--\n");
            startScript.Append("\tfocus();\n");
            startScript.Append("//-->\n");
			startScript.Append("</script>");
        // A block registered under the key Startup is written once per page, even if the
        // registration runs again.
        this.Page.RegisterClientScriptBlock( "Startup", startScript.ToString() );
        }


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
			this.xbnYes.Click += new System.EventHandler(this.OnYes);
			this.xbnNo.Click += new System.EventHandler(this.OnNo);
			this.Error += new System.EventHandler(this.Page_YesNo_Error);
			this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion
		
		/// <summary>
		/// this.ToString() gives the page's type name, which is kept in session under ErrorPage.
		/// </summary>
		private void Page_YesNo_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();			
		}

		// Save name of viewport (context view of the TimeView)
		public String	m_viewName;
		// ObjectId of objectId to get properties of and display
		public uint		m_objectId;
		// DTB context
		public uint		m_hContext;

		/// <summary>
		/// Their meaning depends on the message id. With SeditCloseLogs, other1 names the calling
		/// page and other2 is a time index. With SeditCancelLogsChanges, other3 is a session key
		/// and other2 is the value stored under it.
		/// </summary>
		public String			m_other1;
		public String			m_other2;
		public String			m_other3;
		// Message Id of message box
		public UI.cMSGID	m_messageId;

		/// <summary>
		/// Set from the current HttpContext application instance at the start of each load, before
		/// any connection check.
		/// </summary>
		public Global		m_App;
	}
}
