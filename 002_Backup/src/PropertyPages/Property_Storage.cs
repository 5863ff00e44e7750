using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Backup.PropertyPages
{
	/// <summary>
	/// Property page for two storage options, auditing and streaming; each drop-down uses index 0
	/// for off and index 1 for on.
	/// </summary>
	public abstract class Property_Storage : System.Web.UI.UserControl, Property_Page
	{
		protected System.Web.UI.WebControls.DropDownList xdlStream;
		protected System.Web.UI.WebControls.DropDownList xdlAudit;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdStream;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdAudit;

		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			Dtb2.cDTB_PRPSTORAGE storageProperty = new Dtb2.cDTB_PRPSTORAGE();


			xtdStream.InnerText = UI.Message(UI.DUI_FIELD_TITLE_STREAM);
			xtdAudit.InnerText = UI.Message(UI.DUI_FIELD_TITLE_AUDIT);

			// List items are added each time GetProperty runs, so the lists rely on it being
			// called only once for each control instance.
			WebUtil.AddListItems(xdlStream,UI.DUI_LIST_STREAM);
			WebUtil.AddListItems(xdlAudit,UI.DUI_LIST_AUDIT);

			if (readonlyFlag)
			{
				xdlAudit.Enabled = false;
				xdlStream.Enabled = false;
			}

			if ( Request.Browser.Browser != "IE" )
			{
				xdlAudit.Style["width"] = "100%";
				xdlStream.Style["width"] = "100%";
			}

			// If the read fails, the error is shown and both lists keep their default selection,
			// which is the first item.
			uint ret = Dtb2.DtbGetProperty( hContext, objectId, storageProperty );
			app.Check( ret );
			if ( ret == Svc.S_OK )
			{
				if ( storageProperty.auditEnable == Svc.cFALSE )
					xdlAudit.SelectedIndex = 0;
				else
					xdlAudit.SelectedIndex = 1;

				if ( storageProperty.forkOnBackup == Svc.cFALSE )
					xdlStream.SelectedIndex = 0;
				else
					xdlStream.SelectedIndex = 1;
			}
		}
		/// <summary>
		/// Writes a new property object built only from the two drop-downs; any other fields in the
		/// structure keep their default values.
		/// </summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{
			Dtb2.cDTB_PRPSTORAGE storageProperty = new Dtb2.cDTB_PRPSTORAGE();

			// Set control 

			if (xdlAudit.SelectedIndex == 0)
				storageProperty.auditEnable = Svc.cFALSE;
			else
				storageProperty.auditEnable = Svc.cTRUE;

			if (xdlStream.SelectedIndex == 0)
				storageProperty.forkOnBackup = Svc.cFALSE;
			else
				storageProperty.forkOnBackup = Svc.cTRUE;

			// A failed write is shown in the error window.
			uint ret = Dtb2.DtbPutProperty( hContext, objectId, storageProperty );
			if ( ret != Svc.S_OK )
			{
				app.Check( ret );
			} 
		}
		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			// Nothing to do here ...
		}
		public string GetPropertyName()
		{
			return(UI.Message(UI.DUI_TEXT_PROPERTY_STORAGE));
		}
		public Dtb.cDTB_PID GetPropertyId()
		{
			return(Dtb.cDTB_PID.cPID_STORAGE);
		}
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Nothing to do here ...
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
			this.Load += new System.EventHandler (Page_Load);

		}
		#endregion
	}
}
