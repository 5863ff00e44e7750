/*
 * Runs a communication transfer test on a background thread and shows its live statistics on the
 * page. GetProperty builds the page and resets the Session run flags. The Start/Stop button starts
 * PerformCommtest, whose TransferCallback copies each progress report into Session and checks the
 * Session stop flag. Page requests never read the callback directly; they read those Session
 * values through UpdateControls. While a test runs, a generated script posts the page back as the
 * refresh button at the chosen interval. PutProperty removes the Session keys, which the next
 * callback reads as a stop request.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

namespace Backup.PropertyPages
{
	public abstract class Property_CommTest : System.Web.UI.UserControl, Property_Page
	{
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblTransferType;
		protected System.Web.UI.WebControls.DropDownList xddlTransferType;
		protected System.Web.UI.WebControls.CheckBox xcbDataChecking;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblCommStatus;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblPacketNo;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblTransferRateKbs;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblTransferRateMbm;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblNumberOfAcks;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblNumberOfNacks;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlblNumberOfTimeouts;
		protected System.Web.UI.WebControls.Button xbnStartStop;
		protected System.Web.UI.WebControls.Button xbnRefresh;
		protected System.Web.UI.WebControls.TextBox xtfPacketNo;
		protected System.Web.UI.WebControls.TextBox xtfTransferRateKbs;
		protected System.Web.UI.WebControls.TextBox xtfTransferRateMbm;
		protected System.Web.UI.WebControls.TextBox xtfNumberOfAcks;
		protected System.Web.UI.WebControls.TextBox xtfNumberOfNacks;
		protected System.Web.UI.WebControls.TextBox xtfNumberOfTimeouts;

		/// <summary>
		/// Context handle. GetProperty copies it into ViewState, and PerformCommtest reloads it
		/// from there, because each request gets a new control instance.
		/// </summary>
		protected uint m_hContext = 0;
		protected uint m_objectId;
		/// <summary>
		/// Seconds between automatic refreshes, kept in ViewState. The refresh dropdown index times
		/// ten gives the value, and 0 turns automatic refresh off.
		/// </summary>
		protected int m_delayInterval = 0;
		/// <summary>
		/// Per-request copies of the run and stop flags. The Session entries of the same names are
		/// the values shared with the test thread.
		/// </summary>
		protected bool m_bRunning = false;
		protected bool m_bStop = false;
		protected Global m_App;
	
		#region Declarations
		public string m_viewName = null;
		#endregion	

		protected DropDownList xddlRefreshInterval;
		protected System.Web.UI.WebControls.Literal xltRefreshInterval;

		private void Page_Load(object sender, System.EventArgs e)
		{
            if (ViewState["objectId"] == null || ViewState["hContext"] == null)
                return;

			m_App = (Global)Context.ApplicationInstance;


			// Until the refresh dropdown changes, the default is 10 seconds. Index 1 is selected
			// so the list matches it, because GetProperty adds the items "0", "10", "20", "30".
			if (ViewState["delayInterval"] != null)
				m_delayInterval = (int)ViewState["delayInterval"];
			else {
				m_delayInterval = 10;		// default interval
				xddlRefreshInterval.SelectedIndex = 1;
				ViewState["delayInterval"] = m_delayInterval;
			}

		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			// The flag is absent before GetProperty runs and after PutProperty, so no refresh
			// script is emitted then.
			if (Session["m_bRunning"] != null)
				CreateScript((bool)Session["m_bRunning"] && !((bool)Session["m_bStop"]));
		}

		private void xbnStartStop_Click(object sender, System.EventArgs e)
		{
			m_bRunning = (bool)Session["m_bRunning"];
			m_bStop = (bool)Session["m_bStop"];

			// Stopping only sets the Session stop flag. The test thread sees it on its next
			// callback, returns 1 and clears both flags itself.
			if (m_bRunning) {
				Session["m_bStop"] = true;
				// Passing false shows the last statistics the callback stored instead of blanking
				// them.
				UpdateControls(false);
				string result = UI.Message(UI.MSG_START );
				xbnStartStop.Text = result;
				ShowParentControls(true);
			}
			else {
				// Both Session flags are set before the thread starts, so UpdateControls and the
				// script see a running test straight away.
				m_bRunning = true;
				m_bStop = false;
				Session["m_bRunning"] = m_bRunning;
				Session["m_bStop"] = m_bStop;

				UpdateControls(true);
				ShowParentControls(false);

				// The test runs outside the request. The request returns at once, and later
				// postbacks read progress from Session.
				commTestThread = new Thread(new ThreadStart(PerformCommtest));
				commTestThread.Start();
			}


		}

		/// <summary>
		/// Shows or hides every control in the grandparent whose runtime type name is exactly
		/// "Button", so other pages' actions cannot be used during a test. The grandparent's own
		/// refresh button is then always hidden, whatever controlsVisible is.
		/// </summary>
		private void ShowParentControls(bool controlsVisible)
		{
			for(int i = 0; i<Parent.Parent.Controls.Count;i++)
			{

				if(Parent.Parent.Controls[i].GetType().Name == "Button")
					Parent.Parent.Controls[i].Visible = controlsVisible;

			}

			Button xbnRefresh = (Button)Parent.Parent.FindControl("xbnRefresh");

			if(xbnRefresh != null)
				xbnRefresh.Visible = false;
		}

		/// <summary>
		/// Only the thread started by the most recent Start click in this instance.
		/// </summary>
		protected Thread commTestThread = null;
		private void PerformCommtest() 
		{
			uint result = 0;
			uint transferType = 0;
			uint unused = 0;

			uint dataChecking = 0;
			DtbCallBacks.TransferDelegate transferCallback;

			m_hContext = (uint) ViewState["hContext"];
			m_objectId = (uint) ViewState["objectId"];
			
			// uint.MaxValue marks "no connection", so the release below runs only for a handle the
			// allocation actually filled in.
			uint connNo = uint.MaxValue;

			result = Dtb.DtbAllocateConnection(m_hContext, m_objectId, UI.Message(UI.MSG_COMMTEST), 1, ref connNo);

			// When allocation fails, only the running flag is cleared and no test runs. The next
			// UpdateControls then shows Start again.
			if(result != 0)
			{
				m_bRunning = false;
				Session["m_bRunning"] = m_bRunning;
				return;
			}

			// The checksum checkbox becomes 1 or 0. The transfer type is the dropdown position,
			// which follows the order of the newline-separated message list.
			if (xcbDataChecking.Checked == true)		dataChecking = 1;
			transferType = (uint) xddlTransferType.SelectedIndex;

			transferCallback = new DtbCallBacks.TransferDelegate(TransferCallback);

			m_bStop = false;
			m_bRunning = true;
			Session["m_bRunning"] = m_bRunning;
			Session["m_bStop"] = m_bStop;

			// The statistics come back through TransferCallback while this call runs. The flags
			// are reset and the connection released only once it returns.
			result = DtbCallBacks.CallBasTransferTest(connNo, dataChecking, transferType, transferCallback, 0, unused);

			m_bStop = false;
			m_bRunning = false;
			Session["m_bRunning"] = m_bRunning;
			Session["m_bStop"] = m_bStop;

			if (connNo != uint.MaxValue)
				Dtb.DtbReleaseConnection(connNo);
			return;
		}

		/// <summary>
		/// Called with each progress report. It stores the figures in Session for the next refresh
		/// and returns 1 to end the test, or 0 to carry on.
		/// </summary>
		private uint TransferCallback(uint packetNumber, uint kbPerSec, uint acksSent, uint nacksSent, uint timeouts, uint other)
		{
			Session["PacketNo"] = packetNumber;
			Session["TransferRateKbs"] = kbPerSec;
			// Integer arithmetic turns kB per second into MB per minute, rounding down. For
			// example, 512 kB/s gives 512*60/1024 = 30, and 100 kB/s gives 6000/1024 = 5.
			Session["TransferRateMbm"] = (kbPerSec * 60)/1024;
			Session["NumberOfAcks"] = acksSent;
			Session["NumberOfNacks"] = nacksSent;
			Session["NumberOfTimeouts"] = timeouts;

			// A missing flag counts as a stop. After PutProperty removes the keys, the running
			// test ends at its next report.
			m_bStop = Session["m_bStop"] == null || (bool)Session["m_bStop"];

			if (m_bStop)	//  check the session variable and cancel if it is set
			{
				m_bStop = false;
				m_bRunning = false;
				Session["m_bStop"] = m_bStop;
				Session["m_bRunning"] = m_bRunning;
				return 1;
			}

			return 0;
		}

		private void xbnRefresh_Click(object sender, System.EventArgs e)
		{
			UpdateControls(false);
		}

		/// <summary>
		/// With true, blanks the statistic boxes. With false, fills them from Session, where a
		/// missing key becomes an empty string. Either way, the button text and the parent buttons
		/// follow the Session running flag.
		/// </summary>
		private void UpdateControls(bool clearStats)
		{
			if (clearStats)
			{
				xtfPacketNo.Text = "";
				xtfTransferRateKbs.Text = "";
				xtfTransferRateMbm.Text = "";
				xtfNumberOfAcks.Text = "";
				xtfNumberOfNacks.Text = "";
				xtfNumberOfTimeouts.Text = "";
			}
			else
			{
				xtfPacketNo.Text = Convert.ToString(Session["PacketNo"]);
				xtfTransferRateKbs.Text = Convert.ToString(Session["TransferRateKbs"]);
				xtfTransferRateMbm.Text = Convert.ToString(Session["TransferRateMbm"]);
				xtfNumberOfAcks.Text = Convert.ToString(Session["NumberOfAcks"]);
				xtfNumberOfNacks.Text = Convert.ToString(Session["NumberOfNacks"]);
				xtfNumberOfTimeouts.Text = Convert.ToString(Session["NumberOfTimeouts"]);
			}

			string result;

			if ((bool)Session["m_bRunning"])
			{
				result = UI.Message(UI.MSG_STOP);
				ShowParentControls(false);
			}
			else
			{
				result = UI.Message(UI.MSG_START);
				ShowParentControls(true);
			}
			xbnStartStop.Text = result;
		}

		
		#region Auto Refresh Stuff

		private void CreateScript(bool isRunning)
		{
			// Builds the client script that drives automatic refresh and the countdown text.
			StringBuilder sb = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sb.Append("<!--\n");
			sb.Append("var thisForm = document.Page_Properties\n");


			// The timers are created only while a test runs and an interval is set. With interval
			// 0, or after a stop, the page stays still.
			if(isRunning && m_delayInterval > 0)
			{
				// The interval is in seconds and setTimeout takes milliseconds, so 10 becomes
				// 10000.
				sb.Append("var timeout1=setTimeout(\"GetNewStatus()\"," + (m_delayInterval*1000) + ")\n");
				sb.Append("var timeout2=setInterval(\"UpdateCountdown()\", 1000)\n");
				// The countdown starts from the selected item's text, which is the same number of
				// seconds as the interval.
				sb.Append("var timeLeft = " + xddlRefreshInterval.Items[xddlRefreshInterval.SelectedIndex].Value + "\n");
			}

						
			// Fills in ASP.NET's postback target fields and submits the form, so the server runs
			// xbnRefresh_Click as if the refresh button had been pressed.
			sb.Append("function GetNewStatus() {\n");
			sb.Append("\tvar targetControl = document.getElementById(\"__EVENTTARGET\");\n");
			sb.Append("\tvar argumentControl = document.getElementById(\"__EVENTARGUMENT\");\n");

			sb.Append("\ttargetControl.value = \"Property_CommTest$xbnRefresh\" \n");
			sb.Append("\targumentControl.value = \"\"\n");
			sb.Append("\tthisForm.submit();\n");
			sb.Append("}\n");

			sb.Append("function UpdateCountdown() { \n");
			sb.Append("\tvar timeControl = document.getElementById(\"SecondsToRefresh\");\n");

			// The countdown stops at zero instead of going negative. Its text is written into the
			// element whose id is SecondsToRefresh.
			sb.Append("   if(timeLeft > 0)\n");
			sb.Append("\t   timeLeft = timeLeft-1; \n");
			sb.Append("\ttimeControl.innerHTML = timeLeft + \" seconds to refresh\";\n");

			sb.Append(" }\n");


			sb.Append("//-->\n");
			sb.Append("</script>");
			
			// Registered under the key "Startup", so at most one block with that key is added to
			// the page.
			Page.RegisterClientScriptBlock("Startup",sb.ToString());
			

		}

		private void OnRefreshIntervalChange(object sender, System.EventArgs e)
		{
			
			DropDownList intervalCombo = (DropDownList)sender;

			int selection = intervalCombo.SelectedIndex;

			// Index 2 gives 20 seconds. Index 0 gives 0, which stops CreateScript from scheduling
			// refreshes, so the manual refresh button is shown instead.
			m_delayInterval = selection*10;

			ViewState["delayInterval"] = m_delayInterval;

			if(selection == 0)
				xbnRefresh.Visible=true;
			else
				xbnRefresh.Visible=false;

		}


		#endregion

		#region Define the Property Page interface
		public void GetProperty (Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			m_hContext = hContext;
			ViewState["hContext"] = m_hContext;

			m_App = app;
			m_objectId = objectId;
			ViewState["objectId"] = m_objectId;

			string[] transferTypes = new string[20];
			// The transfer types arrive as one message with one type per line, and they are added
			// to the dropdown in that order.
			transferTypes = UI.Message(UI.MSG_COMMTEST_TYPES).Split('\n');
			for (int i = 0; i < transferTypes.Length; ++i)
			{
				xddlTransferType.Items.Add(transferTypes[i]);
			}

			xlblTransferType.InnerText = UI.Message(UI.MSG_TRANSFERTYPE);
			xlblCommStatus.InnerText = UI.Message(UI.MSG_COMSTATUS);
			xlblPacketNo.InnerText = UI.Message(UI.MSG_PACKETNO);
			xlblTransferRateKbs.InnerText = UI.Message(UI.MSG_TRANSFERRATE_KBS);
			xlblTransferRateMbm.InnerText = UI.Message(UI.MSG_TRANSFERRATE_MBM);
			xlblNumberOfAcks.InnerText = UI.Message(UI.MSG_NUMBEROFACKS);
			xlblNumberOfNacks.InnerText = UI.Message(UI.MSG_NUMBEROFNACKS);
			xlblNumberOfTimeouts.InnerText = UI.Message(UI.MSG_NUMBEROFTIMEOUTS);
			xcbDataChecking.Text = UI.Message(UI.MSG_USE_CHECKSUM);
			xbnStartStop.Text = UI.Message(UI.MSG_START_COMM);

			
			if(readonlyFlag)
			{
				xcbDataChecking.Enabled = false;
				xddlTransferType.Enabled = false;
				xbnStartStop.Enabled = false;
			}
			////////////////////////////////
			// Format the combo box for refresh selections
			string sRefreshButtonAndIntervals = UI.Message(UI.MSG_PAGE_AUTO_REFRESH);
			// The auto-refresh message is tab-separated, and only its first field is used here, as
			// the refresh button caption.
			string[] currentString = new string[5];
			currentString = sRefreshButtonAndIntervals.Split('\t');

			// Set up the refresh button name
			xbnRefresh.Text = currentString[0];

	
			xbnRefresh.Visible = false;

			// Set up the refresh intervals
			for(int i= 0; i<4; i++)
			{
				// Adds "0", "10", "20" and "30", so each item's text equals its index times ten,
				// which OnRefreshIntervalChange depends on.
				xddlRefreshInterval.Items.Add((i*10).ToString());
			}
			////////////////////////////////

			m_bRunning = false;
			m_bStop = false;
			// Resetting the shared flags here makes the first render show Start and blank
			// statistics.
			Session["m_bRunning"] = m_bRunning;
			Session["m_bStop"] = m_bStop;
			UpdateControls(true);
			 
		}

		public void PutProperty (Global app, uint hContext, uint objectId, uint other)
		{
			m_hContext = hContext;

			m_App = app;
			m_objectId = objectId;
			


			// Removing these keys resets the page state. If a test is still running, its next
			// callback finds no stop flag and ends.
			if (Session["m_bRunning"] != null)
				Session.Remove("m_bRunning");
			if (Session["m_bStop"] != null)
				Session.Remove("m_bStop");
			if (Session["PacketNo"] != null)
				Session.Remove("PacketNo");
			if (Session["TransferRateKbs"] != null)
				Session.Remove("TransferRateKbs");
			if (Session["TransferRateMbm"] != null)
				Session.Remove("TransferRateMbm");
			if (Session["NumberOfAcks"] != null)
				Session.Remove("NumberOfAcks");
			if (Session["NumberOfNacks"] != null)
				Session.Remove("NumberOfNacks");
			if (Session["NumberOfTimeouts"] != null)
				Session.Remove("NumberOfTimeouts");

		}

		public void OnCancel (Global pApp, uint hContext, uint objectId)
		{
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.MSG_COMMTEST);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
			return (Dtb.cDTB_PID) Dtb.cDTB_PID.cPID_COMMTEST;
		}
		#endregion

		#region Web Form Stuff
		protected override void OnInit(EventArgs e)
		{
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
			this.xddlRefreshInterval.SelectedIndexChanged += new System.EventHandler(this.OnRefreshIntervalChange);
			this.xbnRefresh.Click += new System.EventHandler(this.xbnRefresh_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion




	}
}
