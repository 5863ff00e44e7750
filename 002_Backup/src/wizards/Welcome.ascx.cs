/*
 * Shows the wizard's welcome text and a job-name box prefilled with a default name chosen by
 * wizard id, and returns that box's text as the job name. SetOptions must record the id before the
 * first Page_Load, which saves it in ViewState and reads it back on postbacks. GetOptions carries
 * no option value and returns 0.
 */
namespace Backup.wizards
{
    using System ;
    using System.Web ;
    using System.Web.Security ;
    using System.Web.UI ;
    using System.Web.UI.WebControls ;
    using System.Web.UI.HtmlControls ;
    using Backup.Components ;

    public abstract class Welcome_Item : System.Web.UI.UserControl, Wizard_Item
    {
	protected System.Web.UI.HtmlControls.HtmlTableCell 	XltWelcomeNote ;
	protected System.Web.UI.HtmlControls.HtmlTableCell 	XltWelcomeNote2 ;
	protected System.Web.UI.HtmlControls.HtmlTableCell 	XltWelcomeNote3 ;
	protected System.Web.UI.HtmlControls.HtmlTableCell 	XltWelcomeNote1 ;
	protected System.Web.UI.WebControls.TextBox 	  XtbJobName ;
	int wizardId = 0 ;
	uint hContext = 0 ;
  protected Global        App ;


	public int GetItemId ()
	    {
		    return (int) Dtb.cDTB_PRPEXCHANGE.DTB_CHANGE_JOB_NAME ;
	    }

	public string GetJobName()
	{
	  return XtbJobName.Text;
	}

	/// <summary>
	/// Only the wizard id is kept; the context and job id are ignored.
	/// </summary>
	public void SetOptions  (uint hCxt, uint wizId, uint jobObjectId)
	{
    wizardId = (int) wizId ;
	}

  public uint GetOptions ()
  {
    return 0 ;
  }

	private void Page_Load(object sender, System.EventArgs e)
	{
    // Looked up on every request, because instance fields start fresh each time.
    App = (Global) this.Context.ApplicationInstance ;
    hContext = App.GetView ("DATABASE") ;

	  if (!IsPostBack)
	  {
		  XltWelcomeNote.InnerText = UI.Message (UI.cMSGID.ID_WIZARD_WELCOME1) ;
		  XltWelcomeNote2.InnerText = UI.Message (UI.cMSGID.ID_WIZARD_WELCOME2_EDIT) ;
		  XltWelcomeNote3.InnerText = UI.Message (UI.cMSGID.ID_WIZARD_WELCOME3) ;

		  // Saved so that the else branch below can restore the id on postbacks.
		  ViewState ["WizardId"] = wizardId ;

		  // Each known wizard id sets its own default name and prompt, and an id that matches none
		  // leaves both unchanged. The restore-now and verify-now wizards get their own prompts
		  // instead of the new-job-name prompt.
		  if (wizardId == (int) UI.cWIZARD_ID.BACKUP_WIZARD)
		  {
			  XtbJobName.Text = UI.Message (UI.cMSGID.ID_BACKUP_OPT_DESC) ;
			  XltWelcomeNote1.InnerText = UI.Message (UI.cMSGID.ID_NEW_JOB_NAME) ;
		  }

		  if (wizardId == (int) UI.cWIZARD_ID.ARCHIVE_WIZARD)
		  {
			  XtbJobName.Text = UI.Message (UI.cMSGID.ID_ARCHIVE_OPT_DESC) ;
			  XltWelcomeNote1.InnerText = UI.Message (UI.cMSGID.ID_NEW_JOB_NAME) ;
		  }

		  if (wizardId == (int) UI.cWIZARD_ID.COPY_WIZARD)
		  {
			  XtbJobName.Text = UI.Message (UI.cMSGID.ID_COPY_OPT_DESC) ;
			  XltWelcomeNote1.InnerText = UI.Message (UI.cMSGID.ID_NEW_JOB_NAME) ;
		  }

		  if (wizardId == (int) UI.cWIZARD_ID.BACKUP_NOW)
		  {
			  XtbJobName.Text = UI.Message (UI.cMSGID.ID_BACKUP_NOW_NAME) ;
			  XltWelcomeNote1.InnerText = UI.Message (UI.cMSGID.ID_NEW_JOB_NAME) ;
		  }

		  if (wizardId == (int) UI.cWIZARD_ID.ARCHIVE_NOW)
		  {
			  XtbJobName.Text = UI.Message (UI.cMSGID.ID_ARCHIVE_NOW_NAME) ;
			  XltWelcomeNote1.InnerText = UI.Message (UI.cMSGID.ID_NEW_JOB_NAME);
		  }

		  if (wizardId == (int) UI.cWIZARD_ID.RESTORE_NOW)
		  {
			  XtbJobName.Text = UI.Message (UI.cMSGID.ID_RESTORE_NOW_NAME) ;
			  XltWelcomeNote1.InnerText = UI.Message (UI.cMSGID.ID_RESTORE_NOW) ;
		  }

		  if (wizardId == (int) UI.cWIZARD_ID.VERIFY_NOW)
		  {
			  XtbJobName.Text = UI.Message (UI.cMSGID.ID_VERIFY_NOW_NAME) ;
			  XltWelcomeNote1.InnerText = UI.Message (UI.cMSGID.ID_VERIFY_NOW) ;
		  }

	  }

	  else
		  wizardId = (int) ViewState ["WizardId"] ;

	}

	override protected void OnInit(EventArgs e)
	{
	  //
	  // CODEGEN: This call is required by the ASP.NET Web Form Designer.
	  //
	  InitializeComponent();
	  base.OnInit(e);
	}

	private void InitializeComponent()
	{
	  Load += new System.EventHandler(this.Page_Load);
	}
    }
}
