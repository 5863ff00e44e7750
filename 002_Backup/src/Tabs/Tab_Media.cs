/*
 * Supplies the Media tab's caption and fixed icon path and aims its ComboView at the MEDIA view;
 * the media-type view is allocated, and the height set to 200, only on the first load.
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
	public abstract class Tab_Media : UserControl, Tab_Page
	{
		private Global App;

		protected ComboView ComboView;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_MEDIA_NAME);
		}

		public string GetImageUrl() {
			return "Images/tab_media.gif";
		}

		/// <summary>
		/// The root id unchecked((uint)(-2)) wraps to 4294967294, the same root the Backup, Restore
		/// and Verify tabs use.
		/// </summary>
		private void Page_Load(Object sender, EventArgs e) 
		{
			// INITIALIZE.
			App = (Global)Context.ApplicationInstance;

			// SET THE COMBO VIEW TO DISPLAY MEDIA.
			ComboView.ViewRootObjectId = unchecked((uint)(-2));
			ComboView.ViewName = "MEDIA";

			// CREATE THE MEDIA VIEW.
			if (IsPostBack == false) {
				App.AllocateView(ComboView.ViewName, Dtb.cDTB_VIEWTYPE.cVT_MEDIA, 0);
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
