/*
 * Supplies the Database tab's caption and zone-class icon and aims its ComboView at root object 0
 * under the view name DATABASE. The zone-type view behind that name is allocated, and the height
 * set to 200, only on the first, non-postback load.
 */
using System;
using System.Web;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
using Backup.Tabs;

namespace Backup.Components
{
	public abstract class Tab_Database : UserControl, Backup.Tabs.Tab_Page
	{
		private Global App;

		protected ComboView ComboView;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_DATABASE_NAME);
		}

		public string GetImageUrl() {
			return ImageClass.GetImageUrl(Dtb.cDTB_CLASS.DTB_CLASS_ZONE, 0, true);
		}

		private void Page_Load(Object sender, EventArgs e) 
		{
			// INITIALIZE.
			App = (Global)Context.ApplicationInstance;

			// SET THE COMBO VIEW TO DISPLAY THE Database.
			ComboView.ViewRootObjectId = 0;
			ComboView.ViewName = "DATABASE";

			// CREATE THE DATABASE VIEW.
			if (IsPostBack == false) {
				// Tab_Security.Bind reads class names through App.GetView("DATABASE"), the name
				// allocated here.
				App.AllocateView(ComboView.ViewName, Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_ZONE, 0);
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
