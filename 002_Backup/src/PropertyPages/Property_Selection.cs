using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;

namespace Backup.PropertyPages
{
	/// <summary>
	/// Property page for a backup, restore or verify job that lets the user pick files in a tree
	/// and list view; GetProperty opens a select context, PutProperty saves it and OnCancel
	/// discards it.
	/// </summary>
	public abstract class Property_Selection : System.Web.UI.UserControl, Property_Page
	{
		protected Backup.Components.ComboView selectionList;
		private Global m_App;

		// Variables

		public uint m_hContext = 0;
		protected uint m_jobObjectId = 0;
		protected bool jobIsOpen = false;
		/// <summary>
		/// Handle of the job opened by DtbOpenJob; once the job is open, m_hContext is set to this
		/// same handle so both views track the live selection.
		/// </summary>
		protected uint m_hSelectContext = 0;
		public string viewName = "";
		public uint viewRootObjectId = 0;
		public bool viewEnableCheckBox = true;
		/// <summary>
		/// Set only when AllocateView succeeds on the first load, so Page_Unload releases only a
		/// view this request allocated.
		/// </summary>
		private bool viewIsAllocated = false;

		private void Page_Load(object sender, System.EventArgs e)
		{
			uint result = 0;

			// If not a postback, then our view name would not have been set recently.
			// So use the view name that was saved in the viewstate.

			if (
				this.ViewState["viewName"]  == null ||
				this.ViewState["hContext"]  == null ||
				this.ViewState["objectId"] == null )
				return;

			// ViewState holds the SELECT_ form of the name, because GetProperty maps BACKUP,
			// RESTORE and VERIFY before storing it.
			viewName = (string)this.ViewState["viewName"];
            viewRootObjectId = UI.TAPEADMIN_OBJECT;
			m_jobObjectId = (uint)this.ViewState["objectId"];
			m_hContext = (uint)this.ViewState["hContext"];
			// After GetProperty the stored hContext is already the select context, so both handles
			// are restored to the same value.
			m_hSelectContext = m_hContext;

			// do I need to reopen the job now that we are on a postback?
			if (this.ViewState["jobIsOpen"] == null)
				return;
            // When the key is missing, the view controls below are never rebound, so the job must
            // have been opened by GetProperty first.
            jobIsOpen = (bool)this.ViewState["jobIsOpen"];
			

			// data binding are never saved in the ViewState, so we should force.
			// one at this point.
			selectionList.ViewName = viewName;
			selectionList.ViewRootObjectId = viewRootObjectId;
			selectionList.ViewEnableCheckBox = viewEnableCheckBox;

            // The tree and list views do not keep these values across postbacks, so they are
            // pushed in again on every load.
            selectionList.TreeView.m_jobObjectId = m_jobObjectId;
            selectionList.TreeView.m_hContext = m_hContext;
            selectionList.TreeView.jobIsOpen = jobIsOpen;
            selectionList.TreeView.ViewName = viewName;
			
            selectionList.ListView.m_jobObjectId = m_jobObjectId;
            selectionList.ListView.m_hContext = m_hContext;
            selectionList.ListView.jobIsOpen = jobIsOpen;
            selectionList.ListView.ViewName = viewName;

			// Browsers other than IE get a fixed 200 pixel height with scrolling, matching the
			// SetHeight(200) given on first load.
			if ( Request.Browser.Browser != "IE" )
			{
				selectionList.TreeView.TreeControl.Style["height"] = "200";
				selectionList.TreeView.TreeControl.Style["overflow"] = "auto";

				selectionList.ListView.ListControl.Style["height"] = "200";
                selectionList.ListView.ListControl.Style["overflow"] = "auto";
			}

            if (!IsPostBack)
            {
				// On first time, we need to open the (possibly pre-existing)
				// select context, which will be used to track the user's selected
				// nodes.

                result = m_App.AllocateView(viewName, Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_GENERIC_FILESYS, UI.TAPEADMIN_OBJECT); 

                // Any result other than S_OK leaves viewIsAllocated false, and then Page_Unload
                // does not call ReleaseView.
                if (result == Svc.S_OK)
				    viewIsAllocated = true;

                selectionList.SetHeight(200);
            }
		}

