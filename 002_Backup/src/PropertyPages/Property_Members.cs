/*
 * Edits the members property by handing all the work to the embedded AddRemove control with the id
 * cPID_MEMBERS. GetProperty loads the lists and then sets the left caption to the
 * prohibited-members message and the right caption to the allowed-members message. PutProperty
 * saves through the same control, and Cancel does nothing.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup;
using Backup.Components;
using Backup.PropertyPages;

namespace Backup.PropertyPages
{
	abstract public class Property_Members : UserControl, Property_Page
	{
		protected AddRemove AddRemoveMembers;

		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag){
			// The readonly flag is passed on, so the AddRemove control decides for itself whether
			// the lists can be edited.
			AddRemoveMembers.GetProperty(app, hContext, objectId, Dtb.cDTB_PID.cPID_MEMBERS, readonlyFlag);
			AddRemoveMembers.SetLeftCaption(UI.Message(UI.cMSGID.EDDB_PSN_MEMBERS_PROHIBITED));
			AddRemoveMembers.SetRightCaption(UI.Message(UI.cMSGID.EDDB_PSN_MEMBERS_ALLOWED));
		}

		public void PutProperty(Global app, uint hContext, uint objectId, uint other){
			// The other argument is ignored, so saving always goes through the same AddRemove
			// call.
			AddRemoveMembers.PutProperty(app, hContext, objectId, Dtb.cDTB_PID.cPID_MEMBERS);
		}

		public void OnCancel(Global pApp, uint hContext, uint objectId) {}

		public string GetPropertyName() { return UI.Message(UI.cMSGID.EDDB_PSN_MEMBERS); }

		public Dtb.cDTB_PID GetPropertyId() { return Dtb.cDTB_PID.cPID_MEMBERS; }

		private void Page_Load(object sender, System.EventArgs e){}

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
	}
}
