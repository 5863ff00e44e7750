/*
 * A wizard step that lets the user pick one backup type and maps that choice to and from a bit
 * field in the job's options. SetOptions reads the job's properties and checks the radio button
 * whose value matches the masked field. GetOptions turns the checked button back into one of the
 * same values. Page_Load fills the labels with localized text on the first request only.
 */
using static Backup.Dtb;
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace Backup.wizards {
	public abstract class BkpOption_Item : System.Web.UI.UserControl, Backup.wizards.Wizard_Item {

    protected System.Web.UI.HtmlControls.HtmlTableCell XltNote;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltSnapNote;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltDiffNote;
    protected System.Web.UI.WebControls.RadioButton XrdDiff;
    protected System.Web.UI.WebControls.RadioButton XrdSnap;
    protected System.Web.UI.WebControls.RadioButton XrdIncr;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltFullNote;
    protected System.Web.UI.WebControls.RadioButton XrdFull;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltIncrNote;

		public int GetItemId() {
			return 3;
		}
		public string GetJobName() {
			return "" ;
		}
		public void SetOptions(uint hContext, uint wizardId, uint jobObjectId) {

			uint errorCode;
			cDTB_PRPJOBOPTIONS jobOptions = new cDTB_PRPJOBOPTIONS();

			errorCode = 0;

			errorCode = Dtb.DtbGetProperty(hContext, jobObjectId, jobOptions);
			// If the property read fails, every radio button keeps the state it already had.
			if (errorCode != 0) return;

			// The mask 229376 is 32768 + 65536 + 131072, the three non-zero case values. For
			// example, jobOptions 65541 masks to 65536 and checks XrdDiff. A mix such as 98304
			// falls to default and checks nothing.
			switch (jobOptions.jobOptions & 229376u) {

				case 0 :
					XrdFull.Checked = true;
					break;
				case 65536 :
					XrdDiff.Checked = true;
					break;
				case 32768 :
					XrdIncr.Checked = true;
					break;
				case 131072 :
					XrdSnap.Checked = true;
					break;
				default :
					break;
			}

		}
		public uint GetOptions() {

			// The buttons are tested in a fixed order and the first checked one wins. With none
			// checked the result is 0, the same value as the full choice.
			if (XrdFull.Checked)
				return 0;
			else if (XrdDiff.Checked)
				return 65536;
			else if (XrdIncr.Checked)
				return 32768;
			else if (XrdSnap.Checked)
				return 131072;
						
			return 0;

		}

    private void Page_Load(object sender, System.EventArgs e) {
      
			// On a postback the controls keep their text from the earlier render, so the messages
			// are not loaded again.
			if (IsPostBack) return;

			XltNote.InnerText			= UI.Message(UI.cMSGID.IDM_DTB_JOBOPTIONS);
			XltFullNote.InnerText		= UI.Message(UI.cMSGID.IDM_TASK_BACKUP_OPTIONS_FULL_NOTE);
			XltIncrNote.InnerText		= UI.Message(UI.cMSGID.IDM_TASK_BACKUP_OPTIONS_INCREMENTAL_NOTE);
			XltDiffNote.InnerText		= UI.Message(UI.cMSGID.IDM_TASK_BACKUP_OPTIONS_DIFFERENTIAL_NOTE);
			XltSnapNote.InnerText		= UI.Message(UI.cMSGID.IDM_DTB_VOLUMESNAPSHOT);

			XrdFull.Text				= UI.Message(UI.cMSGID.IDM_TASK_BACKUP_OPTIONS_FULL);
			XrdIncr.Text				= UI.Message(UI.cMSGID.IDM_TASK_BACKUP_OPTIONS_INCREMENTAL);
			XrdDiff.Text				= UI.Message(UI.cMSGID.IDM_TASK_BACKUP_OPTIONS_DIFFERENTIAL);
			XrdSnap.Text				= UI.Message(UI.cMSGID.IDM_DTB_VOLUMESNAPSHOT);
			

    }

    override protected void OnInit(EventArgs e) {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent() {    
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
