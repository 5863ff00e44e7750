/*
 * Supplies the Restore tab's caption and restore-set icon and aims its ComboView at the RESTORE
 * view. Root id and name are reapplied on each request, while the restore-set view is allocated
 * and the height set to 200 only on the first load.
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
	public abstract class Tab_Restore : UserControl, Tab_Page
	{
		private Global App;

		protected ComboView ComboView;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_RESTORE_NAME);
		}

		public string GetImageUrl() {
			return ImageClass.GetImageUrl(Dtb.cDTB_CLASS.DTB_CLASS_RESTORESET, 0, true);
		}

		/// <summary>
		/// unchecked((uint)(-2)) gives root id 4294967294; without unchecked the negative constant
		/// would not convert to uint at compile time.
		/// </summary>
		private void Page_Load(Object sender, EventArgs e) 
		{
			// INITIALIZE.
			App = (Global)Context.ApplicationInstance;

			// SET THE COMBO VIEW TO DISPLAY RESTORE SETS.
			ComboView.ViewRootObjectId = unchecked((uint)(-2));
			ComboView.ViewName = "RESTORE";

			// CREATE THE RESTORE VIEW.
			if (IsPostBack == false) {
				App.AllocateView(ComboView.ViewName, Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_RESTORESET, 0);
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
