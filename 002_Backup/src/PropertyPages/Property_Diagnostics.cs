using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using static Backup.Dtb;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_Diagnostics.
	/// </summary>
	public abstract class Property_Diagnostics : System.Web.UI.UserControl, Property_Page
	{
		protected HtmlTableCell xltNoteDiag;
		protected CheckBox xcbFixedFont;
		protected TextBox xtbDiag;

		private UInt32 hContext;
		private UInt32 objectId;
		private UInt32 serverConn;

		protected int m_delayInterval = 0;

		protected Button			xbnRefresh;
		protected DropDownList      xddlRefreshInterval;
		protected Literal			xltRefreshInterval;

		// store the diagnoistic string
		[ThreadStatic]
		private static string diagnosticText;

		public void GetProperty(Global app, UInt32 hContext, UInt32 objectId, bool readonlyFlag)
		{
			this.hContext = hContext;
			this.objectId = objectId;
			serverConn = app.GetConn();

			ViewState["ObjectId"] = this.objectId;
			ViewState["Context"] = this.hContext;
			ViewState["ServerConn"] = serverConn;

			xcbFixedFont.Text = UI.Message(UI.cMSGID.MID_FIXED_FONT);
			xltNoteDiag.InnerText = UI.Message(UI.cMSGID.MID_DIAG_NOTE);

			xbnRefresh.Text = UI.Message(UI.cMSGID.MID_REFRESH);
			xltRefreshInterval.Text = UI.Message(UI.cMSGID.MID_REFRESH_INTERVAL);

			for (int i=0; i<4; ++i)		// need a control to show 0, 10, 20, 30 seconds refresh
			{
				xddlRefreshInterval.Items.Add( (i*10).ToString() );
			}

			if (Request.Browser.Browser != "IE")
			{
				xtbDiag.Style["height"] = "250px";
				xtbDiag.Style["width"] = "100%";
			}
			
			diagnosticText = "";
		}

		public void PutProperty(Global app, UInt32 hContext, UInt32 objectId, UInt32 other)
		{
			// do nothing
		}

		public void OnCancel(Global pApp, UInt32 hContext, UInt32 objectId)
		{
			// do nothing
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MID_NAME_DIAGNOSTICS);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
			 return cDTB_PID.cPID_DIAGNOSTICS;
		}

		public static System.UInt32 DelegateFunction(System.UInt32 flags, System.String column1, System.String column2, System.UInt32 other)
		{
		
			if (column1 != null)
			{
				// The leading space is added only when column1 is present; column2 is appended
				// only in the block below, so a row with a null column1 adds nothing at all.
				diagnosticText += " ";
				diagnosticText += column1;
			}

			if (column1 != null)
			{
				// need to adjust the spaces between 2 columns
				int columnLength = 40 - column1.Length;

				for (int space=0; space<columnLength; ++space)
					diagnosticText += " ";
				diagnosticText += column2;
				diagnosticText += "\n";
			}

			return 0;
		}

		private void Bind()
		{
			UInt32 statusCode;

			DtbCallBacks.EnumDiagnosticDelegate enumFunDelegate = new DtbCallBacks.EnumDiagnosticDelegate(PropertyPages.Property_Diagnostics.DelegateFunction);
			// Cleared first so the callback output from the previous enumeration is not repeated.
			diagnosticText = "";

			statusCode = DtbCallBacks.CallBasEnumDiagnosticElements(serverConn, objectId, enumFunDelegate, 0);

			// On a failed enumeration the text box keeps whatever it showed before.
			if (statusCode != 0)
				return;
		
			// display result on the texbox
			xtbDiag.Text = diagnosticText.ToString();
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Retrieve previous state first
			if (ViewState["Context"] != null && ViewState["ObjectId"] != null 
				&& ViewState["ServerConn"] !=null)
			{
				// The ids come back from ViewState because GetProperty runs only when the page is
				// first shown; on postbacks these fields start at zero.
				hContext = UInt32.Parse(ViewState["Context"].ToString());
				objectId = UInt32.Parse(ViewState["ObjectId"].ToString());
				serverConn = UInt32.Parse(ViewState["ServerConn"].ToString());

				// Runs on every load with saved state, so each postback, timed or by button,
				// re-reads the diagnostics.
				Bind();

				// check to see if this is post back due to refresh button or a delay
				if (IsPostBack)
				{
				
					if (ViewState["delayInterval"] != null)
						m_delayInterval = (int) ViewState["delayInterval"];
					else  // reset to the first index item
					{
						// No interval saved yet on this postback: drop back to manual refresh
						// (index 0, 0 seconds) with the button shown.
						m_delayInterval = 0;
						xddlRefreshInterval.SelectedIndex = 0;  
						xbnRefresh.Visible = true;
						ViewState["delayInterval"] = m_delayInterval;
						
					}
				}
			}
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
			xbnRefresh.Click += new EventHandler(this.xbnRefresh_Click);
			xddlRefreshInterval.SelectedIndexChanged += new EventHandler(this.xddlRefreshInterval_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new EventHandler(this.Property_Diagnostics_PreRender);
		}

		#endregion

		private void xddlRefreshInterval_SelectedIndexChanged(object sender, EventArgs e)
		{
			int index = xddlRefreshInterval.SelectedIndex;

			// Index maps directly to seconds: index 2 gives 20, matching the 0/10/20/30 list built
			// in GetProperty.
			m_delayInterval = index*10;
			ViewState["delayInterval"] = m_delayInterval;
			// The Refresh button is shown only for manual mode (0 seconds); any timed interval
			// hides it.
			if (index == 0)
				xbnRefresh.Visible = true;
			else
				xbnRefresh.Visible = false;
		}

		private void CreateScript()
		{
			// page startup script

			StringBuilder sJavaScript;
			
			sJavaScript = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sJavaScript.Append("<!--\n");

			sJavaScript.Append("var thisForm = document.Page_Properties\n");

			if (m_delayInterval > 0)  // time to refresh
			{  // set the timer to refresh

				// setTimeout takes milliseconds, so 20 seconds becomes 20000.
				sJavaScript.Append("var timeout1=setTimeout(\"GetNewStatus()\"," + m_delayInterval*1000 + ")\n");

				// set up a time to update the second to refresh display
				sJavaScript.Append("var timeout2=setInterval(\"UpdateCountdown()\", 1000)\n");

				// initialize the count down timer
				sJavaScript.Append("var timeLeft = " +  xddlRefreshInterval.Items[xddlRefreshInterval.SelectedIndex].Value + "\n");
			}

			// declare some client side javascript function
			sJavaScript.Append("function GetNewStatus() {\n");
			sJavaScript.Append("\tvar targetControl = document.getElementById(\"__EVENTTARGET\");\n");
			sJavaScript.Append("\tvar argumentControl = document.getElementById(\"__EVENTARGUMENT\");\n");
			// Posts back as though xbnRefresh had been clicked, so the Refresh click handler fires
			// and Page_Load rebinds. This relies on the control's client id being exactly this
			// string.
			sJavaScript.Append("\ttargetControl.value = \"Property_Diagnostics$xbnRefresh\" \n");
			sJavaScript.Append("\targumentControl.value = \"\"\n");
			sJavaScript.Append("\tthisForm.submit();\n");
			sJavaScript.Append("}\n");

			//  for the count down timer
			sJavaScript.Append("function UpdateCountdown() { \n");
			sJavaScript.Append("\tvar timeControl = document.getElementById(\"SecondsToRefresh\");\n");
			sJavaScript.Append("   if(timeLeft > 0)\n");
			sJavaScript.Append("\t   timeLeft = timeLeft-1; \n");
			sJavaScript.Append("\ttimeControl.innerHTML = timeLeft + \" seconds to refresh\";\n");
			
			sJavaScript.Append(" }\n");

			sJavaScript.Append("//-->\n");
			sJavaScript.Append("</script>");
		
			//Register the script:
			Page.RegisterClientScriptBlock("Startup",sJavaScript.ToString());  // this will be put in the asp.net page

		}


		private void xbnRefresh_Click(object sender, EventArgs e)
		{
			// do nothing, just do a get, we get the new status of the current job
		}

		/// <summary>
		/// The script is built at PreRender so it sees the interval set by SelectedIndexChanged,
		/// which runs after Page_Load.
		/// </summary>
		private void Property_Diagnostics_PreRender(object sender, EventArgs e)
		{
			CreateScript();
		}
	}
}
