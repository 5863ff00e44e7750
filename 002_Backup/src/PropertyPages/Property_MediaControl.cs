/*
 * Shows one object's media-control statistics as a display-only property page. GetProperty first
 * fills the label cells with localized messages, then reads a cDTB_PRPMEDIACONTROL record through
 * Dtb.DtbGetProperty and copies its values into the value cells. Timestamps are formatted by
 * Svc.SvcGetDateTimeString; counters and identifiers are shown with ToString. PutProperty and
 * OnCancel are empty, so nothing entered here is ever written back.
 */
using System.Text;
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup;
using Backup.Components;
using Backup.PropertyPages;

namespace Backup.PropertyPages
{
	/// <summary>
	/// Each xltNote cell holds a localized label, and the xlt cell with the matching suffix holds
	/// the value for that label.
	/// </summary>
	abstract public class Property_MediaControl : UserControl, Property_Page
	{
		protected HtmlTableCell xltFirstFormat;
		protected HtmlTableCell xltNoteLastFormat;
		protected HtmlTableCell xltLastFormat;
		protected HtmlTableCell xltNoteLastRead;
		protected HtmlTableCell xltLastRead;
		protected HtmlTableCell xltNoteMbytesRead;
		protected HtmlTableCell xltMbytesRead;
		protected HtmlTableCell xltNoteCountRead;
		protected HtmlTableCell xltCountRead;
		protected HtmlTableCell xltNoteLastWrite;
		protected HtmlTableCell xltNoteMbytesWritten;
		protected HtmlTableCell xltMbytesWritten;
		protected HtmlTableCell xltNoteCountWritten;
		protected HtmlTableCell xltCountWritten;
		protected HtmlTableCell xltNoteSessions;
		protected HtmlTableCell xltSessions;
		protected HtmlTableCell xltNoteCurrentKbytes;
		protected HtmlTableCell xltCurrentKbytes;
		protected HtmlTableCell xltNoteMediaIdentifier;
		protected HtmlTableCell xltMediaIdentifier;
		protected HtmlTableCell xltNoteMediaVolume;
		protected HtmlTableCell xltMediaVolume;
		protected HtmlTableCell xltLastWrite;
		protected HtmlTableCell xltNoteFirstFormat;

		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag){
			Dtb.cDTB_PRPMEDIACONTROL prp = new Dtb.cDTB_PRPMEDIACONTROL();
			// One buffer is shared by all four dates, so each date is copied out with ToString
			// right after the call that fills it and before the next call uses the buffer.
			StringBuilder buffer = new StringBuilder(256);

			// The labels are set before the fetch, so they still appear when the fetch fails and
			// the value cells stay empty.
			xltNoteCountRead.InnerText = UI.Message(UI.cMSGID.EDDB_PSN_MC_COUNT_OF_READS);
			xltNoteCountWritten.InnerText = UI.Message(UI.cMSGID.EDDB_PSN_MC_COUNT_OF_WRITES);			
			xltNoteCurrentKbytes.InnerText = UI.Message(UI.cMSGID.EDDB_PSN_MC_CURRENT_MEMORY);
			xltNoteFirstFormat.InnerText =  UI.Message(UI.cMSGID.EDDB_PSN_MC_FIRST_FORMAT_TIME);
			xltNoteLastFormat.InnerText =  UI.Message(UI.cMSGID.EDDB_PSN_MC_LAST_FORMAT_TIME);
			xltNoteLastRead.InnerText = UI.Message(UI.cMSGID.EDDB_PSN_MC_LAST_READ_TIME);
			xltNoteLastWrite.InnerText =  UI.Message(UI.cMSGID.EDDB_PSN_MC_LAST_WRITE_TIME);
			xltNoteMbytesRead.InnerText =  UI.Message(UI.cMSGID.EDDB_PSN_MC_MBYTES_READ);
			xltNoteMbytesWritten.InnerText =  UI.Message(UI.cMSGID.EDDB_PSN_MC_MBYTES_WRITTEN);
			xltNoteMediaIdentifier.InnerText =  UI.Message(UI.cMSGID.EDDB_PSN_MC_MEDIA_ID);
			xltNoteMediaVolume.InnerText =  UI.Message(UI.cMSGID.EDDB_PSN_MC_MEDIA_VOL);
			xltNoteSessions.InnerText = UI.Message(UI.cMSGID.EDDB_PSN_MC_SESSIONS);

			uint retCode = Dtb.DtbGetProperty(hContext, objectId, prp);
			// Any nonzero return code stops the method with no error shown, which leaves every
			// value cell unset.
			if (retCode != 0) return;
			
			Svc.SvcGetDateTimeString(prp.firstFormatTime, Svc.cDATE_TIME_FORMAT.TIM_FULL_DATETIME, buffer);
			xltFirstFormat.InnerText = buffer.ToString();

			Svc.SvcGetDateTimeString(prp.lastFormatTime, Svc.cDATE_TIME_FORMAT.TIM_FULL_DATETIME, buffer);
			xltLastFormat.InnerText = buffer.ToString();

			Svc.SvcGetDateTimeString(prp.lastReadTime, Svc.cDATE_TIME_FORMAT.TIM_FULL_DATETIME, buffer);
			xltLastRead.InnerHtml = buffer.ToString();

			Svc.SvcGetDateTimeString(prp.lastWriteTime, Svc.cDATE_TIME_FORMAT.TIM_FULL_DATETIME, buffer);
			xltLastWrite.InnerText = buffer.ToString();

			xltCountRead.InnerText = prp.countRead.ToString();
			xltCountWritten.InnerText = prp.countWritten.ToString();
			xltCurrentKbytes.InnerText = prp.currentKBytes.ToString();
			xltMbytesRead.InnerText = prp.mBytesRead.ToString();
			xltMbytesWritten.InnerText = prp.mBytesWritten.ToString();
			xltMediaIdentifier.InnerText = prp.mediaIdentifier.ToString();
			xltMediaVolume.InnerText = prp.volumeTag.ToString();
			xltSessions.InnerText = prp.numberSessions.ToString();

		}

		/// <summary>
		/// Empty because the page only displays data; the other argument and every edit are
		/// ignored.
		/// </summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other){
		}

		public void OnCancel(Global pApp, uint hContext, uint objectId) {}

		public string GetPropertyName() { return UI.Message(UI.cMSGID.EDDB_PSN_MEDIA_CONTROL); }

		/// <summary>
		/// This id tells the page apart from the other property pages that implement Property_Page.
		/// </summary>
		public Dtb.cDTB_PID GetPropertyId() { return Dtb.cDTB_PID.cPID_MEDIA_CONTROL; }

		private void Page_Load(object sender, System.EventArgs e){}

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
	}
}
