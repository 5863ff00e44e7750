/*
 * Hosts a set of wizard item controls in one window behind a tab strip, with one tab per child of
 * ItemContainer. On the first request each child is cast to wizards.Wizard_Item and its job name
 * becomes a tab's text. The title comes from the WizardTitle query value (default "Wizard"), and
 * the ActiveTab query value picks the tab shown first. ViewTab shows one child and hides the rest,
 * so tab index and child index must line up, and OK and Cancel both just close the window.
 */
namespace Backup
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Microsoft.Web.UI.WebControls;

	public class Page_Instruction_Logs : System.Web.UI.Page
	{
		protected PlaceHolder				ItemContainer;
		protected Button					XbtOK;
		protected Button					XbtCancel;
		protected TabStrip					TabStrip;
		protected Button					XbtHelp;
		protected HtmlGenericControl		InstPageTitle;

		protected string					wizardTitle;
		private Global		App;

		/// <summary>
		/// Each tab gets its default, hover and selected styles from a WebColors built over the
		/// application instance.
		/// </summary>
		private void AddTab(string tabName)
		{
			Tab			tab1;
			WebColors	webcol;

			tab1 = new Tab();
			webcol = new WebColors(App);
			tab1.DefaultStyle.CssText = webcol.GetTabStripCssString();
			tab1.HoverStyle.CssText = webcol.GetTabStripHoverColors();
			tab1.SelectedStyle.CssText = webcol.GetTabStripSelectedColors();
			tab1.Text = tabName;
			TabStrip.Items.Add(tab1);
		}
		private void ViewTab(int newIndex)
		{
			for(int i=0; i < ItemContainer.Controls.Count; i++)
				ItemContainer.Controls[i].Visible = false;
			ItemContainer.Controls[newIndex].Visible = true;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			int				i;
			int				iActiveTab = 0;

			App = (Global)this.Context.ApplicationInstance;
			if(! App.IsConnected())
				WebUtil.CloseWindow(this.Page);
			else
			{
				if(! IsPostBack)
				{
					XbtCancel.Text = UI.Message(UI.MSGID_CANCEL);
					XbtOK.Text = UI.Message(UI.MSGID_OK);
					XbtHelp.Text = UI.Message(UI.MSGID_HELP);
					if(Request["WizardTitle"] == null)
						wizardTitle = "Wizard";
					else
						wizardTitle = Request["WizardTitle"];
					if(Request["ActiveTab"] != null)
						iActiveTab = Int32.Parse(Request["ActiveTab"]);

					
					InstPageTitle.InnerText = wizardTitle;
					// Tabs are added in child-control order, which keeps TabStrip.SelectedIndex
					// usable as a child index in ViewTab.
					for(i=0; i < ItemContainer.Controls.Count; i++)
					{
						wizards.Wizard_Item	wnd;
						wnd = (wizards.Wizard_Item)(ItemContainer.Controls[i]);
						AddTab(wnd.GetJobName());
					}
					ViewTab(iActiveTab);
					TabStrip.SelectedIndex = iActiveTab;
				}
			}
		}

		private void TabStrip_SelectedIndexChange(object sender, System.EventArgs e)
		{
			ViewTab(TabStrip.SelectedIndex);
		}

		private void XbtOK_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow(this.Page); 
		}

		private void XbtCancel_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow(this.Page); 
		}

		private void Page_Instruction_Logs_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}

		/// <summary>
		/// Tab 0 and tab 1 each have their own help topic, and any other tab opens the index topic.
		/// The help page opens in a separate popup window.
		/// </summary>
		private void XbtHelp_Click(object sender, System.EventArgs e)
		{
			string helpId = "index";
			if(TabStrip.SelectedIndex == 0)
				helpId = "01654";
			if(TabStrip.SelectedIndex == 1)
				helpId = "01655";
			string strCode = "'Page_Help.aspx?helpId=" + helpId + "','Help','width=600,height=650,scrollbars=true,alwaysRaised=yes,resizable=yes'";
			WebUtil.PopupWindow(this.Page,strCode, false);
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
			this.TabStrip.SelectedIndexChange += new System.EventHandler(this.TabStrip_SelectedIndexChange);
			this.XbtOK.Click += new System.EventHandler(this.XbtOK_Click);
			this.XbtCancel.Click += new System.EventHandler(this.XbtCancel_Click);
			this.XbtHelp.Click += new System.EventHandler(this.XbtHelp_Click);
			this.Error += new System.EventHandler(this.Page_Instruction_Logs_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}
}
