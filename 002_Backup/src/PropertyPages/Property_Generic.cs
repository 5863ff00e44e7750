/*
 * Shows the general properties of one object and lets its name be edited. GetProperty sets the
 * labels, reads a cDTB_PRPGENERIC record through Dtb.DtbGetProperty, and formats its class, size,
 * rights, attributes and five timestamps into the literals. A protected object is treated as
 * read-only. PutProperty reads the same record again, puts in the name from NameReadWrite and
 * writes the whole record back, so it depends on GetProperty having filled that text box earlier.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
using static Backup.Dtb;
using static Backup.Svc;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_Generic.
	/// </summary>
	public class Property_Generic : System.Web.UI.UserControl, Property_Page
	{
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltName;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltType;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltEffectivePermissions;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltAttributes;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltSize;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltLastBackup;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltCreated;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltDeleted;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltModified;
		protected System.Web.UI.HtmlControls.HtmlTableCell  XltAccessed;

		protected System.Web.UI.WebControls.Image Icon;
		protected System.Web.UI.WebControls.Literal Type;
		protected System.Web.UI.WebControls.Literal LastBackup;
		protected System.Web.UI.WebControls.Literal Created;
		protected System.Web.UI.WebControls.Literal Deleted;
		protected System.Web.UI.WebControls.Literal Modified;
		protected System.Web.UI.WebControls.Literal EffectivePermissions;
		protected System.Web.UI.WebControls.Literal Attribute;
		protected System.Web.UI.WebControls.Literal Size;

		protected System.Web.UI.WebControls.TextBox NameReadWrite;
		protected System.Web.UI.WebControls.Literal NameReadOnly;

		protected System.Web.UI.WebControls.Literal Accessed;
		
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{

			// A fresh record for the service to fill. The buffer is one 256-character
			// StringBuilder reused by every string conversion below, and each result is copied out
			// with ToString right after the call that fills it.
			Dtb.cDTB_PRPGENERIC genericProperty = new Dtb.cDTB_PRPGENERIC();
			StringBuilder buffer = new StringBuilder(256);
			UInt32 statusCode;
			
			//Localization
			XltName.InnerText = UI.Message(UI.cMSGID.MID_NAME);
			XltType.InnerText = UI.Message(UI.cMSGID.MID_TYPE);
			XltEffectivePermissions.InnerText = UI.Message(UI.cMSGID.MID_EFFECTIVE_PERMISSIONS);
			XltAttributes.InnerText = UI.Message(UI.cMSGID.MID_ATTRIBUTES);
			XltSize.InnerText = UI.Message(UI.cMSGID.MID_SIZE);
			XltLastBackup.InnerText = UI.Message(UI.cMSGID.MID_LAST_BACKUP);
			XltCreated.InnerText = UI.Message(UI.cMSGID.MID_CREATED);
			XltDeleted.InnerText = UI.Message(UI.cMSGID.MID_DELETED);
			XltModified.InnerText = UI.Message(UI.cMSGID.MID_MODIFIED);
			XltAccessed.InnerText = UI.Message(UI.cMSGID.MID_ACCESSED);
		
			// A nonzero status returns after the labels are set, so the name, icon and value
			// fields keep whatever the markup gives them.
			statusCode = Dtb.DtbGetProperty(hContext, objectId, genericProperty);
			if (statusCode != 0)
				return;

			// The protected flag overrides the caller: even when readonlyFlag is false, a
			// protected object shows only the read-only name.
			if ((uint)(genericProperty.flags & (uint)cDTB_OBJECTFLAG.DTB_OBJECTFLAG_PROTECTED) != 0 )
				readonlyFlag = true;

			// Only one of the two name controls is made visible; PutProperty reads NameReadWrite,
			// which holds the name in both cases.
			NameReadWrite.Text = genericProperty.name;
			if (readonlyFlag == true)
			{
				NameReadOnly.Text = genericProperty.name;
				NameReadOnly.Visible = true;	
			}
			else
			{
				NameReadWrite.Visible = true;
			}
			
			// The image path from ImageClass gets a ../ prefix, so it resolves one folder above
			// the page's URL.
			Icon.ImageUrl = "../" + ImageClass.GetImageUrl(genericProperty.classId, 0, true);
			Type.Text = genericProperty.className;

			// Media objects get their size through FormatMediaSize and every other class through
			// FormatSize, both from the same dataSize.
			if (genericProperty.classId == cDTB_CLASS.cOC_MEDIA)
				Size.Text = app.FormatMediaSize(genericProperty.dataSize);
			else
				Size.Text = app.FormatSize(genericProperty.dataSize);
		
			Dtb.DtbGetRightsString(genericProperty.effectiveRights, buffer);
			EffectivePermissions.Text = buffer.ToString();

			Dtb.DtbGetAttributeString(genericProperty.attributes, buffer);
			Attribute.Text = buffer.ToString();

			// All five timestamps use the same date-and-time format and fill the shared buffer in
			// turn.
			Svc.SvcGetDateTimeString(genericProperty.backupTime, cDATE_TIME_FORMAT.DTF_DATE_TIME, buffer);
			LastBackup.Text = buffer.ToString();
	
			Svc.SvcGetDateTimeString(genericProperty.createTime, cDATE_TIME_FORMAT.DTF_DATE_TIME, buffer);
			Created.Text = buffer.ToString();

			Svc.SvcGetDateTimeString(genericProperty.deleteTime, cDATE_TIME_FORMAT.DTF_DATE_TIME, buffer);
			Deleted.Text = buffer.ToString();

			Svc.SvcGetDateTimeString(genericProperty.modifyTime, cDATE_TIME_FORMAT.DTF_DATE_TIME, buffer);
			Modified.Text = buffer.ToString();

			Svc.SvcGetDateTimeString(genericProperty.accessTime, cDATE_TIME_FORMAT.DTF_DATE_TIME, buffer);
			Accessed.Text = buffer.ToString();
		}

		/// <summary>
		/// Changes only the name. The record is read fresh, so every other field is written back as
		/// the service returned it. If that read fails, nothing is written.
		/// </summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other)

		{
			UInt32 statusCode;
			Dtb.cDTB_PRPGENERIC genericProperty = new Dtb.cDTB_PRPGENERIC();
						
			//Get the complete name structure
			statusCode = Dtb.DtbGetProperty(hContext, objectId, genericProperty);
			if (statusCode != 0)
				return;

			//Get the new pieces
			genericProperty.name = NameReadWrite.Text;
			
			//Put it back
			statusCode = Dtb.DtbPutProperty(hContext, objectId, genericProperty);
		}
				
		/// <summary>
		/// Nothing is held between GetProperty and PutProperty, so cancelling has nothing to undo.
		/// </summary>
		public void OnCancel(Global pApp, UInt32 hContext, UInt32 objectId)
		{
			// do nothing
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MID_NAME_GENERIC);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
			return cDTB_PID.cPID_GENERIC;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			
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
