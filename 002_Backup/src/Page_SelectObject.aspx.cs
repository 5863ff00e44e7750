using System;

using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup
{
	/// <summary>
	/// Summary description for Page_SelectObject.
	/// </summary>
	public class Page_SelectObject : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button CancelButton;
		protected System.Web.UI.WebControls.Button OKButton;
		protected Backup.Components.TreeView TreeControl;
		protected uint objectId = 0;
		public string ViewName;
		public uint ViewRootObjectId = 0;
		private Global App;
		public bool ViewEnableCheckBox = false;
		protected System.Web.UI.WebControls.Image classImage;
		private string sessionControl;
		private string parentView;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltInstructions;

		/// <summary>
		/// The "view", "objectId" and "sessionControl" query values are required; if any is missing
		/// the load stops early and the tree and button text stay unset. UInt32.Parse throws on an
		/// id that is not a non-negative whole number.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{	
			// Put user code to initialize the page here
			App = (Global) this.Context.ApplicationInstance;
			// When the application is not connected the popup is closed and nothing else on the
			// page is set up.
			if (App.IsConnected() == false)
				WebUtil.CloseWindow(this.Page);
			else
			{
				// View name parameter
				if (Request["view"] != null)
					ViewName = Request["view"];
				else
					return;

				// Object id parameter
				if (Request["objectId"] != null)
					objectId = System.UInt32.Parse(Request["objectId"]);
				else
					return;

				// Session control parameter
				if (Request["sessionControl"] != null)
					sessionControl = (string) Request["sessionControl"];
				else
					return;

				// Parent control (Optional)
				if (Request["parentView"] != null)
					parentView = Request["parentView"];

				// Root id (Optional)
				if (Request["rootObjectId"] != null)
					ViewRootObjectId = System.UInt32.Parse(Request["rootObjectId"]);

				// Get view handle
				uint hContext = App.GetView(ViewName);
				// A zero handle stops set-up here, so the tree never gets a context.
				if (hContext == 0)
					return;

				this.TreeControl.m_hContext		= hContext;
				this.TreeControl.ViewName			= this.ViewName;
				this.TreeControl.SetHeight(200);
				this.TreeControl.ViewRootObjectId	= this.ViewRootObjectId;
				this.TreeControl.ViewEnableCheckBox = this.ViewEnableCheckBox;
				TreeControl.m_bStandAlone = true;

				OKButton.Text				 = UI.Message(UI.cMSGID.STRID_OK);
				CancelButton.Text			 = UI.Message(UI.cMSGID.STRID_CANCEL);
				XltInstructions.InnerText	 = UI.Message(UI.cMSGID.STRID_SEL_SET_ITEM);
			}
		}

		/// <summary>
		/// Refreshes the parent window
		/// </summary>
		private void RefreshParent()
		{
			// The script posts the opener's first form with "xbnRefresh" as the event target, so
			// the opener runs that postback, and then it closes this popup.
			System.Text.StringBuilder sb = new System.Text.StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sb.Append("<!--\n");
			sb.Append("var thisForm = opener.document.forms[0];\n");
			sb.Append("thisForm.__EVENTTARGET.value = \"xbnRefresh\" \n");
			sb.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
			sb.Append("thisForm.submit();\n");
			sb.Append("this.window.close();\n");
			sb.Append("//-->\n");
			sb.Append("</script>");
			Response.Write(sb.ToString());
		}
		
		/// <summary>
		/// When the user presses OK
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			uint objectId = System.UInt32.Parse(TreeControl.GetCurrentItemId());
			// The chosen id is stored as a string under the session key the opener named in
			// "sessionControl".
			Session[sessionControl] = objectId.ToString();
			RefreshParent();
		}
		
		/// <summary>
		/// Cancel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow(this.Page);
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
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			this.Error += new System.EventHandler(this.Page_SelectObject_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Page_SelectObject_Error(object sender, System.EventArgs e)
		{
			// Records the failing page's type name under "ErrorPage" in session.
			Session["ErrorPage"] = this.ToString();
		}
	}
}
