/*
 * Edits three command strings held in one command property of an object: one run before
 * processing, one after success and one after failure. GetProperty reads the property and fills
 * the labelled text boxes, disabling them when the page is read-only. PutProperty writes whatever
 * is in the boxes back as a new property value.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_Command.
	/// </summary>
	public abstract class Property_Command : System.Web.UI.UserControl, Property_Page
	{
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdCommandBefore;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdCommandSuccess;
		protected System.Web.UI.WebControls.TextBox xtbCommandBefore;
		protected System.Web.UI.WebControls.TextBox xtbCommandSuccess;
		protected System.Web.UI.WebControls.TextBox xtbCommandFailed;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdCommandFailed;

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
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

		public void GetProperty (Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			Dtb2.cDTB_PRPCOMMAND command = new Dtb2.cDTB_PRPCOMMAND();

			// If the read fails, the method returns before any label or box is filled, so the page
			// shows empty fields.
			uint result = Dtb2.DtbGetProperty(hContext, objectId, command);
			if (result != 0)
				return;

			xtdCommandBefore.InnerHtml = UI.Message(UI.MSG_PREPROCESS_COMMAND);
			xtdCommandSuccess.InnerHtml = UI.Message(UI.MSG_POSTPROCESS_COMMAND);
			xtdCommandFailed.InnerHtml= UI.Message(UI.MSG_FAILED_PROCESS_COMMAND);

			xtbCommandBefore.Text = command.preCommand;
			xtbCommandSuccess.Text = command.postCommand;
			xtbCommandFailed.Text = command.failCommand;

			if(readonlyFlag)
			{
				xtbCommandBefore.Enabled = false;
				xtbCommandSuccess.Enabled = false;
				xtbCommandFailed.Enabled = false;
			}


			
			// Browsers that do not report themselves as "IE" get an explicit 90% width on the
			// three boxes.
			if(Request.Browser.Browser != "IE")
			{

				xtbCommandBefore.Style["width"] = "90%";
				xtbCommandFailed.Style["width"] = "90%";
				xtbCommandSuccess.Style["width"] = "90%";
							
			}


		}

		public void PutProperty (Global app, uint hContext, uint objectId, uint other)
		{
			// A new structure is filled from all three boxes, so every field is written back,
			// including empty ones.
			Dtb2.cDTB_PRPCOMMAND command = new Dtb2.cDTB_PRPCOMMAND();

			command.preCommand = xtbCommandBefore.Text;
			command.postCommand = xtbCommandSuccess.Text;
			command.failCommand = xtbCommandFailed.Text;

			uint result = Dtb2.DtbPutProperty(hContext, objectId, command);
			if (result != 0)
				return;
		}

		public void OnCancel (Global pApp, uint hContext, uint objectId)
		{
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.MSG_PROPERTY_COMMAND);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
			return (Dtb.cDTB_PID) Dtb.cDTB_PID.cPID_COMMAND;
		}

        private void Page_Load(object sender, System.EventArgs e)
        {
        }




	}
}
