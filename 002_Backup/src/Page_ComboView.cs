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
	/// Popup that lets the user pick an item of a view and hands its id and name back to the opening page.
	/// </summary>
	public class Page_ComboView : System.Web.UI.Page
	{
        private Global App; //global connections info
		protected System.Web.UI.WebControls.Button CancelButton;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltInstructions;
		protected System.Web.UI.WebControls.Button OKButton;
		public string ViewName;
		/// <summary>
		/// Plain field defaults. Page_Load copies them to the control on every request.
		/// </summary>
		public uint ViewRootObjectId = 0;
		public bool ViewEnableCheckBox = false;
		protected Backup.Components.ComboView Devices;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            App = (Global)Context.ApplicationInstance;
            if( App.IsConnected() == false)
            {
            	        WebUtil.CloseWindow(this.Page);
                return;
            }

			// Internationalization
			XltInstructions.InnerText = UI.Message(Backup.UI.cMSGID.MSGID_SELECT_ITEM);

			// Re-read on every request, because OKButton_Click uses ViewName to find the view and
			// to name the opener's fields.
			ViewName = Request["view"];

			Devices.ViewName = ViewName;
			Devices.ViewRootObjectId = ViewRootObjectId;
			Devices.ViewEnableCheckBox = ViewEnableCheckBox;
			Devices.Toolbar.Visible = false;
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
		///	</summary>
		private void InitializeComponent()
		{    
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            this.Error += new System.EventHandler(this.Page_ComboView_Error);
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			// Close the window
			WebUtil.CloseWindow(this.Page);
		}

		//OK was pressed, refresh the parent window and close the modal window.
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			Dtb.cDTB_OBJECT objTemp = new Dtb.cDTB_OBJECT();

			// Find the view from shared state
			uint hContext = App.GetView(ViewName);
			// Zero means the view is not open, and the popup stays as it is.
			if(hContext == 0)
				return;

			//Find out the object id and name of selected item.
			uint objectId = uint.Parse(Devices.ListView.GetCurrentItemId());
			uint result = Dtb.DtbGetObject(hContext, objectId, 0, objTemp);
			if(App.Check(result))
				return;
			
			// Set the hidden variable on the parent .aspx page
			Response.Write("<script>");			
			// The opener must have a Page_Device form with fields named from the view name plus
			// ObjectId and ObjectName. The id is numeric and needs no escaping.
			Response.Write("\twindow.opener.document.Page_Device['" + JsEscape(ViewName + "ObjectId") + "'].value='" + objectId + "';");
			// Set the Name text box to the name returned from Dtb.DtbGetObject
			Response.Write("\twindow.opener.document.Page_Device['" + JsEscape(ViewName + "ObjectName") + "'].value='" + JsEscape(objTemp.name) + "';");
			Response.Write("\twindow.close();");
			Response.Write("</script>");
		}

		// Escapes a value for use inside a single quoted script string.
		private static string JsEscape(string value)
		{
			// Null is passed through unchanged.
			if (value == null)
				return value;
			// Backslashes are doubled first so that the backslashes added by the later
			// replacements are not doubled again. Breaking "</" stops a name from closing the
			// script block. Example: a'b becomes a\'b.
			return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("</", "<\\/");
		}

        //Error occured, remember the failing page for the error page
        private void Page_ComboView_Error(object sender, System.EventArgs e)
        {
            Session["ErrorPage"] = this.ToString();
        }	
	}
}
