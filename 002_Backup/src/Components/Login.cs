using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Svc=Backup.Svc;
using UI=Backup.UI;
using Dtb=Backup.Dtb;
using DtbLoader=Backup.DtbLoader;

namespace Backup.Components {
	/// <summary>
	///		Summary description for LoginTable.
	/// </summary>
	public abstract class Login : System.Web.UI.UserControl {
		private Global App;

		protected System.Web.UI.HtmlControls.HtmlTableCell XltNote;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltUserName;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltPassword;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltStorageServerName;
		protected System.Web.UI.WebControls.TextBox UserName;
		protected System.Web.UI.WebControls.Button LoginButton;
		protected System.Web.UI.WebControls.DropDownList xdlStorageServers;
		protected System.Web.UI.WebControls.TextBox Password;

		public uint EnumerateServersDelegate(string name, uint type, uint flags, Svc.XPTADDR address, uint otherInfo) {
			// This function is the callback function for enumervate servers
			// on the local LAN. It adds the servers to the server list
			// combo box
			// 
			// INPUTS
			//	 See SDK Object Reference
			//
			// RETURNS
			//   Svc.SvcErrValue.SUCCESS
			//
			ListItem newItem = new ListItem();
			// Servers reported without a name are skipped; enumeration continues because SUCCESS
			// is always returned.
			if (name != null) {
				newItem.Text = name;
				xdlStorageServers.Items.Add(newItem);
			}
			return((uint)Svc.cSVCERROR.SUCCESS);
		}



		private void Page_Load(object sender, System.EventArgs e) {
			// This function loads the user control and initialzies it for use.
			//
			// INPUTS
			//	 N/A
			//
			// RETURNS
			//   Nothing
			//

			StringBuilder zoneName;
			zoneName = new StringBuilder(256);
			App = (Global)Context.ApplicationInstance;
			if (!IsPostBack) {
				uint ret;
				uint hProfile = 0;
				//---set various strings
				XltStorageServerName.InnerText = UI.Message(UI.cMSGID.MID_LOGIN_STORAGE_SERVER);
				XltUserName.InnerText = UI.Message(UI.cMSGID.MID_LOGIN_USERNAME);
				XltPassword.InnerText = UI.Message(UI.cMSGID.MID_LOGIN_PASSWORD);
				XltNote.InnerText = UI.Message(UI.cMSGID.MID_LOGIN_NOTE);
				LoginButton.Text = UI.Message(UI.cMSGID.MID_LOGIN_LOGIN);

				//---set default zone information
				if (Svc.SvcIsNetworkAvailable() != 0) {
					Svc.SvcGetZoneName(zoneName);
					xdlStorageServers.Items.Add(zoneName.ToString());
				} else {
					DtbCallBacks.EnumServerDelegate CallBack = new DtbCallBacks.EnumServerDelegate(EnumerateServersDelegate);
					DtbCallBacks.CallSvcEnumServices((Svc.cSVCID)Svc.SVCID_DISCOVERY_MASK,
						CallBack, 
						0);
				}
				
				//---fill in the username and password fields
				ret = Svc.SvcOpenProfile(null, "", ref hProfile);
				if (ret == (uint)Svc.cSVCERROR.SUCCESS) {
					StringBuilder zValues = new StringBuilder(256);
					// The profile value is put into the user name box; Admin is its default
					// and is also set when the profile cannot be opened.
					Svc.SvcGetProfileString(hProfile, "configuration", "profile",
						"Admin", (UInt32)zValues.MaxCapacity, zValues);
					UserName.Text = zValues.ToString();
					Svc.SvcCloseProfile(hProfile);

					if ( Request.Browser.Browser != "IE") {
						xdlStorageServers.Style["width"] = "100%";
						UserName.Style["width"] = "100%";
						Password.Style["width"] = "100%";
						}

				}
				else //failed to get LoginName from profile 
					UserName.Text = "Admin";
			}
		}

		private void LoginButton_Click(object sender, System.EventArgs e) {
			// Login needs a chosen server and a non-empty user name; the password may be empty.
			if (xdlStorageServers.SelectedIndex < 0)
				return;
			if (UserName.Text.Equals(""))
				return;
			uint ret;
			string zoneName = xdlStorageServers.Items[xdlStorageServers.SelectedIndex].ToString();
			ret = App.Login(zoneName, UserName.Text, Password.Text);
			if (App.Check(ret))
				return;
			Session.Add("LoginZoneName", zoneName);
			Session["ActiveViewTab"] = 0;
			// Nonzero license flags send the user to the evaluation warning page; Redirect with
			// true ends the request, so the default page is reached only otherwise.
			if (App.licenseFlags != 0)
				Response.Redirect("Page_EvalWarn.aspx", true);
			Response.Redirect("default.aspx", true);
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
		private void InitializeComponent() {    
			LoginButton.Click += new EventHandler(LoginButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}
}
