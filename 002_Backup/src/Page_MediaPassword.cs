using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup
{
	/// <summary>
	/// Summary description for Page_MediaPassword.
	/// </summary>
	public class Page_MediaPassword : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox xtbNewPass;
		protected System.Web.UI.WebControls.TextBox xtbConfirmPass;
		protected System.Web.UI.WebControls.Button xbtOk;
		protected System.Web.UI.WebControls.Button xbtCancel;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdNewPass;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdConfirmPass;
		protected System.Web.UI.WebControls.Label xlblMediaNote;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdErrorMessage;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		private uint objectId;
		private string ViewName;
		private string sessionControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			Backup.Global app = (Global)this.Context.ApplicationInstance;
			if (!app.IsConnected()) 
			{
				WebUtil.CloseWindow (this.Page);
				return;
			}

			// The view, objectId and sessionControl values are all required. If any one is
			// missing, loading stops before the labels are localized.
			if (Request["view"] != null) 
			{
				ViewName = Request["view"];
			}
			else 
			{
				return;
			}

			if (Request["objectId"] != null) 
			{
				// Convert.ToUInt32 throws on a non-numeric or negative value, and the exception
				// reaches the page Error handler.
				objectId = Convert.ToUInt32(Request["objectId"]);
			}
			else 
			{
				return;
			}

			// These values are read again from the query string on every load, so sessionControl
			// is already set when xbtOk_Click runs.
			if (Request["sessionControl"] != null) 
			{
				sessionControl = Request["sessionControl"];
			}
			else 
			{
				return;
			}

			// Labels are localized only on the first load. Postbacks keep them through view state.
			if (!this.IsPostBack)
			{
				xlblMediaNote.Text = UI.Message (UI.cMSGID.MSGID_CR2_NOTE_PASSWORD);
				xtdNewPass.InnerText = UI.Message (UI.cMSGID.MSGID_CR2_NEWPASS);
				xtdConfirmPass.InnerText = UI.Message (UI.cMSGID.MSGID_CR2_CONFIRMPASS);
				
				xbtCancel.Text = UI.Message (UI.cMSGID.MSGID_COMMON_CANCEL);
				xbtOk.Text = UI.Message (UI.cMSGID.MSGID_COMMON_OK);

				PageTitle.InnerText = UI.Message (UI.cMSGID.MSGID_CR2_PASSWORD);
			}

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
			this.xbtOk.Click += new System.EventHandler(this.xbtOk_Click);
			this.xbtCancel.Click += new System.EventHandler(this.xbtCancel_Click);
			this.Error += new System.EventHandler(this.Page_MediaPassword_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Inject client-side script to refresh parent on return from child
		/// create new target event for the parent window that will call to
		/// change the session control flag send from the child window
		/// </summary>
		private void RefreshParent() 
		{
			System.Text.StringBuilder refreshScript = 
				new System.Text.StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			refreshScript.Append("<!--\n");
			refreshScript.Append("var thisForm = opener.document.forms[0];\n");
			// Setting __EVENTTARGET to xbnRefresh makes the opener's postback look like a click on
			// its xbnRefresh control. The opener's first form must have the standard __EVENTTARGET
			// and __EVENTARGUMENT fields.
			refreshScript.Append("thisForm.__EVENTTARGET.value = \"xbnRefresh\" \n"); 
			refreshScript.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
			refreshScript.Append("thisForm.submit();\n");
			refreshScript.Append("this.window.close();\n");
			refreshScript.Append("//-->\n");
			refreshScript.Append("</script>");

			// The script is written straight into the response, so it runs as soon as this output
			// reaches the browser, and then the popup closes.
			Response.Write(refreshScript.ToString());
		}

		private void xbtOk_Click(object sender, System.EventArgs e)
		{
			// String.Equals compares ordinally, so the two entries must match exactly, including
			// case.
			if (!xtbNewPass.Text.Equals(xtbConfirmPass.Text))
			{
				xtdErrorMessage.InnerHtml = UI.Message (UI.cMSGID.MSGID_CR2_PASSWORDMISMATCH);
			}
			else 
			{
				// Removing the check if the password is empty to accommodate
				// multiple users using the # of media sets at the moment, not
				// set to allow blank password by default.
				xtdErrorMessage.InnerHtml = "";
				// The password is stored in session under the key the opener supplied. An empty
				// key skips storing, but the opener is still refreshed.
				if (!sessionControl.Equals(""))
				{
					Session[sessionControl] = xtbNewPass.Text;
				}
				RefreshParent();
			}
		}

		private void xbtCancel_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow (this.Page);
		}

		/// <summary>
		/// Set winControl.error = ToString() so don't end up in Global.asax.
		/// </summary>
		private void Page_MediaPassword_Error(object sender, System.EventArgs e)
		{
			// Records this page's ToString result under ErrorPage in session when an unhandled
			// exception reaches the page.
			Session["ErrorPage"] = this.ToString();
		}
	}
}
