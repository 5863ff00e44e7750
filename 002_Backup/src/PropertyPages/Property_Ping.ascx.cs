namespace Backup.PropertyPages
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Threading;
	using System.Text;


	/// <summary>
	/// Property page that pings a device's host on a background thread; the thread and the
	/// postbacks share state only through Session, since each request gets a new instance of this
	/// control.
	/// </summary>
	public abstract class Property_Ping : System.Web.UI.UserControl, Backup.PropertyPages.Property_Page
	{
		protected System.Web.UI.WebControls.Label xlblPacketNo;
		protected System.Web.UI.WebControls.Label xlblTripTime;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblStatusLabel;
		protected System.Web.UI.WebControls.Button xbnStartStop;
		protected System.Web.UI.WebControls.Button xbnRefresh;
		protected System.Web.UI.WebControls.TextBox xtfPacketNo;
		protected System.Web.UI.WebControls.TextBox xtfTripTime;
		protected System.Web.UI.WebControls.DropDownList xddlRefreshInterval;
		protected System.Web.UI.WebControls.Literal xltRefreshInterval;
		protected bool m_bStop = false;
		protected bool m_bRunning = false;
		protected uint m_objectId = 0;
		protected uint m_hContext = 0;
		protected int m_delayInterval = 0;
		protected Thread pingThread;
		protected Global m_App = null;

		public string m_viewName = null;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Without a context and object id from GetProperty there is nothing to ping, so the
			// page does nothing.
			if (ViewState["hContext"] == null || ViewState["objectId"] == null)
			{
				return;
			}

			m_App = (Global)Context.ApplicationInstance;

			m_viewName = Request["view"];


			
			if (IsPostBack)
			{
				// The running and stop flags are read from Session rather than ViewState because
				// the ping thread updates them after the response has been sent.
				if (Session["m_bRunning"] == null)
				{
					return;
				}
				m_bRunning = (bool) Session["m_bRunning"];
				
				if (Session["m_bStop"] == null)
				{
					return;
				}
				m_bStop = (bool) Session["m_bStop"];
			}

			
			if (ViewState["delayInterval"] != null)
			{
				m_delayInterval = (int) ViewState["delayInterval"];
			}
			else
			{
				// Default refresh is 10 seconds, which is item 1 in the 0/10/20/30 list that
				// GetProperty builds.
				m_delayInterval = 10;
				xddlRefreshInterval.SelectedIndex = 1;
				ViewState["delayInterval"] = m_delayInterval;
			}

		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			if (Session["m_bRunning"] != null)
			{
				// The timed refresh script runs only while a test is running and has not been
				// asked to stop.
				CreateScript((bool) Session["m_bRunning"] && !(bool) Session["m_bStop"]);
			}
		}

		private void xbnStartStop_Click(object sender, System.EventArgs e)
		{

			int i;
			if (m_bRunning == false)
			{
				m_bRunning = true;
				m_bStop = false;
				Session["m_bRunning"] = m_bRunning;
				Session["m_bStop"] = m_bStop;
				UpdateControls(true);
				xbnStartStop.Text = UI.Message(UI.cMSGID.IDS_PING_STOPTEST);

				// Disable Apply & OK button in tabbed view.
				for (i=0;i< this.Parent.Parent.Controls.Count;i++)
				{
					if (this.Parent.Parent.Controls[i].GetType().Name == "Button")
					{
						this.Parent.Parent.Controls[i].Visible = false;
					}
				}

				// The test runs on its own thread so this request can return. The thread later
				// writes to this instance's Session and ViewState after the request has ended.
				pingThread = new Thread(new ThreadStart(this.PerformPingTest));
				pingThread.Start();

			}
			else
			{
				// Stop only sets a flag. The callback sees it on the next packet, returns 1 and
				// clears both flags.
				m_bStop = true;
				Session["m_bStop"] = m_bStop;

				xbnStartStop.Text = UI.Message(UI.cMSGID.IDS_PING_STARTTEST);
				xbnRefresh.Visible = false;
				UpdateControls(false);

				// Enable Apply & OK button in tabbed view.
				for (i=0;i< this.Parent.Parent.Controls.Count;i++)
				{
					if (this.Parent.Parent.Controls[i].GetType().Name == "Button")
					{
						this.Parent.Parent.Controls[i].Visible = true;
					}
				}

				// Hide the refresh button
				Button refreshButton = (Button)this.Parent.Parent.FindControl("xbnRefresh");
				if ( refreshButton!=null)
					refreshButton.Visible = false;

			}
		}
		private void PerformPingTest()
		{
			DtbCallBacks.PingDelegate pingCallback;
			uint host = 0;
			uint context = uint.MaxValue;
			uint apiRetval = 0;

			pingCallback = new DtbCallBacks.PingDelegate(PingCallback);

			// This reads the ViewState of the instance that started the thread, which is still the
			// one from the click request.
			m_hContext = (uint) ViewState["hContext"];
			m_objectId = (uint) ViewState["objectId"];

			// Get the host of the device
			host = 0;
			apiRetval = Dtb.DtbGetHostObjectId(m_hContext, m_objectId, ref host);
			// Check returning true means the call failed. No connection has been allocated at that
			// point, so returning early leaves nothing open; the running flag the click set is cleared.
			if (m_App.Check(apiRetval, this.ToString()))
			{
				m_bRunning = false;
				Session["m_bRunning"] = m_bRunning;
				return;
			}

			apiRetval = Dtb.DtbAllocateConnection(m_hContext, host, UI.Message(UI.cMSGID.IDS_PING_PING_TEST), 0, ref context);
			if (m_App.Check(apiRetval, this.ToString()))
			{
				m_bRunning = false;
				Session["m_bRunning"] = m_bRunning;
				return;
			}

			m_bStop = false;
			m_bRunning = true;
			Session["m_bRunning"] = m_bRunning;
			Session["m_bStop"] = m_bStop;

			// Run the test. A failed test is shown and, as after a good one, its connection is
			// released and the flags are cleared below.
			apiRetval = DtbCallBacks.CallBasPingTest(context, pingCallback, 0);
			m_App.Check(apiRetval, this.ToString());

			// Context starts at uint.MaxValue, so this releases the connection only if allocation
			// gave back a handle.
			if (context != uint.MaxValue)
			{
				Dtb.DtbReleaseConnection(context);
			}

			m_bStop = false;
			m_bRunning = false;
			Session["m_bRunning"] = m_bRunning;
			Session["m_bStop"] = m_bStop;
		}

		/// <summary>
		/// This is called once per ping packet. The result is posted to Session for the next
		/// refresh postback to show. Returning 1 asks the test to end, and 0 lets it go on.
		/// </summary>
		private uint PingCallback(uint packetNumber, uint tripTime, uint other)
		{
			Session["PacketNo"] = packetNumber;
			Session["TripTime"] = tripTime;
			// A stop flag gone from Session (saving the window's pages removes it) stops the test.
			m_bStop = Session["m_bStop"] == null || (bool) Session["m_bStop"];

			if(m_bStop)
			{
				// Have to set both of these or the test will never stop!!
				// Also, if you stop the test when it is running, it actually won't
				// stop the host from pinging, it will only stop the display.

				m_bStop = false;
				m_bRunning = false;
				Session["m_bStop"] = m_bStop;
				Session["m_bRunning"] = m_bRunning;
				return 1;
			}
			else
			{
				return 0;
			}

		}

		#region Property_Page members
		///<summary>
		///Loads the settings into this property page.
		///</summary>
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			m_hContext = hContext;
			m_App = app;
			m_objectId = objectId;

			ViewState["hContext"] = m_hContext;
			ViewState["objectId"] = m_objectId;

			// labels
			xlblPacketNo.Text = UI.Message(UI.cMSGID.IDS_PING_PACKET_NO);
			xlblTripTime.Text = UI.Message(UI.cMSGID.IDS_PING_TRIP_TIME);
			xbnStartStop.Text = UI.Message(UI.cMSGID.IDS_PING_START_BUTTON);

			if (readonlyFlag == true)
			{
				xtfPacketNo.Enabled = false;
				xtfTripTime.Enabled = false;
				xbnStartStop.Enabled = false;
			}

			xtfPacketNo.Text = "";
			xtfTripTime.Text = "";

			string message = UI.Message(UI.cMSGID.IDS_PING_REFRESH_BUTTON);
			// The message may hold more than one tab-separated part. Only the first part is used
			// as the button caption.
			string[] splitString = message.Split('\t');
			xbnRefresh.Text = splitString[0];
			xbnRefresh.Visible = false;
			UpdateControls(true);

			// Populate the refresh interval list
			for (int i=0; i<4; i++)
			{
				xddlRefreshInterval.Items.Add((i*10).ToString());
			}

			// Set running states
			m_bRunning = false;
			m_bStop = false;
			Session["m_bRunning"] = m_bRunning;
			Session["m_bStop"] = m_bStop;
		}

		///<summary>
		///Save settings in the property page
		///</summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{
			m_hContext = hContext;
			m_App = app;
			m_objectId = objectId;
		}

		///<summary>
		///Cancel properties added by this property page.
		///</summary>
		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
		}

		///<summary>
		///Returns the display name of this property page.
		///</summary>
		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.IDS_PING_PING_TEST);
		}

		///<summary>
		///Returns the unique identifier for this property page.
		///</summary>
		public Dtb.cDTB_PID GetPropertyId()
		{
			return Dtb.cDTB_PID.PID_PING;
		}
		#endregion

		private void xbnRefresh_Click(object sender, System.EventArgs e)
		{
			this.UpdateControls(false);
		}


		/// <summary>
		/// Passing true blanks the fields. Passing false shows the last packet number and trip time
		/// the callback stored in Session.
		/// </summary>
		private void UpdateControls(bool clearStats)
		{
			if (clearStats)
			{
				xtfPacketNo.Text = "";
				xtfTripTime.Text = "";
			}
			else
			{
				xtfPacketNo.Text = Convert.ToString(Session["PacketNo"]);
				xtfTripTime.Text = Convert.ToString(Session["TripTime"]);
			}
		}

		private void CreateScript(bool isRunning)
		{
			StringBuilder scriptString = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");

			scriptString.Append("<!--\n");
			scriptString.Append("var thisForm = document.Page_Properties\n");

			// An interval of 0 means manual refresh, so no timers are emitted. For example, with
			// 10 the page reposts after 10000 ms.
			if (isRunning && m_delayInterval > 0)
			{
				scriptString.Append("var timeout1=setTimeout(\"GetNewStatus()\"," + (m_delayInterval*1000) + ")\n");
				scriptString.Append("var timeout2=setInterval(\"UpdateCountdown()\", 1000)\n");
				scriptString.Append("var timeLeft = " + xddlRefreshInterval.Items[xddlRefreshInterval.SelectedIndex].Value + "\n");
			}
			
			scriptString.Append("function GetNewStatus() {\n");
			scriptString.Append("\tvar targetControl = document.getElementById(\"__EVENTTARGET\");\n");
			scriptString.Append("\tvar argumentControl = document.getElementById(\"__EVENTARGUMENT\");\n");
			// This fakes a postback from the refresh button, so the server runs xbnRefresh_Click
			// and shows the latest values. The control name must match the rendered ID.
			scriptString.Append("\ttargetControl.value = \"Property_Ping$xbnRefresh\" \n");
			scriptString.Append("\targumentControl.value = \"\"\n");
			scriptString.Append("\tthisForm.submit();\n");
			scriptString.Append("}\n");

			
			scriptString.Append("function UpdateCountdown() { \n");
			scriptString.Append("\tvar timeControl = document.getElementById(\"SecondsToRefresh\");\n");
			scriptString.Append("   if(timeLeft > 0)\n");
			scriptString.Append("\t   timeLeft = timeLeft-1; \n");
			scriptString.Append("\ttimeControl.innerHTML = timeLeft + \" seconds to refresh\";\n");
			scriptString.Append(" }\n");
			scriptString.Append("//-->\n");
			scriptString.Append("</script>");

			// This is registered under the key "Startup", so it must be registered only once per
			// page render.
			this.Page.RegisterClientScriptBlock("Startup", scriptString.ToString());
		}

		private void OnRefreshIntervalChange(Object sender, EventArgs e)
		{
			DropDownList ddlRefreshInterval = (DropDownList) sender;
			int selectedIndex = ddlRefreshInterval.SelectedIndex;
			// Index to seconds: index 2 gives 20 seconds. This matches the list built in
			// GetProperty.
			m_delayInterval = selectedIndex * 10;
			ViewState["delayInterval"] = m_delayInterval;
			
			// If there is no refresh delay, them make the refresh button visible.
			if (selectedIndex == 0)
			{
				xbnRefresh.Visible = true;
			}
			else
			{
				xbnRefresh.Visible = false;
			}
		}

		[System.Diagnostics.DebuggerStepThrough()]
		protected override void OnInit(EventArgs e)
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
			this.xbnStartStop.Click += new System.EventHandler(this.xbnStartStop_Click);
			this.xbnRefresh.Click += new System.EventHandler(this.xbnRefresh_Click);
			this.xddlRefreshInterval.SelectedIndexChanged += new System.EventHandler(this.OnRefreshIntervalChange);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
	}
}
