namespace Backup
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Security.Principal;

	/// <summary>
	/// Logon page for TapeWare Web.
	/// </summary>
	public class Page_Login : System.Web.UI.Page
	{
		/// <summary>
		/// Called on page load.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			App = (Global)this.Context.ApplicationInstance;

			// If the user is connected redirect to default.aspx so that the
			// session doesn't get hammered
			if(App.IsConnected ())
			{
				// Passing true ends the request here, so a user who is already connected never
				// reaches the size detection below.
				App.Response.Redirect("default.aspx", true);
			}
			SetFocusOnUsername();

			if (this.IsPostBack)
			{
				int intInnerHeight;
				int intInnerWidth;
				// TryParse leaves the value at 0 when the hidden field is empty or not a number,
				// so that case keeps a multiplier of 1.
				int.TryParse(innerHeight.Value, out intInnerHeight);
				int.TryParse(innerWidth.Value, out intInnerWidth);
				double dblheightMultiplier = 1;
				double dblwidthMultiplier = 1;

				// Thresholds are tested from largest to smallest. For example, an inner height of
				// 1050 gets 2.5 and a height of 700 keeps 1.
				if (intInnerHeight >= 1180)
					dblheightMultiplier = 3;
				else if (intInnerHeight >=1000)
					dblheightMultiplier = 2.5;
				else if (intInnerHeight >= 740)
					dblheightMultiplier = 2;

				// For example, a width of 1200 gets 1.5. Widths under 1000 keep 1.
				if (intInnerWidth >= 1560)
					dblwidthMultiplier = 2;
				else if (intInnerWidth >= 1000)
					dblwidthMultiplier = 1.5;

				// A multiplier is stored only when the browser posted a size. An empty field
				// leaves any earlier session value in place.
				if(innerHeight.Value != "")
					Session["heightMultiplier"] = dblheightMultiplier;
				if(innerWidth.Value != "")
					Session["widthMultiplier"] = dblwidthMultiplier;
			}
		}

		/// <summary>
		/// Set winControl.error = ToString() so don't end up in Global.asax.
		/// </summary>
		private void Page_Login_Error(object sender, EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}

		/// <summary>
		/// Inject client-side script to set the cursor within the proper 
		/// TextBox on page load.  It sets focus based on what control within
		/// the form has NOT been populated.  If nothing has been entered 
		/// it sets focus on the Username control.
		/// </summary>
		private void SetFocusOnUsername()
		{
			System.Text.StringBuilder titleScript = 
				new System.Text.StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			titleScript.Append("<!--\n");
			titleScript.Append("function FocusOnLogin() {\n");
			titleScript.Append("\tvar LoginControl = document.getElementById(\"Login1_UserName\");\n");
			titleScript.Append("\tif (LoginControl != null) {\n");
			titleScript.Append("\t\tLoginControl.focus();\n");
			titleScript.Append("\t}\n");
			titleScript.Append("}\n");
			titleScript.Append("//-->\n");
			titleScript.Append("</script>");

			// Registered under the key "LoginFocus", so a second registration with that key in the
			// same request adds nothing.
			this.RegisterClientScriptBlock("LoginFocus", titleScript.ToString());
		}
		protected Backup.Global App;			// instance of our app
		protected System.Web.UI.HtmlControls.HtmlInputHidden innerHeight;
		protected System.Web.UI.HtmlControls.HtmlInputHidden innerWidth;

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
			this.Error += new System.EventHandler(this.Page_Login_Error);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
