using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


// user defined
using	Backup;


namespace Backup
{
	/// <summary>
	/// Summary description for PageFormat.
	/// </summary>
	public class Page_Format : System.Web.UI.Page
	{

		#region variables
		// misc variables that need to be passed
		public uint		ViewRootObjectId = 0;
		/// <summary>
		/// Never assigned here.
		/// </summary>
		public string	ViewName;
		public bool		ViewEnableCheckBox = false;

		protected Global App;


		#endregion
		/// <summary>
		/// Only checks the connection and whether objectId is in the request. Either way the method
		/// then returns and sets nothing else.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
	
			// common to all member pages
			App = (Global)this.Context.ApplicationInstance;

	
	
			// common to all member pages
			// Close the window if App is not connected to the server
			if (!App.IsConnected())
			{
				// A disconnected application closes the window instead of rendering.
				WebUtil.CloseWindow(this.Page);
				return;
			}


			// identifiers for the object that we're formatting and the view.
			//
			if (Request["objectId"] == null )
				return;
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
			this.Error += new System.EventHandler(this.Page_Format_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Records this page's type name for the error page.
		/// </summary>
		private void Page_Format_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}


	}
}
