using System;

using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup
{
	/// <summary>
	/// Summary description for Page_Thanks.
	/// </summary>
	public class Page_Thanks : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal xltThank;
		public Global m_App;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			//
			// Put user code to initialize the page here
			//
			xltThank.Text = UI.Message(UI.cMSGID.STRID_GOODBYE);
			m_App = (Global) this.Context.ApplicationInstance;
			
			//
			// Clear the individual pages that comprise this workflow
			//
			Session.Abandon();
			// Abandon drops every session entry, including filters and transfer structs kept by
			// other pages, once this request completes.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
