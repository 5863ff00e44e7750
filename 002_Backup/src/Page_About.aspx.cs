/*
 * Shows the about popup. With no connection it just closes itself. Otherwise it fills a version
 * line from the build number Svc returns, then builds the registration, credits and trademark
 * block into xdivCredits. The registered user and company come from a profile through an open,
 * read, read, close sequence on one handle. Most text comes from UI.Message catalog entries. OK
 * only closes the window, and any page error stores this page's type name in Session["ErrorPage"]
 * for err.aspx to show.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;



namespace Backup
{
	public class Page_About : System.Web.UI.Page
	{
/// <summary>
/// Runs on every request, postbacks included, so the labels are rebuilt each time.
/// </summary>
private void Page_Load(object sender, System.EventArgs e)
		{
			m_App = (Global) Context.ApplicationInstance;
			// With no connection the popup closes itself and nothing else is filled in.
			if (m_App.IsConnected() == false)
			{
				WebUtil.CloseWindow(this.Page);
				return;
			}
			
			uint buildId = 0;
			// Svc fills buildId through the ref argument.
			uint ccode = Svc.SvcGetBuildVersion(ref buildId);
				        
			String message = UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_VERSION);
			// The catalog text uses %ld markers. Inserting "1" after the first marker's '%' turns
			// it into %1ld, so the two markers can be swapped for different placeholders. Example:
			// "Version %ld Build %ld" becomes "Version %1ld Build %ld", then "Version {0:D} Build
			// {1:D}", and with build 57 it formats to "Version 399 Build 57".
			int indxLD = message.IndexOf("%ld", 0);
			message = message.Insert((indxLD+1), "1");
			message = message.Replace("%1ld", "{0:D}");
			message = message.Replace("%ld", "{1:D}");
			message = String.Format(message, 399, buildId);
			
			
			StringBuilder version = new StringBuilder(message);
			version.Append("<br>");
			version.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_COPYRIGHT));

			
			xlblVersion.Text = version.ToString();

			xbnOk.Text = UI.Message(UI.cMSGID.MSG_POPUP_COMMON_OK);
			
			xltWarning.InnerText = UI.Message(UI.cMSGID.MSG_POPUP_COMMON_WARNING);
			
			PageTitle.InnerText = UI.Message(UI.cMSGID.MSG_POPUP_USER_ABOUT);
			
			BuildCreditList();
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
			xbnOk.Click += new System.EventHandler(xbnOk_Click);
			this.Error += new System.EventHandler(this.Page_About_Error);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Reads the registered user and company from the profile, then joins catalog messages and
		/// those two values into one HTML string for xdivCredits.
		/// </summary>
		private void BuildCreditList()
		{
			StringBuilder html = new StringBuilder(1024);
			StringBuilder regUser;
			StringBuilder regComp;
			uint handle = 0;

			regUser = new StringBuilder(1024);
			regComp = new StringBuilder(1024);

			// The handle filled here is shared by both reads below and released by SvcCloseProfile
			// once they are done.
			uint profclreturn = Svc.SvcOpenProfile(null, "", ref handle);
			// Looks up key "regUser" in the section named by the MSG_HTML_ABOUT_BOX message. It
			// passes the text of catalog entry 460839 and the buffer's capacity limit, and regUser
			// receives the value.
			profclreturn  = Svc.SvcGetProfileString(handle,
				UI.Message(UI.cMSGID.MSG_HTML_ABOUT_BOX),
				"regUser",
				UI.Message((UI.cMSGID)460839),
				(uint)regUser.MaxCapacity,
				regUser);
			// Same lookup for key "regComp", written into regComp.
			profclreturn  = Svc.SvcGetProfileString(handle,
				UI.Message(UI.cMSGID.MSG_HTML_ABOUT_BOX),
				"regComp",
				UI.Message((UI.cMSGID)460843),
				(uint)regComp.MaxCapacity,
				regComp);

			// The profile is closed before any HTML is built, and the handle is not used after
			// this.
			profclreturn = Svc.SvcCloseProfile(handle);

			// Order of the block: customer, last-update and entry 462723 lines; a paragraph with
			// the user and company in bold; the bold credits heading; credit lines in the order
			// written, so entry 6 comes before 5; then three trademark lines after a paragraph
			// break.
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CUSTOMER));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_HTML_LAST_UPDATE));
			html.Append("<br>");
			html.Append(UI.Message((UI.cMSGID)462723));
			html.Append("<P>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_REGISTERED_TO));
			html.Append("<br>");

			html.Append("<b>" + regUser.ToString() + "</b>");
			html.Append("<br>");
			html.Append("<b>" + regComp.ToString() + "</b>");
			html.Append("<P>");
			html.Append("<b>" + UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS) + "</b>");
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS1));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS2));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS3));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS4));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS6));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS5));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS7));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS8));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS9));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS10));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS11));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS12));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS13));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS14));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS15));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_CREDITS16));
			html.Append("<p>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_TRADEMARK1));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_TRADEMARK2));
			html.Append("<br>");
			html.Append(UI.Message(UI.cMSGID.MSG_POPUP_ABOUT_TRADEMARK3));

			// InnerHtml is written unencoded, so the tags built above render as markup.
			xdivCredits.InnerHtml = html.ToString();

		}

		/// <summary>
		/// Object.ToString gives the page's runtime type name, which err.aspx shows after "Error: "
		/// when no status is given.
		/// </summary>
		private void Page_About_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}
		
		/// <summary>
		/// Closes the popup with no server-side change.
		/// </summary>
		private void xbnOk_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow(this.Page);
		}
		
		
		protected System.Web.UI.WebControls.Image 			Image1;

		protected System.Web.UI.HtmlControls.HtmlTableCell	xltWarning;
		protected System.Web.UI.WebControls.Label 			xlblVersion;
		protected System.Web.UI.HtmlControls.HtmlGenericControl	xdivCredits;
		protected System.Web.UI.HtmlControls.HtmlGenericControl	PageTitle;
		protected System.Web.UI.WebControls.Button 			xbnOk;
		/// <summary>
		/// Set from the current HttpApplication at the start of each Page_Load.
		/// </summary>
		protected Global m_App;
	}
}
