/*
 * Supplies the Device tab's caption and fixed icon path and aims its ComboView at the DEVICE view,
 * allocating that device-type view and setting the height to 200 only on the first, non-postback
 * load.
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
	public abstract class Tab_Device : UserControl, Tab_Page
	{
		private Global App;

		protected ComboView ComboView;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_DEVICE_NAME);
		}

		public string GetImageUrl() {
			return "Images/tab_device.gif";
		}

		/// <summary>
		/// unchecked((uint)-4) wraps to 4294967292 as the root id; the root and name are set again
		/// on each postback.
		/// </summary>
		private void Page_Load(Object sender, EventArgs e) 
		{
			// INITIALIZE.
			App = (Global)Context.ApplicationInstance;

			// SET THE COMBO VIEW TO DISPLAY DEVICES.
			ComboView.ViewRootObjectId = unchecked((uint)-4);
			ComboView.ViewName = "DEVICE";

			// CREATE THE DEVICE VIEW.
			if (IsPostBack == false) {
				App.AllocateView(ComboView.ViewName, Dtb.cDTB_VIEWTYPE.cVT_DEVICE, 0);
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
