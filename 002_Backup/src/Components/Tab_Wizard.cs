using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
using Backup.Tabs;

namespace Backup.Components
{
	/// <summary>
	/// Wizard shortcuts: four optional items chosen by bits 1 to 4 of the login zone's mask, then
	/// six items always shown.
	/// </summary>
	public abstract class Tab_Wizard : UserControl, Backup.Tabs.Tab_Page
	{
		protected PlaceHolder WizPlaceHolder2;
		protected HtmlTableCell TD1;
		protected PlaceHolder WizPlaceHolder1;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_WIZARD_NAME);
		}

		public string GetImageUrl() {
			return "Images/tab_wizard.gif";
		}

		private void Page_Load(Object sender, EventArgs e) 
		{
			// GET THE WIZARD MASK.
			uint wizardMask = 0;
			// Throws if the session has no login zone name, so this tab needs a logged-in session.
			string loginZoneName = Session["LoginZoneName"].ToString();

			// REDUCE THE HEIGHT IF THE PLATFORM IS SMALL.
			if (IsPostBack == false) {
				int height = 200;
				double heightMultiplier = 1.0;
				if (Session["heightMultiplier"] != null) 
					heightMultiplier = double.Parse(Session["heightMultiplier"].ToString());
				height = (int)(height * heightMultiplier);
				TD1.Height = height.ToString();
			}

			// The mask is read again on every load, since dynamically loaded items must be
			// recreated on each request.
			Dtb.DtbGetWizardMask(loginZoneName.ToString(), ref wizardMask);

			// ADD THE BACKUP LOCAL ICON IF ENABLED.
			if ((wizardMask & Dtb.cBIT(1)) != 0) {
				Control c = Page.LoadControl("Components/WizardItem.ascx");
				WizardItem wizItem = (WizardItem)c;
				wizItem.SetWizardItem(1, UI.Message(UI.cMSGID.MENUITEM_DEVICE_ADD_LOCAL), 
					"../Images/wizard_bkplcl.gif", 
					UI.Message(UI.cMSGID.TWZ_BACKUP_LOCAL_CS));
				WizPlaceHolder1.Controls.Add(c);
			}

			// CREATE THE WORKSTATIONS ICON IF ENABLED.
			if ((wizardMask & Dtb.cBIT(2)) != 0) {
				Control c = Page.LoadControl("Components/WizardItem.ascx");
				WizardItem wizItem = (WizardItem)c;
				wizItem.SetWizardItem(2, UI.Message(UI.cMSGID.MENUITEM_FILESYSTEM_ADD), 
					"../Images/wizard_workstations.gif", 
					UI.Message(UI.cMSGID.TWZ_BACKUP_FILESYSTEM_CS));
				WizPlaceHolder1.Controls.Add(c);
			}

			// CREATE THE BACKUP AGENT ICON IF ENABLED.
			if ((wizardMask & Dtb.cBIT(3)) != 0) {
				Control c = Page.LoadControl("Components/WizardItem.ascx");
				WizardItem wizItem = (WizardItem)c;
				wizItem.SetWizardItem(3, UI.Message(UI.cMSGID.MENUITEM_AGENT_ADD), 
					"../Images/wizard_server.gif", 
					UI.Message(UI.cMSGID.TWZ_BACKUP_AGENT_CS));
				WizPlaceHolder1.Controls.Add(c);
			}

			// CREATE THE NETWORK SERVER ICON IF ENABLED.
			if ((wizardMask & Dtb.cBIT(4)) != 0) {
				Control c = Page.LoadControl("Components/WizardItem.ascx");
				WizardItem wizItem = (WizardItem)c;
				wizItem.SetWizardItem(4, UI.Message(UI.cMSGID.MENUITEM_NDMP_SERVER_ADD), 
					"../Images/wizard_network.gif", 
					UI.Message(UI.cMSGID.TWZ_BACKUP_NDMP_CS));
				WizPlaceHolder1.Controls.Add(c);
			}

			// CREATE THE BACKUP OPTION ICON.  THIS IS ALWAYS AVAILABLE.
			Control c2 = Page.LoadControl("Components/WizardItem.ascx");
			WizardItem wizItem2 = (WizardItem)c2;
			wizItem2.SetWizardItem(5, UI.Message(UI.cMSGID.TWZ_BACKUP_BACKUP), 
				"../Images/wizard_bkpsel.gif", 
				UI.Message(UI.cMSGID.TWZ_BACKUP_BACKUP_CS));
			WizPlaceHolder1.Controls.Add(c2);

			// CREATE THE RESTORE OPTION ICON.  THIS IS ALWAYS AVAILABLE.
			Control c3 = Page.LoadControl("Components/WizardItem.ascx");
			WizardItem wizItem3 = (WizardItem)c3;
			wizItem3.SetWizardItem(6, UI.Message(UI.cMSGID.TWZ_BACKUP_RESTORE), 
				"../Images/wizard_rstsel.gif", 
				UI.Message(UI.cMSGID.TWZ_BACKUP_RESTORE_CS));
			// The first placeholder holds at most five items and the rest spill into the second;
			// with all four optional items present, the restore item goes second.
			if (WizPlaceHolder1.Controls.Count < 5)
				WizPlaceHolder1.Controls.Add(c3);
			else
				WizPlaceHolder2.Controls.Add(c3);

			// CREATE THE VERIFY OPTION ICON.  THIS IS ALWAYS AVAILABLE.
			Control c4 = Page.LoadControl("Components/WizardItem.ascx");
			WizardItem wizItem4 = (WizardItem)c4;
			wizItem4.SetWizardItem(7, UI.Message(UI.cMSGID.TWZ_BACKUP_VERIFY), 
				"../Images/wizard_verify.gif", 
				UI.Message(UI.cMSGID.TWZ_BACKUP_VERIFY_CS));
			if (WizPlaceHolder1.Controls.Count < 5)
				WizPlaceHolder1.Controls.Add(c4);
			else
				WizPlaceHolder2.Controls.Add(c4);

			// CREATE THE MEDIA OPTION ICON.  THIS IS ALWAYS AVAILABLE.
			Control c5 = Page.LoadControl("Components/WizardItem.ascx");
			WizardItem wizItem5 = (WizardItem)c5;
			wizItem5.SetWizardItem(8, UI.Message(UI.cMSGID.TWZ_BACKUP_CATALOG), 
				"../Images/wizard_medcnt.gif", 
				UI.Message(UI.cMSGID.TWZ_BACKUP_CATALOG_CS));
			if (WizPlaceHolder1.Controls.Count < 5)
				WizPlaceHolder1.Controls.Add(c5);
			else
				WizPlaceHolder2.Controls.Add(c5);

			// CREATE THE LOG MANAGEMENT ICON. 
			Control c6 = Page.LoadControl("Components/WizardItem.ascx");
			WizardItem wizItem6 = (WizardItem)c6;
			wizItem6.SetWizardItem(9, UI.Message(UI.cMSGID.MENUITEM_LOG_MGMT) + " - " + UI.Message(UI.cMSGID.MENUITEM_ZONE_CONFIGURE),
				"../Images/wizard_logs.gif", 
				UI.Message(UI.cMSGID.TWZ_LOGS_CONFIGURE));
			if (WizPlaceHolder1.Controls.Count < 5)
				WizPlaceHolder1.Controls.Add(c6);
			else
				WizPlaceHolder2.Controls.Add(c6);

			// CREATE THE REPORTS ICON. 
			Control c7 = Page.LoadControl("Components/WizardItem.ascx");
			WizardItem wizItem7 = (WizardItem)c7;
			wizItem7.SetWizardItem(10, UI.Message(UI.cMSGID.MENUITEM_AGENT_VIEW_STANDARD), 
				"../Images/wizard_reports.gif", 
				UI.Message(UI.cMSGID.TWZ_REPORTS));
			if (WizPlaceHolder1.Controls.Count < 5)
				WizPlaceHolder1.Controls.Add(c7);
			else
				WizPlaceHolder2.Controls.Add(c7);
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
