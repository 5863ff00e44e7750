/*
 * Builds the error page text either from a status query value or from the page name and error
 * number left in session. A status value takes precedence, and the session path is used only
 * without it. Unknown or absent codes fall to a generic description, and the solution label is set
 * to an empty string on every path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace Backup
{
	public class err : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label xlblErrorStr;
		protected System.Web.UI.WebControls.Label xlblErrorDesc;
		protected System.Web.UI.WebControls.Label xlblErrorSol;
		protected System.Web.UI.WebControls.Image Image1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			string errStr;
			string errDesc;
			string errSol;
			errStr = "Error:";
			// Example: status=499 gives "Error:499" with no space, since the number is appended
			// directly. A non-numeric status makes int.Parse throw.
			if(Request["status"] != null)
			{
				int status = int.Parse(Request["status"].ToString());
				errStr += status;
				switch (status)
				{
					case 404:
						errDesc = "File not found.";
						errSol = "";
						break;
					case 499:
						errDesc = "Browser not supported. Netscape 6.0 and above and IE 5.5 and above are only supported";
						errSol = "";
						break;
					case 498:
						errDesc = "Help files are not installed. Refer Installation manual.";
						errSol = "";
						break;
					default:
						errDesc = "Error in displaying the page.";
						errSol = "";
						break;
				}
			}
			else if (Session["ErrorPage"]!=null)
			{
				// Example: with ErrorPage set by a page's Error handler and ErrorNumber 102, the
				// header reads "Error: " plus the page name plus " : 102".
				errStr = "Error: " + (string)Session["ErrorPage"];
				if (Session["ErrorNumber"]!=null)
				{
					int errno = int.Parse(Session["ErrorNumber"].ToString());
					errStr += " : " + errno;
					switch (errno)
					{
						// Codes 100 and 101 show the same description.
						case 100:
							errDesc = "Unable to initalize support layer";
							errSol = "";
							break;
						case 101:
							errDesc = "Unable to initalize support layer";
							errSol = "";
							break;
						case 102:
							errDesc = "Server not installed";
							errSol = "";
							break;
						default:
							errDesc = "Error in displaying the page.";
							errSol = "";
							break;
					}
				}
				else
				{
					errDesc = "Error in displaying the page.";
					errSol = "";
				}
			}
			else
			{
				errDesc = "Error in displaying the page.";
				errSol = "";
			}
			xlblErrorStr.Text = errStr;
			xlblErrorDesc.Text = errDesc;
			xlblErrorSol.Text = errSol;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
