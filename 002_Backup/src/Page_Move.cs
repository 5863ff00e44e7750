namespace Backup
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Backup.Components;
	using System.Text;

	/// <summary>
	/// Move page contains DCS move and a loaderlist.
	/// </summary>
	public class Page_Move : System.Web.UI.Page
	{
		#region Declarations

		/// <summary>
		/// Our instance of the Global app.
		/// </summary>
		private Global App;

		/// <summary>
		/// Our cDTB_DCSMOV structure.
		/// </summary>
		protected DtbLoader.cDTB_DCSMOV move;
		
		/// <summary>
		/// Mask of interest.
		/// </summary>
		protected uint mask;

		/// <summary>
		/// Our context.
		/// </summary>
		protected uint m_hContext;

		/// <summary>
		/// Object spawning the move.
		/// </summary>
		protected uint m_objectId;

		/// <summary>
		/// elements to move.
		/// </summary>
		protected uint[] destElements;

		/// <summary>
		/// count of elements to move.
		/// </summary>
		protected uint destCount;

		/// <summary>
		/// Our view name.
		/// </summary>
		public string ViewName;

		/// <summary>
		/// Id of primary loader for this device.
		/// </summary>
		protected uint loaderObjectId;

		/// <summary>
		/// Delay (in seconds) between refresh of loaderlist when running move.
		/// </summary>
		protected int m_delayInterval;

		/// <summary>
		/// Has the move been demanded to stop.
		/// </summary>
		protected bool m_bStop;

		/// <summary>
		/// Is the move currently running.
		/// </summary>
		protected bool m_bIsRunning;

        protected System.Web.UI.WebControls.Label xltMoveMsg;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		protected Backup.Components.LoaderList xdgLoaderList;
		protected System.Web.UI.WebControls.Literal XltStatus;
		protected System.Web.UI.WebControls.TextBox xtfStatusText;
		protected System.Web.UI.WebControls.Literal xltRefreshInterval;
		protected System.Web.UI.WebControls.DropDownList xddlRefreshInterval;
		protected System.Web.UI.WebControls.Button xbnRefresh;
		protected System.Web.UI.WebControls.Button xbnStopButton;
		protected System.Web.UI.WebControls.Button btnOk;
		protected System.Web.UI.WebControls.Button btnCancel;
		#endregion

		#region Event Handling
		/// <summary>
		/// Initialize fields key to the rest of the show.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			UInt32	hContext;
			uint	enumMask = 0;

			m_hContext = 0;
			hContext = 0;

			App = (Global)this.Context.ApplicationInstance;

			if (!App.IsConnected ())
			{
				WebUtil.CloseWindow (this.Page);
				return;
			}

			// Retrieve this page's specific view and verify it

			ViewName = Request["view"];
			// If GetView returns 0 for this view name, loading stops before labels, view state and
			// the loader list are set.
			m_hContext = App.GetView(ViewName);
			if (m_hContext == 0)
			{
				return;
			}
			
			// Set up our local view of things.
			if (!this.IsPostBack)
			{
				PageTitle.InnerText = UI.Message (UI.cMSGID.MSGID_MV_SETDEFAULT);
				xltMoveMsg.Text = UI.Message (UI.cMSGID.MSGID_MV_MOVEMEDIA);
				btnOk.Text = UI.Message (UI.cMSGID.MSGID_COMMON_START);
				xbnStopButton.Text = UI.Message (UI.cMSGID.MSGID_COMMON_STOP);
				xbnRefresh.Text = UI.Message (UI.cMSGID.MSGID_REFRESH);
				btnCancel.Text = UI.Message (UI.cMSGID.MSGID_COMMON_CLOSE);
				XltStatus.Text = UI.Message (UI.cMSGID.MSGID_MV_STATUSINFO);
				
				// Parse throws when objectId is missing or not numeric.
				m_objectId = UInt32.Parse(Request["objectId"]);
				// The context and object id are kept in view state so that later postbacks restore
				// them without the query string.
				this.ViewState["hContext"] = m_hContext;
				this.ViewState["objectId"] = m_objectId;

				//initialize delay interval dropdown
				int i;
				// Adds the choices 0, 10, 20 and 30 seconds. The interval handler depends on the
				// delay being the index times 10.
				for(i = 0; i < 4; i++)
				{
					xddlRefreshInterval.Items.Add((i*10).ToString());
				}

				loaderObjectId = 0;
				// The loader list is bound to the loader found for this object, not to the object
				// that opened the page.
				hContext = Dtb2.DtbGetLoaderObjectId (m_hContext, m_objectId, ref loaderObjectId);
				xdgLoaderList.m_hContext = m_hContext;
				xdgLoaderList.m_objectId = loaderObjectId;
				xdgLoaderList.m_viewName = ViewName;
				xdgLoaderList.m_bListDevices = false;
			}
			else
			{
				move = (DtbLoader.cDTB_DCSMOV)Session["move"];
				m_hContext = (uint)this.ViewState["hContext"];
				m_objectId = (uint)this.ViewState["objectId"];
			}

			// Set up our select mask.
			// see if our session data for page exists.
			if (Session["move"] == null)
			{
				return;
			}
			else
			{
				move = (DtbLoader.cDTB_DCSMOV)Session["move"];
			}

            DtbLoader.DtbLdrGetOpMask(12,
				0,
				ref enumMask);
			xdgLoaderList.SetEnumMask(enumMask, "Page_Move");

			if (Session["status"] != null)
			{
				xtfStatusText.Text = (string)Session["status"];
			}

			//retrieve auto refresh delay interval
			if (this.ViewState["delayInterval"] != null)
				m_delayInterval = (int)this.ViewState["delayInterval"];
			else
			{
				m_delayInterval = 10;
				xddlRefreshInterval.SelectedIndex = 1;
				xbnRefresh.Visible = false;
				this.ViewState["delayInterval"] = m_delayInterval;
			}
		}

		/// <summary>
		/// Run the move in a thread so we can add client side script to update auto-refresh 
		/// interval and start polling for status information
		/// </summary>
		private void Page_PreRender(object sender, System.EventArgs e)
		{
            Session["EnableCheck"] = true;

            // The run state is read from session because UpdateOpStatus updates it from callbacks
            // outside this request. Page fields do not survive between requests.
            if (Session["m_bIsRunning"] != null)
			{
				m_bIsRunning = (bool)Session["m_bIsRunning"];
				CreateScript((bool)Session["m_bIsRunning"]);
				// Start and Stop are always enabled opposite to each other.
				btnOk.Enabled = !m_bIsRunning;
				xbnStopButton.Enabled = m_bIsRunning;
			}
			// Status is read again after the event handlers have run, so text written by a
			// callback during this postback is shown.
			if (Session["status"] != null)
			{
				xtfStatusText.Text = Session["status"].ToString();
			}
		}

		private void OnOk(object sender, System.EventArgs e)
		{
			if (move == null)
				return;

			// The run state goes into session before the move starts, so the next render enables
			// Stop even before the first callback arrives.
			m_bIsRunning = true;
			m_bStop = false;
			Session["hContext"] = m_hContext;
			Session["objectId"] = m_objectId;
            Session["m_bIsRunning"] = m_bIsRunning;
            Session["m_bStop"] = m_bStop;

			uint	retVal,objectId;
			DtbLoader.UpdateOpStatusDelegate			d = new DtbLoader.UpdateOpStatusDelegate (UpdateOpStatus);
			
			objectId  = 0;
			// There are 666 slots. GetSelectedElements writes one per checked row, so checking
			// more rows than that throws IndexOutOfRangeException.
			move.header.destElements = new uint [666];

			// Selected elements are gathered only when the loader lookup returns 0. Otherwise the
			// move starts with the existing destCount.
			retVal = Dtb.DtbGetLoaderObjectId (m_hContext, m_objectId, ref objectId);
			if (retVal == 0)				
				GetSelectedElements (move.header.destElements, ref move.header.destCount);
			retVal = DtbLoader2.CallDcsAsyncMove(m_hContext, m_objectId, move, d);
		}

		/// <summary>
		/// This is the callback function that's passed to DcsAsyncMove.  It gets called for various
		/// status events like completion, cancel, errors and etc.  See the ENUM DCS_CALLBACK_STATUS
		/// defined in TW30DCS.h for the various status events.  See comments within function for handling.
		/// Function displays status text and toggles between run move and stop move.
		/// </summary>
		/// <param name="opStatus">Current status of dcs</param>
		/// <param name="pHdr">This is the cDTB_DCSHDR structure retrieved after a DCS callback, if
		/// parent == 0, the structure is copied to local variable, otherwise session variable </param>
		/// <returns>return value which indicates whether callback wants to stop/pause operation.
		/// set &this.stop to true if return true</returns>
		
		private uint UpdateOpStatus (uint opStatus,DtbLoader.cDTB_DCSOPHDR pHdr)
		{
			string statusText="";
			uint status=0;
			switch ((DtbLoader.DCS_CALLBACKSTATUS)opStatus)
			{
			case DtbLoader.DCS_CALLBACKSTATUS.DCS_STATUS_DISSECT:
				m_bStop = false;
				m_bIsRunning = true;
				Session["m_bStop"] = m_bStop;
                Session["m_bIsRunning"] = m_bIsRunning;
				statusText = UI.Message(UI.cMSGID.MSGID_MV_MOVECONTENT);
				break;
			// A stop flag stored in session is checked here because the stop is requested from
			// another request. Returning 1 is the only non-zero result.
			case DtbLoader.DCS_CALLBACKSTATUS.DCS_STATUS_WAITING:
				m_bStop = false;
                if (Session["m_bStop"] != null)
                    m_bStop = (bool)Session["m_bStop"];
					
                if (m_bStop == true)
				{
					status = 1;
					statusText = UI.Message(UI.cMSGID.MSGID_COMMON_STOPPING);
				}
				break;
			// Completion removes "move" from session, so later loads return at the session check
			// until a new move is set up.
			case DtbLoader.DCS_CALLBACKSTATUS.DCS_STATUS_COMPLETE:
				m_bStop = true;
				m_bIsRunning = false;
				Session["m_bStop"] = m_bStop;
				Session["m_bIsRunning"] = m_bIsRunning;
                statusText = UI.Message(UI.cMSGID.MSGID_MV_COMPLETED);
				xdgLoaderList.RefreshLists(pHdr);

				Session.Remove("move");
				break;
			case DtbLoader.DCS_CALLBACKSTATUS.DCS_STATUS_POLL:
				xdgLoaderList.RefreshLists(pHdr);
				break;
			}
			
			// Empty text, as with POLL or WAITING without a stop, leaves the previous status
			// message in session.
			if(statusText.Length > 0)
				Session["status"] = statusText;

			return status;
		}

		/// <summary>
		/// elements must have room for every checked row. The count restarts at 0, and cell 7 must
		/// hold a numeric element index or Parse throws.
		/// </summary>
		private void GetSelectedElements (uint[] elements, ref uint elementCount)
		{
			uint index;
			
			elementCount = 0;						//initial element count to 0

			for (int i = 0; i < xdgLoaderList.xdgLoader.Items.Count; i++)
			{						//loop through entire loaderList control
				if (((CheckBox)xdgLoaderList.xdgLoader.Items[i].FindControl("ckSelected")).Checked == true)
				{
					index = UInt32.Parse(xdgLoaderList.xdgLoader.Items[i].Cells[7].Text);
					elements [elementCount++] = index;
				}
			}
		}

		private void OnCancel(object sender, System.EventArgs e)
		{
			Session.Remove("move");
			Session.Remove("LdrTable_" + m_objectId.ToString() + "Page_Move");
			WebUtil.CloseWindow (this.Page);
		}

		private void OnRefresh(object sender, System.EventArgs e)
		{
		}

		private void OnStop(object sender, System.EventArgs e)
		{
			m_bStop = true;
			Session["m_bStop"] = m_bStop;
		}
		#endregion
		#region Utility
		/// <summary>
		/// Inject client-side script for the auto-refresh countdown and for
		/// confirming a run or stop of the DCS move.
		/// </summary>
		private void CreateScript(bool isRunning)
		{
			// This client-side script forces an async postback every n seconds to retrieve new
			// status information from server if running is true and the auto-refresh delay interval
			// is > 0. 
			System.Text.StringBuilder autoRefresh = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			autoRefresh.Append("<!--\n");
			autoRefresh.Append("var thisForm = document.Page_Move\n");
			//only display countdown timer when running
			if(isRunning)
			{
				if(m_delayInterval > 0)
				{
					// The delay is in seconds and setTimeout takes milliseconds. For example, 20
					// becomes 20000, and timeLeft starts at the matching "20" from the dropdown.
					autoRefresh.Append("var timeout1=setTimeout(\"GetNewStatus()\"," + (m_delayInterval*1000) + ")\n");
					autoRefresh.Append("var timeout2=setInterval(\"UpdateCountdown()\", 1000)\n");
					autoRefresh.Append("var timeLeft = " + xddlRefreshInterval.Items[xddlRefreshInterval.SelectedIndex].Value + "\n");
				}
			}
			autoRefresh.Append("function GetNewStatus() {\n");
			// Posting with __EVENTTARGET set to xbnRefresh makes the auto-refresh look like a
			// click on the Refresh button.
			autoRefresh.Append("thisForm.__EVENTTARGET.value = \"" + "xbnRefresh" + "\" \n"); 
			autoRefresh.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
			autoRefresh.Append("thisForm.submit()}\n");
			autoRefresh.Append("function UpdateCountdown() { \n");
			autoRefresh.Append("\tvar timeControl = document.getElementById(\"SecondsToRefresh\");\n");
			autoRefresh.Append("\ttimeLeft = timeLeft-1; \n");
			autoRefresh.Append("\ttimeControl.innerHTML = timeLeft + \" seconds to refresh\"; }\n");

			autoRefresh.Append("//-->\n");
			autoRefresh.Append("</script>");
			this.RegisterClientScriptBlock("Startup",autoRefresh.ToString());

			StringBuilder script = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			script.Append("<!--\n");
			script.Append("function ConfirmRun(){\n");
			// While a move is running, ConfirmRun has an empty body and does nothing. ConfirmStop
			// is the same when no move is running.
			if(isRunning == false)
			{
				script.Append("if (confirm(\"" + UI.Message(UI.cMSGID.MSGID_MV_CONFIRMRUN) + "\")){\n");
				script.Append("thisForm.__EVENTTARGET.value = \"" + "ActionButton" + "\" \n"); 
				script.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
				script.Append("thisForm.submit()}\n");
			}
			script.Append("}\n");
			script.Append("//-->\n");
			script.Append("</script>");
			this.RegisterClientScriptBlock("ConfirmRun",script.ToString());

			script = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			script.Append("<!--\n");
			script.Append("function ConfirmStop(){\n");
			if(isRunning == true)
			{
				script.Append("if (confirm(\"" + UI.Message(UI.cMSGID.MSGID_MV_CONFIRMSTOP) + "\")){\n");
				script.Append("thisForm.__EVENTTARGET.value = \"" + "StopButton" + "\" \n"); 
				script.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
				script.Append("thisForm.submit()}\n");
			}
			script.Append("}\n");
			script.Append("//-->\n");
			script.Append("</script>");
			this.RegisterClientScriptBlock("ConfirmStop",script.ToString());

			if(isRunning == false && Session["m_lastTimeStamp"] != null)
			{
				script = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
				script.Append("<!--\n");
				string strDeviceReset = UI.Message(UI.cMSGID.MSGID_MV_DEVICERESET);
                // Newlines are replaced because a raw newline inside the alert's quoted string
                // would break the JavaScript.
                strDeviceReset = strDeviceReset.Replace("\n\n", "\t"); 
                strDeviceReset = strDeviceReset.Replace("\n", " ");
                script.Append("alert(\"" + strDeviceReset + "\")\n");
				script.Append("//-->\n");
				script.Append("</script>");
				this.RegisterStartupScript("RebootTapeWare",script.ToString());
                // Removing the timestamp means the device-reset alert is shown only once.
                Session.Remove("m_lastTimeStamp");
			}
		}

		private void xddlRefreshInterval_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int selIndex;
			DropDownList refreshInterval = (DropDownList)sender;
			selIndex = refreshInterval.SelectedIndex;
			// Index 0 means a delay of 0, which turns auto-refresh off and shows the manual
			// Refresh button.
			m_delayInterval = selIndex*10;

			this.ViewState["delayInterval"] = m_delayInterval;
			if(selIndex == 0)
				xbnRefresh.Visible = true;
			else
				xbnRefresh.Visible = false;
		}
		#endregion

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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnOk.Click += new System.EventHandler(this.OnOk);
			this.btnCancel.Click += new System.EventHandler(this.OnCancel);
			this.xbnStopButton.Click += new System.EventHandler(this.OnStop);
			this.Load += new System.EventHandler(this.Page_Load);
			this.xddlRefreshInterval.SelectedIndexChanged += new System.EventHandler(this.xddlRefreshInterval_SelectedIndexChanged);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion
	}
}
