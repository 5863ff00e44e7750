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
	/// Summary description for PageHelp.
	/// </summary>
	public class Page_Help : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		#region state variables
		protected Global App;
		#endregion
		private void Page_Load(object sender, System.EventArgs e)
		{
			string strHelpHTMfile, defHelpHTMfile;

			defHelpHTMfile = "htmlhelp\\index.htm";

			// common to all member pages
			// Close the window if App is not connected to the server
			App = (Global)this.Context.ApplicationInstance;
			if (!App.IsConnected())
			{
				WebUtil.CloseWindow(this.Page);
				return;
			}

			// set title
			PageTitle.InnerText = UI.Message(UI.cMSGID.MSGPAGEHELPTITLE); 

			// get the helpID
			if (Request["helpId"] == null)
			{
				strHelpHTMfile = defHelpHTMfile;
			}
			else
			{
				string strHelpID = Request["helpId"];

				// default help file
				if (strHelpID.Equals("index") )
				{
					strHelpHTMfile = defHelpHTMfile;
				}
				else
				{
					// helpId comes straight from the request and is joined into a path. The
					// IsInsideFolder test below must stay ahead of the redirect.
					strHelpHTMfile = "htmlhelp\\" +
						App.ProductPrefix +
						strHelpID.ToString() +
						".htm";
				}
			}

			// see if the requested file exists
			string iisHtmPath, httpHtmPath;
			iisHtmPath = App.installPath + "\\winweb\\";
			httpHtmPath = strHelpHTMfile;
			if (IsInsideFolder(iisHtmPath + "htmlhelp\\", iisHtmPath + httpHtmPath) &&
				System.IO.File.Exists(iisHtmPath + httpHtmPath))
			{
				// redirect
				App.Response.Redirect(httpHtmPath, true);
			}
			else if (System.IO.File.Exists(iisHtmPath + defHelpHTMfile))
			{
				// Falls back to the index page when the requested file is missing or outside
				// htmlhelp.
				App.Response.Redirect(defHelpHTMfile, true);
			}
			else
			{
				// Status 498 is sent when even the index file is missing.
				App.Response.Redirect("err.aspx?status=498", true);
			}

		}

		/// <summary>
		/// Both paths are resolved first. For example, "...\winweb\htmlhelp\..\x.htm" resolves to
		/// "...\winweb\x.htm", which does not start with the htmlhelp folder, so the result is
		/// false.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			try
			{
				string fullFolder = System.IO.Path.GetFullPath(folder);
				string fullPath = System.IO.Path.GetFullPath(path);
				// The path must be strictly longer than the folder and start with it, ignoring
				// case, so the folder itself does not count.
				return fullPath.Length > fullFolder.Length &&
					String.Compare(fullPath, 0, fullFolder, 0, fullFolder.Length, true) == 0;
			}
			catch (Exception)
			{
				// Any path that GetFullPath cannot resolve counts as outside.
				return false;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
