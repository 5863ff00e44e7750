/*
 * Supplies the Backup tab's caption and backup-set icon and aims its ComboView at the BACKUP view.
 * Root id and name are set on every request, postbacks included; the backup-set view is allocated,
 * and the height fixed at 200, only on the first load.
 */
using System;
using System.Web;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
using Backup.Tabs;

namespace Backup.Tabs
{
	public abstract class Tab_Backup : UserControl, Tab_Page
	{
		private Global App;

		protected ComboView ComboView;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_BACKUP_NAME);
		}

		public string GetImageUrl() {
			return ImageClass.GetImageUrl(Dtb.cDTB_CLASS.DTB_CLASS_BACKUPSET, 0, true);
		}

		/// <summary>
		/// The root id unchecked((uint)(-2)) wraps to 4294967294; without unchecked the constant
		/// conversion would not compile.
		/// </summary>
		private void Page_Load(Object sender, EventArgs e) 
		{
			// INITIALIZE.
			App = (Global)Context.ApplicationInstance;

			// SET THE COMBO VIEW TO DISPLAY BACKUP SETS.
			ComboView.ViewRootObjectId = unchecked((uint)(-2));
			ComboView.ViewName = "BACKUP";

			// CREATE THE BACKUP VIEW.
			if (IsPostBack == false) {
				App.AllocateView(ComboView.ViewName, Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_BACKUPSET, 0);
				ComboView.SetHeight(200);
			}
		}


		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
