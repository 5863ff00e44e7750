using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup;
using Backup.Components;
using static Backup.Dtb;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_Groups.
	/// </summary>
	public abstract class Property_Groups : System.Web.UI.UserControl, Property_Page
	{
		protected AddRemove AddRemoveGroups;
		
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
		
			// The AddRemove control does the reading; this page only supplies the property id and
			// its captions.
			AddRemoveGroups.GetProperty(app,  hContext, objectId,  Dtb.cDTB_PID.cPID_GROUPS, readonlyFlag);
			AddRemoveGroups.SetLeftCaption(UI.Message(UI.cMSGID.MID_NAME_GROUPS));
			AddRemoveGroups.SetRightCaption(UI.Message(UI.cMSGID.MID_NAME_MEMBERS));
		}

		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{

			// Must match the property id used in GetProperty.
			AddRemoveGroups.PutProperty(app, hContext, objectId, Dtb.cDTB_PID.cPID_GROUPS);
			
		}

		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			// do nothing
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MID_NAME_GROUP_MEMBERSHIP);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
		
			return Dtb.cDTB_PID.cPID_GROUPS;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{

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
