/*
 * Main frame page. It sends unsupported browsers to err.aspx and unconnected sessions to the login
 * page. On a first load it opens the DATABASE view, shows the logged-in user and zone, and builds
 * one tab per Tab_Page child of PageContainer. Tabs and children share one order, so a tab index
 * picks the child at that index. The active index is kept in session and restored on the next full
 * load. Every request also updates the alert icon, and the alert and logout buttons open popups.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;





namespace Backup
{
	public class _default : System.Web.UI.Page
	{
		/// <summary>
		/// Fixed object ids: DTB_ID_USER fetches the logged-in user's object, and DTB_ID_WELCOME is
		/// passed to the menu bar for the security tab.
		/// </summary>
		private const uint DTB_ID_USER = 0xFFFFFFFB;
		private const uint DTB_ID_WELCOME = 0xFFFFFFFD;

		protected Global App;
		protected System.Web.UI.WebControls.PlaceHolder PageContainer;
		
		
		
		protected System.Web.UI.WebControls.ImageButton			ximgAlert;
		protected System.Web.UI.HtmlControls.HtmlTableCell		xtdLoginformat;
		protected System.Web.UI.HtmlControls.HtmlInputButton	xlbLogout;
		protected Microsoft.Web.UI.WebControls.TabStrip TabStrip;

		private void AddTab(string tabName, string imageUrl)
		{
			WebColors colors = new WebColors(App);

			Microsoft.Web.UI.WebControls.Tab newTab = new Microsoft.Web.UI.WebControls.Tab();
			newTab.DefaultStyle.CssText = colors.GetTabStripCssString();
			newTab.HoverStyle.CssText = colors.GetTabStripHoverColors();
			newTab.SelectedStyle.CssText = colors.GetTabStripSelectedColors();
			// nobr keeps a multi-word name on one line, and the leading non-breaking space
			// separates it from the tab image.
			newTab.Text = "&nbsp;<nobr>" + tabName + "</nobr>";

			newTab.DefaultImageUrl = imageUrl;
			TabStrip.Items.Add(newTab);
		}

		private void ViewTab(int newIndex)
		{
			// Hides every child, then shows the one at newIndex. An index past the last child
			// makes the indexer throw ArgumentOutOfRangeException.
			for (int i = 0; i < PageContainer.Controls.Count; i++)
				PageContainer.Controls[i].Visible = false;
			PageContainer.Controls[newIndex].Visible = true;
			Session["ActiveViewTab"] = newIndex;

			if (newIndex == 7) // Security tab
			{
				Components.MenuBar menubar = (Components.MenuBar)Page.FindControl("MenuBar");
				if (menubar != null)
				{
					menubar.LoadObject(App.GetView("SECURITY"), DTB_ID_WELCOME);
				}
			}
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			Tabs.Tab_Page tab;
			uint viewId;

			App = (Global) Context.ApplicationInstance;

			// Redirect with true ends the response, so no later code here runs. Status 499 makes
			// err.aspx show the unsupported-browser text.
			if (!App.BrowserSupported)
				App.Response.Redirect("err.aspx?status=499", true);

			if (App.IsConnected() == false)
				App.Response.Redirect("Page_Login.aspx", true);

			Dtb.cDTB_OBJECT objectInfo = new Dtb.cDTB_OBJECT();

			if (!this.IsPostBack)
			{
				xlbLogout.Value = UI.Message((UI.cMSGID)458760);
												
				App.AllocateView("DATABASE", Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_USER, 0);

				viewId = App.GetView("DATABASE");

				uint status = Dtb.DtbGetObject(viewId, DTB_ID_USER, 0, objectInfo);

				// A true result from App.Check stops the load before the user name and tabs are
				// set.
				if (App.Check(status)) return;

				// Session["LoginZoneName"] must already be set; a missing value throws here.
				xtdLoginformat.InnerText = objectInfo.name + "@" + Session["LoginZoneName"].ToString();

				for (int i = 0; i < PageContainer.Controls.Count; i++)
				{
					// Every child must be a Tab_Page, or the cast throws.
					tab = (Tabs.Tab_Page) PageContainer.Controls[i];
					AddTab(tab.GetTabName(), tab.GetImageUrl());					
				}

				// Restores the tab chosen earlier in this session. The strip's selection is set
				// too, so it matches the visible child.
				if (Session["ActiveViewTab"] != null)
				{
					int index = (int) Session["ActiveViewTab"];
					TabStrip.SelectedIndex = index;
					ViewTab(index);
				}
				else
				{
					ViewTab(0); // initialize to first tab
				}
			}

			// Get alert animation indicator

			viewId = App.GetConn();
			uint errorCode = Dtb.DtbIsAlertPending(viewId);
			if (errorCode == 0)
				ximgAlert.ImageUrl = "Images\\alert_off.gif";
			else
				ximgAlert.ImageUrl = "Images\\alert_animation.gif";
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			TabStrip.SelectedIndexChange += new EventHandler(this.TabPage_ChangeTab);
			this.ximgAlert.Click += new System.Web.UI.ImageClickEventHandler(this.ximgAlert_Click);
			this.xlbLogout.ServerClick += new System.EventHandler(this.xlbLogout_ServerClick);
			this.Error += new System.EventHandler(this._default_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void TabPage_ChangeTab(object sender, EventArgs e)
		{
			ViewTab(TabStrip.SelectedIndex);
		}

		private void ximgAlert_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			string parameters = "'Page_Alert.aspx','Alerts','height=500, width=650 scrollbars=yes, resizable=yes'";
			WebUtil.PopupWindow(this.Page, parameters, false);
		}

		private void xlbLogout_ServerClick(object sender, System.EventArgs e)
		{
			string url = "'Page_YesNo.aspx?view=BACKUP&objectId=0&messageId=" + ((uint)UI.cMSGID.MSG_HTML_LOGOUT_OPERATORS).ToString() +
				"','Logout','alwaysRaised=yes,height=350,width=450,resizable=yes'";
			WebUtil.PopupWindow(this.Page, url, false);
		}

		/// <summary>
		/// Keeps a name that is already stored, so err.aspx reports the first page that recorded
		/// one.
		/// </summary>
		private void _default_Error(object sender, System.EventArgs e)
		{
			if (Session["ErrorPage"] == null)
				Session["ErrorPage"] = this.ToString();
		}
	}
}
