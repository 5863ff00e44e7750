using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup;
using static Backup.Dtb;
using static Backup.Svc;
using UI = Backup.UI;
using Backup.Components;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_Drivers.
	/// </summary>
	public abstract class Property_Drivers : System.Web.UI.UserControl, Property_Page
	{
		private Global m_App;
		protected DriverTree xtvDriverList;

		protected UInt32 viewRootObjectId;
		protected UInt32 m_jobObjectId;
		protected bool viewEnableCheckBox = false;
		protected UInt32 m_hContext;

		public string viewName;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Nothing has been stored until GetProperty has run, so the tree is left unconfigured.
			if (ViewState["hContext"] == null 
				|| ViewState["jobObjectId"] == null
				|| ViewState["view"] == null)
				return;

			m_hContext = (UInt32)ViewState["hContext"];
			m_jobObjectId = (UInt32)ViewState["jobObjectId"];
			// The tree is rooted at the job object itself.
			viewRootObjectId = m_jobObjectId;
			viewName = (string) ViewState["view"];

			xtvDriverList.viewName = viewName;
			xtvDriverList.viewRootObjectId = viewRootObjectId;
			xtvDriverList.viewEnableCheckBox = viewEnableCheckBox;
			xtvDriverList.m_jobObjectId = m_jobObjectId;
			xtvDriverList.m_hContext = m_hContext;

			
			// Height and overflow are set only on the first load; later loads keep the tree style
			// they already have.
			if (!IsPostBack)  // set the style to default for the tree, other style can only be through view
			{
				string itemHeight = xtvDriverList.GetTreeStyle("height");
				xtvDriverList.SetTreeStyle("height", "200");
				xtvDriverList.SetTreeStyle("overflow", "auto");
			}
		}

		public void GetProperty(Global app, UInt32 hContext, UInt32 objectId, bool readonlyFlag)
		{

			m_hContext = hContext;
			m_App = app;
			m_jobObjectId = objectId;

			// The view name is read from the query string only here, then carried in ViewState for
			// postbacks.
			viewName = Request["view"];   // retrieve view name on the first get property
			viewRootObjectId = m_jobObjectId;

			ViewState["jobObjectId"] = m_jobObjectId;
			ViewState["hContext"] = m_hContext;
			ViewState["view"] = viewName;

		}

		public void PutProperty(Global app, UInt32 hContext, UInt32 objectId, UInt32 other)
		{
		
			m_hContext = hContext;
			m_App = app;
			m_jobObjectId = objectId;
		}

		public void OnCancel(Global pApp, UInt32 hContext, UInt32 objectId)
		{
		
			// do nothing
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MID_NAME_DRIVERS);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
			return cDTB_PID.cPID_DRIVERS;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
