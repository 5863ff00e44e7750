/*
 * Shows three verification choices, preselects the one that matches the job's stored verify mode,
 * and returns the chosen mode. SetOptions reads the job property, and GetOptions maps the checked
 * button back to a mode value. Page_Load only sets texts on the first request.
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

    public abstract class VerOption_Item : System.Web.UI.UserControl, Wizard_Item
    {
	protected RadioButton           XrdNoVerify ;
	protected RadioButton           XrdQuickVerify ;
	protected HtmlTableCell         XltNote ;
	protected HtmlTableCell         XltNoVerify ;
	protected HtmlTableCell         XltFullVerify ;
	protected RadioButton           XrdFullVerify ;
	protected HtmlTableCell         XltQuickVerify ;

	public int GetItemId ()
	    {
		    return (int) Dtb.cDTB_PRPEXCHANGE.DTB_CHANGE_JOB_VERIFY ;
	    }

  public string GetJobName()
  {
    return "";
  }

	/// <summary>
	/// Masks jobOptions down to the verify-mode bits and checks the matching button. If the read
	/// fails, or the bits match none of the three modes, no button is changed.
	/// </summary>
	public void SetOptions  (uint hContext, uint wizardId, uint jobObjectId)
	{
    uint err;
		Dtb.cDTB_PRPJOBOPTIONS prop = new Dtb.cDTB_PRPJOBOPTIONS ();

    err = 0 ;
    err = Dtb.DtbGetProperty (hContext, jobObjectId, prop);

    if (err != 0)
      return ;

    switch ( prop.jobOptions & (uint) Dtb.cJF_VERIFY_MODE_MASK )
    {
	    case (uint) Dtb.cJF_VERIFY_MODE_FULL:
  		  XrdFullVerify.Checked = true ;
	  	break;
  	  case (uint) Dtb.cJF_VERIFY_MODE_NONE :
		    XrdNoVerify.Checked = true ;
	  	break;
	    case (uint) Dtb.cJF_VERIFY_MODE_QUICK :
		    XrdQuickVerify.Checked = true ;
  		break;
    }
	}

  /// <summary>
  /// Checks full, then none, then quick. With nothing checked it returns the no-verify mode, the
  /// same as choosing none.
  /// </summary>
  public uint GetOptions ()
  {
    if ( XrdFullVerify.Checked)
      return (uint) Dtb.cJF_VERIFY_MODE_FULL ;
    else if ( XrdNoVerify.Checked )
      return (uint) Dtb.cJF_VERIFY_MODE_NONE ;
    else if ( XrdQuickVerify.Checked )
      return (uint) Dtb.cJF_VERIFY_MODE_QUICK ;
    else
      return (uint) Dtb.cJF_VERIFY_MODE_NONE;
  }

	private void Page_Load(object sender, System.EventArgs e)
	{
    if (!IsPostBack)
    {
		  XltNote.InnerText = UI.Message (UI.cMSGID.ID_AUTO_VERIFY_NOTE) ;
		  XltNoVerify.InnerText = UI.Message (UI.cMSGID.ID_AUTO_VERY_NOTE1) ;
		  XltFullVerify.InnerText = UI.Message (UI.cMSGID.ID_AUTO_VERIFY_NOTE2);
      XltQuickVerify.InnerText = UI.Message (UI.cMSGID.ID_AUTO_VERY_NOTE3) ;
		  XrdNoVerify.Text = UI.Message (UI.cMSGID.ID_NO_VERIFICATION) ;
		  XrdFullVerify.Text = UI.Message (UI.cMSGID.ID_FULL_VERIFICATION) ;
      XrdQuickVerify.Text = UI.Message (UI.cMSGID.ID_QUICK_VERIFICATION) ;
    }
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
