/*
 * Runs a loader test on one object and reports its progress across page requests. Start calls
 * DtbLoader2.CallDcsAsyncTestLoader with UpdateOpStatus as the callback. The callback and the Stop
 * and Refresh handlers share state through the Session keys lt_bStop, lt_bIsRunning, lt_status and
 * lt_totalMoves. GetProperty must run on an earlier request so that the context and object id are
 * in ViewState for Start.
 */
using Backup;
using static Backup.Dtb;
using static Backup.DtbLoader;
using static Backup.DtbLoader2;
using static Backup.Svc;
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Threading;
using static Backup.Dtb2;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_LoaderTest.
	/// </summary>
	public abstract class Property_LoaderTest : System.Web.UI.UserControl, Property_Page
	{
		public UInt32	m_hContext;
		public UInt32	m_objectId;

		private Global m_App;

		public bool		m_isReadOnly;		// read only for whether user is allow to select new operation

		public bool		m_bIsRunning;		// flag for indicating testing is running
		public bool		m_bStop;			// flag to stop the test running

		protected Thread		loaderTestThread;

		#region Localization
		 protected Literal xltStatus;
		 protected Literal xltTotalMoves;
		#endregion
		protected System.Web.UI.WebControls.TextBox xtbTotalMoves;
		protected System.Web.UI.WebControls.Button xbnStart;
		protected System.Web.UI.WebControls.Button xbnStop;
		protected System.Web.UI.WebControls.Button xbnRefresh;
		protected System.Web.UI.WebControls.TextBox xtbStatus;

		private void Page_Load(object sender, System.EventArgs e)
		{
			m_App = (Global) Context.ApplicationInstance;
		}

		public void GetProperty(Global pApp, UInt32 hContext, UInt32 objectId, bool readonlyFlag)
		{
			m_App = pApp;
			m_hContext = hContext;
			m_objectId = objectId;
			m_isReadOnly = readonlyFlag;

			// store data
			ViewState["hContext"] = m_hContext;
			ViewState["objectId"] = m_objectId;

			// just in case of refresh access property
			m_bStop = false;
			// Clearing lt_bStop here keeps a stop requested earlier in the session from halting
			// the next test at its first auto-update.
			Session["lt_bStop"] = m_bStop;

			xltStatus.Text = UI.Message(UI.cMSGID.MID_STATUS);
			xltTotalMoves.Text = UI.Message(UI.cMSGID.MID_TOTAL_MOVES);
			xbnStart.Text = UI.Message(UI.cMSGID.MID_START);
			xbnStop.Text = UI.Message(UI.cMSGID.MID_STOP);

			if (readonlyFlag == true)
			{
				xtbStatus.Enabled = false;
				xtbTotalMoves.Enabled = false;
				xbnStart.Enabled = false;
				xbnStop.Enabled = false;
			}

			string MID_PageScript = UI.Message(UI.cMSGID.MID_PAGESCRIPT);
			string[] PageScript = new String[20];
			PageScript = MID_PageScript.Split('\t');
			xbnRefresh.Text = PageScript[0];		
		}

		public void PutProperty(Global pApp, UInt32 hContext, UInt32 objectId, UInt32 other)
		{
			// do nothing
		}

		public void OnCancel(Global pApp, UInt32 hContext, UInt32 objectId)
		{
			// do nothing
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MID_NAME_LOADER_TEST);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
			return cDTB_PID.cPID_LOADER_TEST;
		}

		/// <summary>
		/// The loader calls this with a status code and the operation header, and gets back the
		/// return value: 0 lets it continue, and the auto-update case returns 1 when a stop was
		/// requested. Any non-empty status text is stored in lt_status and shown in xtbStatus.
		/// </summary>
		private UInt32 UpdateOpStatus(UInt32 opStatus, DtbLoader.cDTB_DCSOPHDR pHdr)
		{
			string statusString;
			UInt32 errorCode;
			bool isError;
			UInt32 returnCode;

			returnCode = 0;
			errorCode = 0;
			isError = false;

			statusString = "";
			const UInt32 ERROR_SUCCESS = 0;

			switch (opStatus)
			{
				case (uint) DtbLoader.DCS_CALLBACKSTATUS.DLS_CS_ON_START :
					m_bStop = false;
					m_bIsRunning = true;

					Session["lt_bStop"] = m_bStop;
					Session["lt_bIsRunning"] = m_bIsRunning;

					statusString = UI.Message(UI.cMSGID.MID_START_MSG);
					break;
				case (uint) DtbLoader.DCS_CALLBACKSTATUS.DLS_CS_ON_AUTO_UPDATE :	 // auto update
                    // The flag is reset before Session is read, so a missing lt_bStop counts as no
                    // stop request.
                    m_bStop = false;       // reset the stop flag back to false for dcs loader
					if (Session["lt_bStop"] != null)
						m_bStop = (bool) Session["lt_bStop"];

					if (m_bStop == true)   // user click the stop button from user interface
					{
						returnCode = ERROR_SUCCESS +1;     // signal the dcs loader engine to stop
						statusString = UI.Message(UI.cMSGID.MID_STOP_MSG);
					}
					break;
				case (uint) DtbLoader.DCS_CALLBACKSTATUS.DLS_CS_ON_STOP :  // on stop
					m_bStop = true;
					m_bIsRunning = false;

					Session["lt_bStop"] = m_bStop;
					Session["lt_bIsRunning"] = m_bIsRunning;

					statusString = UI.Message(UI.cMSGID.MID_STOPPED_MSG);
					break;
				case (uint) DtbLoader.DCS_CALLBACKSTATUS.DLS_CS_ON_COMPLETE:
					//Find the first element with a status that is not Success

					for (int i=0; i<pHdr.elementCount; i++)
					{
						// Element values of 16 or more are skipped, and smaller ones index
						// elementOpStatus. For example, elements {3, 20, 5} with
						// elementOpStatus[3] = 0 and elementOpStatus[5] = 7 pass 3, skip 20 and
						// stop at 5 with errorCode 5.
						if (pHdr.elements[i] >= 16)
							continue;

						errorCode = pHdr.elements[i];
						if (pHdr.elementOpStatus[errorCode] != ERROR_SUCCESS)
						{
							isError = true;
							break;
						}
					}

					//Did we find an error?
					StringBuilder buffer = new StringBuilder(512);

					// The loader fills the buffer with that element's status text only on an
					// error, and its status becomes the return value. With no error the buffer
					// stays empty, so the status box is left unchanged, but the move count is
					// still stored and shown.
					if(isError)
						returnCode = DtbLoader2.CallDtbLdrGetElementOpStatus(m_hContext, m_objectId, pHdr, errorCode, null, null, buffer);

					statusString = buffer.ToString();
					string moves = pHdr.moves.ToString();
					Session["lt_totalMoves"] = xtbTotalMoves.Text = moves;
					break;
			}
			// put the status message onto the text box, if persistant
			if (statusString.Length > 0)
			{
				Session["lt_status"] = statusString;
				xtbStatus.Text = Session["lt_status"].ToString();
			}

			return returnCode;
		}
  
		/// <summary>
		/// Allocates every header array at its fixed maximum size and puts a new object in each
		/// moveInf, pParams and workSpace slot, so no slot is null when the loader gets the header.
		/// </summary>
		private void InitializeDcsOpHeader(ref DtbLoader.cDTB_DCSOPHDR pHdr)
		{
			const int MAX_ELEMENTS = (int) DtbLoader.cMAX_TOTAL_ELEMENTS;
			pHdr.elements = new UInt32[MAX_ELEMENTS];
			pHdr.destElements = new UInt32[MAX_ELEMENTS];
            pHdr.elementOpStatus = new UInt32[MAX_ELEMENTS];
            pHdr.elementErrorCode = new UInt32[MAX_ELEMENTS];
            pHdr.elementOtherInfo = new UInt32[MAX_ELEMENTS];
            pHdr.elementActionCode = new UInt32[MAX_ELEMENTS];
            pHdr.moveInf = new DtbLoader.cDTB_MOVEINF[MAX_ELEMENTS];
			for (int i=0; i < MAX_ELEMENTS; ++i)
				pHdr.moveInf[i] = new DtbLoader.cDTB_MOVEINF();
	
			pHdr.pParams = new DtbLoader.csVariant[(int) DtbLoader.DCS_OPERAION_ARGUMENTS.MAX_PARAMS];
			pHdr.workSpace = new DtbLoader.csVariant[(int) DtbLoader.DCS_OPERAION_ARGUMENTS.MAX_PARAMS];
		
			for (int i=0; i<(int) DtbLoader.DCS_OPERAION_ARGUMENTS.MAX_PARAMS; ++i)
			{
				pHdr.pParams[i] = new DtbLoader.csVariant();
				pHdr.workSpace[i] = new DtbLoader.csVariant();
			}
		}

		/// <summary>
		/// Reads the context and object id back from ViewState, where GetProperty stored them; if
		/// an entry is missing, unboxing it throws. A nonzero start status stores its error message
		/// and marks the test as not running. Otherwise lt_status gets the all-succeeded message.
		/// </summary>
		private void PerformLoaderTest()
		{
			UInt32 statusCode =0;

			// create structure before calling it 
			DtbLoader.cDTB_DCSTST resultLoaderTest;  
			resultLoaderTest = new DtbLoader.cDTB_DCSTST();
			resultLoaderTest.header = new DtbLoader.cDTB_DCSOPHDR();

			// create the delegate function
			DtbLoader.UpdateOpStatusDelegate updateDelegateFun = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);

			InitializeDcsOpHeader(ref resultLoaderTest.header);

			m_hContext = (UInt32) ViewState["hContext"];
			m_objectId = (UInt32) ViewState["objectId"];

			// this is an asynchronous call
			m_bStop = false;
			Session["lt_bStop"] = m_bStop;
			statusCode = DtbLoader2.CallDcsAsyncTestLoader(m_hContext, m_objectId, resultLoaderTest, updateDelegateFun);

			if (statusCode != 0)
			{
				Session["lt_status"] = Svc.SvcGetErrorMessagePtr(statusCode);
				m_bIsRunning = false;
				Session["lt_bIsRunning"] = m_bIsRunning;
			}
			else
			{
				m_bStop = false;
				Session["lt_bStop"] = m_bStop;

				Session["lt_status"] = UI.Message(UI.cMSGID.MID_ALL_OPS_SUCCEED);
			}
		}

		private void OnStart(System.Object sender, System.EventArgs e)
		{
			// Start and the parent's Apply, Cancel and OK buttons stay disabled until OnRefresh
			// finds lt_bIsRunning false.
			xbnStart.Enabled = false;
			ChangeParentButtonStatus(false);
	
			PerformLoaderTest();
		}

		private void OnStop(object sender, EventArgs e)
		{
			// Only the Session flag reaches the running test: the next auto-update callback reads
			// lt_bStop and returns 1 to ask the loader to stop.
			Session["lt_status"] =  UI.Message(UI.cMSGID.MID_STOP_ONGOING);
	
			// set the stop flag to true
			m_bStop = true;
			Session["lt_bStop"] = true;
		}

		private void OnRefresh(object sender, EventArgs e)
		{
			#region refresh status and moves and title bar

			if (Session["lt_status"] != null) 
				xtbStatus.Text = (string) Session["lt_status"];
			else 
				xtbStatus.Text = "";

			if (Session["lt_totalMoves"] != null) 
				xtbTotalMoves.Text = (string) Session["lt_totalMoves"];
			else 
				xtbTotalMoves.Text = "";

			// Without lt_bIsRunning the buttons are left alone. Otherwise Start and Stop take
			// opposite states, and the parent buttons are re-enabled only once the test is no
			// longer running.
			if (Session["lt_bIsRunning"] != null)
			{
				m_bIsRunning = (bool) Session["lt_bIsRunning"];

				xbnStart.Enabled = !m_bIsRunning;
				xbnStop.Enabled = m_bIsRunning;
				
				if (m_bIsRunning == false)
					ChangeParentButtonStatus(true);
			}

			#endregion
		}

		/// <summary>
		/// Walks the controls two levels up and toggles each one whose runtime type name is exactly
		/// Button and whose text matches the localized Apply, Cancel or OK caption. A subclass of
		/// Button, or a button with any other caption, is left unchanged.
		/// </summary>
		private void ChangeParentButtonStatus(bool makeEnable)
		{
			#region Button status
			// code traverse to get all the buttons in parent level
			for (int i=0; i<this.Parent.Parent.Controls.Count;++i)
			{
				if ("Button" == this.Parent.Parent.Controls[i].GetType().Name)
				{
					Button btn = (Button) this.Parent.Parent.Controls[i];
					if (btn.Text == UI.Message(UI.cMSGID.MID_APPLY) || btn.Text == UI.Message(UI.cMSGID.MID_CANCEL) || btn.Text == UI.Message(UI.cMSGID.MID_OK))
						btn.Enabled = makeEnable;
				}
			}

			#endregion

		}


		#region overhead
		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.xbnStart.Click += new System.EventHandler(this.OnStart);
			this.xbnStop.Click += new System.EventHandler(this.OnStop);
			this.xbnRefresh.Click += new EventHandler(this.OnRefresh);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#endregion
	}
}