		private void Page_Unload(object sender, System.EventArgs e)
		{
			if (viewIsAllocated)
				m_App.ReleaseView(viewName);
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
			this.Load += new System.EventHandler (Page_Load);
		}

        #endregion
		
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
            // fix up the object ids used.

			m_hContext = hContext;
			m_App = app;
			m_jobObjectId = objectId;
			viewRootObjectId = UI.TAPEADMIN_OBJECT;

			// I deal with the issues of old and new object names in a post back query string.
			// the code behind will save out the old strings to use in view state so that
			// while this page is the adjust to the new form a future postback
			// the proper redirection will occur.

			viewName = Request[UI.QUERY_STRING_VIEW];
            // This first write is always replaced by the mapped name below; any other value is
            // stored unchanged.
            ViewState["viewName"] = viewName;
            switch (viewName)
            {
                case "BACKUP":
				viewName = "SELECT_BACKUP";
					break;
                case "RESTORE":
				viewName = "SELECT_RESTORE";
					break;
                case "VERIFY":
				viewName = "SELECT_VERIFY";
					break;
			}

			ViewState["viewName"] = viewName;


			// open a the select context. This will be tracking the user's selection state.
			// It will be eventually saved to save the selection for later.

			uint result = 0;

			// On failure the method returns before jobIsOpen, hContext and objectId reach
			// ViewState, so Page_Load returns early on later postbacks.
			result = Dtb.DtbOpenJob(m_hContext, m_jobObjectId, ref m_hSelectContext);
			if (result != Svc.S_OK)
				return; 


			// I'm going to use the select context as a tracking context.
			// to always display new selections.

			m_hContext = m_hSelectContext;		
			
			// need the following so that I do not reopen the
			// job during postback
			jobIsOpen = true;
			ViewState["jobIsOpen"] = jobIsOpen;


			// store this off for future post backs where data
			// binding are not stored in the view state and
			// these values are not provided.

			Session["SelectContext"] = m_hContext;
			
			ViewState["hContext"] = m_hContext;
			ViewState["objectId"] = m_jobObjectId;

		}
		/// <summary>
		/// Saves the selection to the job; when other is nonzero the job stays open, because a
		/// separate page owns closing it.
		/// </summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{
            uint result = 0;	
            
            // if the job is open, save it.
			if ( jobIsOpen )
			{	
                result = Dtb.DtbSaveJob(m_hSelectContext);
                if (app.Check(result, "Property_Selection:252"))
                    return;

                // only supported if we have a seperate page (e.g., job property page) 
                // forgetting a select context.

                if (other == 0)
                {
                    result = Dtb.DtbCloseJob(m_hContext);
                    // If the close fails the method returns before ViewState and the view handles
                    // are updated, so the page still treats the job as open.
                    if ( app.Check (result, "Property-Selection:262"))
                        return;
                            
					// job is now closed, so it is not in an open state.
                    jobIsOpen = false;
				}

				// reset back in the view state.
                ViewState["jobIsOpen"] = jobIsOpen;
            }

            // need to update the context pointers, as we are replaced the old
            // selectContext with the newly-saved hContext
            selectionList.TreeView.m_hContext = hContext;
            // The caller's handle replaces the select context in both views and in both fields,
            // whether or not a job was open.
            selectionList.ListView.m_hContext = hContext;

            m_hContext = hContext;
            m_hSelectContext = hContext;
        }
		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			uint result = 0;

			// if the job is open, close it without saving out the job.

			if ( jobIsOpen )
			{
				// Closes without DtbSaveJob, so selections made since the last save are dropped.
				result = Dtb.DtbCloseJob(m_hContext);

				// reset the select context in ListView from the now
				// closed select context
				selectionList.ListView.m_hContext = hContext; 
				// The list view is given the caller's handle before the result is checked, so it
				// changes even when the close fails.
				if (pApp.Check (result, "Property_Selection: 300"))
					return;

				// job is now closed, so it is not in an open state.
				jobIsOpen = false;
                ViewState["jobIsOpen"] = jobIsOpen;			
			}
		}
		public string GetPropertyName()
		{
			return(UI.Message(UI.DUI_TEXT_SELECTION));
		}
		public Dtb.cDTB_PID GetPropertyId()
		{
			return(Dtb.cDTB_PID.cPID_SELECTION);
		}
	}
}
