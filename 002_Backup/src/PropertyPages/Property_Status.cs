using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_Status.
	/// </summary>
	public abstract class Property_Status : System.Web.UI.UserControl, Property_Page
	{
		public uint m_hContext;
		public Global m_App;
		public uint m_objectId;
		public string m_viewName;
		protected int m_delayInterval;
		protected bool m_bLoaderIsBusy;
		protected bool m_bIsRunning;
		protected bool m_bStop;
		protected Dtb2.cDTB_WORKTYPE m_workType;
		/// <summary>
		/// The worker threads below read the Session and controls of the request that started them
		/// and write status back to the Session.
		/// </summary>
		protected Thread rebuildThread;
		protected Thread identifyThread;
		protected Thread cleanThread;
		protected System.Web.UI.WebControls.Literal xltLoaderStats;
		public Backup.Components.LoaderList xdgLoaderList;
		protected System.Web.UI.WebControls.CheckBox xcbxShowReserved;
		protected System.Web.UI.WebControls.Button Button1;
		public Backup.Components.Ldr_tool loaderToolbar;

		private void Page_Load(object sender, System.EventArgs e)
		{
    		// fix up the view state information for an embedded device /media status.
			
			if ( 
				this.ViewState["hContext"]  == null ||
				this.ViewState["objectId"] == null )
				return;

			// Loader state is rebuilt only for the DEVICE view; every other view leaves the
			// controls unbound.
			if (Request[UI.QUERY_STRING_VIEW] == null)
				return;
            // need to pick up the view 
            m_App = (Global)this.Context.ApplicationInstance;
			m_viewName = Request[UI.QUERY_STRING_VIEW];
			if ( m_viewName != "DEVICE" )
				return; 

			
			if ( this.ViewState["hContext"] == null )
				return;
			m_hContext = (uint)this.ViewState["hContext"];
			m_objectId = (uint)this.ViewState["objectId"];
            loaderToolbar.m_hContext = m_hContext;
			loaderToolbar.m_objectId = m_objectId;
			loaderToolbar.ViewName = m_viewName;


			xdgLoaderList.m_hContext = m_hContext;
			xdgLoaderList.m_objectId = m_objectId;

			if (this.ViewState["ReadOnly"] != null)
			{
				// The flag survives postbacks through ViewState, so the toolbar is locked again on
				// every load of a read-only page.
				this.ViewState["ReadOnly"] = true;
				loaderToolbar.PropertyLocked = true;
			}

			if ( !IsPostBack )
			{
				xcbxShowReserved.Text = UI.Message(UI.cMSGID.REPORT_DEVICE_RESERVED_COLUMN);
				Button1.Text = UI.Message(UI.cMSGID.BUTTON_UPDATE_LOADER_DISPLAY);
				xcbxShowReserved.Checked = true;
				// On first load, the mask 2047 shows every column including the reserved one;
				// RefreshLoader uses 2043 to leave it out.
				xdgLoaderList.SetEnumMask(2047, "Page_Properties");
			}

			// set the mode that we want to build the table.
			xdgLoaderList.m_bListDevices = true;
			
			// we need to keep track of this value as sent from the client.
			if (this.ViewState["delayInterval"] != null)
				m_delayInterval = (int)this.ViewState["delayInterval"];
			else
			{
				// Default refresh delay is 10 seconds; CreateScript turns it into 10000 ms for
				// setTimeout.
				m_delayInterval = 10;
				this.ViewState["delayInterval"] = m_delayInterval;
			}
		}
		private void Page_PreRender (object sender, System.EventArgs e)
		{
			// create the "auto refresh" script for when we have a running thread.
			if (this.ViewState["m_bIsRunning"] != null)
				CreateScript((bool)this.ViewState["m_bIsRunning"]);
		}
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			m_hContext = hContext;
			m_App = app;
			m_objectId = objectId;

			// set some internal session state that should be reset for each time.
			// this will allow the device to kill stuck processes
			
			ViewState["hContext"] = m_hContext;
			ViewState["objectId"] = m_objectId;
			// Clears busy and stop flags left over from an earlier visit, so a loader task that
			// was stuck cannot block new tasks.
			Session["m_bStop"] = false;
			Session["m_bLoaderIsBusy"] = false;
			xltLoaderStats.Text = UI.Message(UI.DUI_TEXT_NEW_MEDIA_STATS); // clear out the display

			if (readonlyFlag)
				ViewState["ReadOnly"] = true;

			string mask;
			string[] values = new string[20]; 

			// find out what is the default display mask being used.

			mask = UI.Message(UI.DUI_TEXT_DEVICE_STATUS_DISPLAY_FIELDS);
			values = mask.Split('\t');
		}
		/// <summary>
		/// The caller has already closed the old context; only the stored handles are updated and
		/// the page's session keys cleared.
		/// </summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{
			//m_hContext has been closed prior to this
			//called but need to update handle references
			m_hContext = hContext;
			m_App = app;
			m_objectId = objectId;

			CleanUpLocalSessionState();
		}
		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			CleanUpLocalSessionState();
		}
		public string GetPropertyName()
		{
			return(UI.Message(UI.DUI_TEXT_PROPERTY_STATUS));
		}
		public Dtb.cDTB_PID GetPropertyId()
		{
			return(Dtb.cDTB_PID.DTB_PID_STATUS);
		}
		// Button event handlers

		private void OnImport(Object sender, EventArgs e)
		{
			CleanUpLocalSessionState();
			Response.Redirect("Page_Device.aspx?" 
				+ UI.QUERY_STRING_VIEW + "="
				+ Request[UI.QUERY_STRING_VIEW]
				+ "&" + UI.QUERY_STRING_OBJECTID + "="
				+ m_objectId.ToString()
				+ "&" + UI.QUERY_STRING_ACTION + "="
				+ UI.Message(UI.DUI_TEXT_IMPORT_COMMAND), true);
		}
		private void OnFormat(Object sender, EventArgs e)
		{
			CleanUpLocalSessionState();
			Response.Redirect("Page_Device.aspx?" 
				+ UI.QUERY_STRING_VIEW + "="
				+ Request[UI.QUERY_STRING_VIEW]
				+ "&" + UI.QUERY_STRING_OBJECTID + "="
				+ m_objectId.ToString() +  "&" +
				UI.QUERY_STRING_ACTION + "="
				+ UI.Message(UI.DUI_TEXT_FORMAT_COMMAND), 
				true);
		}
		private void OnIdentify(Object sender, EventArgs e)
		{
			if (xdgLoaderList.xdgLoader.SelectedIndex < 0)
				return;
			//check to see if the thread should have died
			if( Session["m_bLoaderIsBusy"] != null)
			{
				m_bLoaderIsBusy = (bool)Session["m_bLoaderIsBusy"];
				if(m_bLoaderIsBusy)
				{
					return;
				}
			}

			m_bLoaderIsBusy = true;

			//set locals each time -- overwrite the session and viewstate
			m_bStop = false;
			Session["m_bLoaderIsBusy"] = m_bLoaderIsBusy;
			Session["m_bStop"] = m_bStop;
			ViewState["m_bIsRunning"] = true;

			//set up the status text to display...
			string iDrive = UI.Message(UI.DGUI_TASK_MEDIA_INVENTORY_MAP);
			iDrive = iDrive.Replace("%ld", "{0:D}");
	 		StringBuilder Statistics;		
			int index;

			index = xdgLoaderList.xdgLoader.SelectedIndex;
			// Slot numbers are shown one-based, so slot 0 is reported as 1.
			uint elementNumber = (uint)((DataRowView)xdgLoaderList.m_loaderDataView[index])["SLOT_NUMBER"];

			
            // The message uses C-style %ld, which was rewritten above into the {0:D} placeholder
            // that String.Format expects.
            Statistics = new StringBuilder(String.Format(iDrive, elementNumber+1));
			Session["statusText"] = Statistics.ToString();
			RefreshPage();
			identifyThread = new Thread(new ThreadStart(PerformIdentify));	
			identifyThread.Start();

		}
		private void PerformIdentify()
		{
			StringBuilder media = new StringBuilder();
			string msg;
			uint elementNumber = 0;
			uint physicallyPresent = 0;
			int  index;
			uint hDevice = 0;
			uint result = 0;

			index = xdgLoaderList.xdgLoader.SelectedIndex;
			elementNumber = (uint)((DataRowView)xdgLoaderList.m_loaderDataView[index])["SLOT_NUMBER"];


			//no need to worry about locking it using USAL because we'll use the remotable allocate/release devices
			//create a new devicehandle
			result = Dtb.DcsAllocateDevice(m_hContext, m_objectId, ref hDevice);
			//make sure that the loader is ready
			result = Dtb2.DcsHasMagazineChanged(hDevice);
			// A changed magazine makes the loader get readied instead of reading media info for
			// the chosen slot.
			if(result != Svc.S_OK)
			{
				Session["statusText"] = UI.Message(UI.DGUI_TASK_NEW_MAGAZINE_INSTALLED);
				result = Dtb2.DcsTestAndReadyLoader(hDevice);
			}
			else
				result = Dtb.DcsGetMediaInfo(hDevice, elementNumber, ref physicallyPresent, media);

			if( result != Svc.S_OK)
			{
				msg = Svc.SvcGetErrorMessagePtr(result);
				Session["statusText"] = msg;
			}
			else
				Session["statusText"] = UI.Message(UI.DGUI_TASK_LOADER_INVENTORY_DONE);

			// Releases the device only if allocation produced a handle; the busy flag is cleared
			// afterwards so the next task can start.
			if(hDevice != 0)
				Dtb.DcsReleaseDevice(hDevice);

			m_bLoaderIsBusy = false;
			Session["m_bLoaderIsBusy"] = false;
			RefreshPage();	


		}
		private void OnRebuild(Object sender, EventArgs e)
		{	
			if (xdgLoaderList.xdgLoader.SelectedIndex < 0)
				return;
			//check to see if the thread should have died
			if( Session["m_bLoaderIsBusy"] != null)
			{
				m_bLoaderIsBusy = (bool)Session["m_bLoaderIsBusy"];
				if(m_bLoaderIsBusy)
				{
					return;
				}
			}

			m_bLoaderIsBusy = true;
	
			//set locals each time -- overwrite the session and viewstate
			m_bStop = false;
			Session["m_bLoaderIsBusy"] = true;
			// Unlike OnIdentify, the session stop flag is set to true here and in OnClean.
			Session["m_bStop"] = true;	

			//set up the status text to display...
			string iDrive = UI.Message(UI.DGUI_TASK_MEDIA_INVENTORY_FILLER);
			iDrive = iDrive.Replace("%ld", "{0:D}");
	 		StringBuilder Statistics;		
			int index;
			index = xdgLoaderList.xdgLoader.SelectedIndex;
			uint elementNumber = (uint)((DataRowView)xdgLoaderList.m_loaderDataView[index])["SLOT_NUMBER"];
			
			// set status text before processing blocks
			Statistics = new StringBuilder(String.Format(iDrive, elementNumber+1));
			Session["statusText"] = Statistics.ToString();

			RefreshPage();
			rebuildThread = new Thread(new ThreadStart(PerformRebuild));	
			rebuildThread.Start();
		}
		private void PerformRebuild()
		{
			string msg;
			uint result = 0;
			uint elementNumber = 0;
			
			uint physicallyPresent = 0;
			uint foundElement = 0;
			int  index;
			uint hDevice = 0;


			index = xdgLoaderList.xdgLoader.SelectedIndex;
			elementNumber = (uint)((DataRowView)xdgLoaderList.m_loaderDataView[index])["SLOT_NUMBER"];
			//no need to worry about locking it using USAL because we'll use
			//the new remotable devices
			//create a new devicehandle
			result = Dtb.DcsAllocateDevice(m_hContext, m_objectId, ref hDevice);

			//Make sure that the Loader is ready...this will only return
			//false if magazine has changed
			result = Dtb2.DcsTestAndReadyLoader(hDevice);
			// The result of DcsTestAndReadyLoader is overwritten here, so only the identify result
			// decides the status text.
			result = Dtb2.DcsIdentifyMediaInLoaderStorage(hDevice, elementNumber, 0, ref physicallyPresent, ref foundElement);
			if( result != Svc.S_OK)
			{
				msg = Svc.SvcGetErrorMessagePtr(result);
				Session["statusText"] = msg;
			}
			else
				Session["statusText"] = UI.Message(UI.DGUI_TASK_LOADER_INVENTORY_DONE);

			if(hDevice != 0)
				Dtb.DcsReleaseDevice(hDevice);
			m_bLoaderIsBusy = false;
			Session["m_bLoaderIsBusy"] = false;
			RefreshPage();	


		}
		private void OnClean(Object sender, EventArgs e)
		{	
			if (xdgLoaderList.xdgLoader.SelectedIndex < 0)
				return;

			//check to see if the thread should have died
			if( Session["m_bLoaderIsBusy"] != null)
			{
				m_bLoaderIsBusy = (bool)Session["m_bLoaderIsBusy"];
				if(m_bLoaderIsBusy)
				{
					return;
				}
			}

			m_bLoaderIsBusy = true;
	
			//set locals each time -- overwrite the session and viewstate
			m_bStop = false;
			Session["m_bLoaderIsBusy"] = true;
			Session["m_bStop"] = true;

			//set up the status text to display...
			int index;
			string iDrive = UI.Message(UI.DGUI_TASK_CLEAN_LOADER);
			iDrive = iDrive.Replace("%ld", "{0:D}");
			index = xdgLoaderList.xdgLoader.SelectedIndex;
			
			uint elementNumber = (uint)((DataRowView)xdgLoaderList.m_loaderDataView[index])["SLOT_NUMBER"];
	 		StringBuilder Statistics;		

			// set status text before processing blocks
			Statistics = new StringBuilder(String.Format(iDrive, elementNumber+1));
			Session["statusText"] = Statistics.ToString();

			RefreshPage();
			cleanThread = new Thread(new ThreadStart(PerformClean));	
			cleanThread.Start();
			
		}
		private void PerformClean()
		{
			string msg;
			uint elementNumber = 0;
			int index;
			uint hDevice = 0;
			uint result = 0;

			index = xdgLoaderList.xdgLoader.SelectedIndex;
			elementNumber = (uint)((DataRowView)xdgLoaderList.m_loaderDataView[index])["SLOT_NUMBER"];
			result = Dtb.DcsAllocateDevice(m_hContext, m_objectId, ref hDevice);

			// The selected slot is read, but only the device handle is passed to the clean call.
			result = Dtb.DcsCleanDevice(hDevice);
			if( result != Svc.S_OK)
			{
				msg = Svc.SvcGetErrorMessagePtr(result);
				Session["statusText"] = msg;
			}
			else
				Session["statusText"] = UI.Message(UI.DGUI_TASK_LOADER_INVENTORY_DONE);

			if(hDevice != 0)
				Dtb.DcsReleaseDevice(hDevice);
			m_bLoaderIsBusy = false;
			Session["m_bLoaderIsBusy"] = false;
			RefreshPage();
		}
		private void OnChangeStatus(Object sender, EventArgs e)
		{
			int index;
			index = xdgLoaderList.xdgLoader.SelectedIndex;
			uint elementNumber = (uint)((DataRowView)xdgLoaderList.m_loaderDataView[index])["SLOT_NUMBER"];

			string data = "'Page_ChangeStatus.aspx?objectId=" + 
				m_objectId+ 
				"&hContext=" +
				m_hContext+
				"&elementNumber=" +
				elementNumber.ToString() + 
                "','ChangeStatus','alwaysRaised=yes,resizable=yes,height=350,width=450'";
			WebUtil.PopupWindow(this.Page,data,false);
		}

		private void OnStop(Object sender, EventArgs e)
		{
			m_bStop = true;
			Session["m_bStop"] = true;
		}
		private void RefreshPage()
		{
			xdgLoaderList.RefreshLists(null);
		}

		private void xbnRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshPage();
		}
		private void CreateScript(bool isRunning)
		{
			//this function creates 3 java functions dependent on the
			//need to update and the need to confirm the stoppage of a
			//running thread

			//first we create a GetNewStatus function that calls the CUSTOM EVENT option
			StringBuilder sb=new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sb.Append("<!--\n");
			sb.Append("var thisForm = document.Page_Properties\n");

			if (isRunning && m_delayInterval > 0)
			{
				// The page posts back to xbnRefresh after m_delayInterval seconds; an interval of
				// 0 turns auto refresh off.
				sb.Append("var timeout1=setTimeout(\"GetNewStatus()\"," + m_delayInterval*1000 + ")\n");
				sb.Append("var timeout2=setInterval(\"UpdateCountdown()\", 1000)\n");
			}

			sb.Append("function GetNewStatus() {\n");
			sb.Append("thisForm.__EVENTTARGET.value = \"Property_Status:xbnRefresh\" \n");
			sb.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
			sb.Append("thisForm.submit()}\n");

			//now, we do the same with the UpdateCountdown function
			sb.Append("function UpdateCountdown() {\n");
			sb.Append("\ttimeLeft = timeLeft-1; \n");
			sb.Append("\tSecondsToRefresh.innerText = timeLeft + \" seconds to refresh\"; }\n");

			sb.Append("//-->\n");
			sb.Append("</script>");

			// ASP.NET emits only the first block registered under a given key, so each script uses
			// its own key.
			Page.RegisterClientScriptBlock("Startup",sb.ToString());
   
			sb=new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sb.Append("<!--\n");
			//do the same for the ConfirmRun function -- doesn't hurt to put blocking if statements around like this
			sb.Append("function ConfirmRun(){\n");
			// ConfirmRun is always emitted but has an empty body while a task runs, so a second
			// task cannot be confirmed from the client; ConfirmStop works the other way.
			if(!isRunning)
			{
                sb.Append("if(confirm(\"" + UI.Message(UI.DGUI_MSG_CONFIRM_RUN_DEVICE_TASK) + "\")){\n");
				sb.Append("thisForm.__EVENTTARGET.value = \"RunButton\" \n");
				sb.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
				sb.Append("thisForm.submit()}\n");
			}
			sb.Append("}\n");
			sb.Append("//-->\n");
			sb.Append("</script>");

			Page.RegisterClientScriptBlock("ConfirmRun",sb.ToString());
			
			//now, repeat the same for the stop button
			sb=new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sb.Append("<!--\n");
			sb.Append("function ConfirmStop(){\n");
			if(isRunning)
			{
                sb.Append("if(confirm(\"" + UI.Message(UI.MSG_CONFIRM_STOP_RUNNING_TASK) + "\")){\n");
				sb.Append("thisForm.__EVENTTARGET.value = \"StopButton\" \n");
				sb.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
				sb.Append("thisForm.submit()}\n");
			}
			sb.Append("}\n");
			sb.Append("//-->\n");
			sb.Append("</script>");

			Page.RegisterClientScriptBlock("ConfirmStop",sb.ToString());
		}
		private void OnRefreshIntervalChange(object sender, EventArgs e)
		{
			//set the new interval
			//want to grab the selected index from the eventhandler and the
			//DropDownList since the onchange event forwards the object sender (who sent this event)

			DropDownList myDropDownList = (DropDownList)sender;
			int index = myDropDownList.SelectedIndex;
			//based on the string placement of delay, we can conclude that
			//the index indicated is appropriate for determining delay
			m_delayInterval = index*10;
			ViewState["delayInterval"] = m_delayInterval;
		}
		private void CleanUpLocalSessionState()
		{
			Session.Remove("statusText");
			Session.Remove("m_bStop");
			Session.Remove("m_bIsRunning");
			Session.Remove("m_bLoaderIsBusy");
			// This key must match the one LoaderList builds for its cached table from the object
			// id and the "Page_Properties" name.
			Session.Remove("LdrTable_" + m_objectId.ToString() + "Page_Properties");
		}
		private void DeviceSelectionChanged(object sender, EventArgs e)
		{
			RefreshPage();
		}
		private void RefreshLoader()
		{
			if (xcbxShowReserved.Checked)
			    xdgLoaderList.SetEnumMask(2047, "Page_Properties");
			else // leave out the reserved information
				xdgLoaderList.SetEnumMask(2043, "Page_Properties");
		}
        private void OnShowReserved(object sender, System.EventArgs e)
		{
			RefreshLoader();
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
			this.xcbxShowReserved.CheckedChanged += new System.EventHandler(this.OnShowReserved);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			RefreshLoader();
		}
	}
}
