/*
 * Shows three write-mode choices, preselects the one matching the job's stored write mode, and
 * returns the chosen mode. SetOptions reads the job property and GetOptions maps the checked
 * button back to a mode value. Page_Load sets the texts only on the first request.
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

    public abstract class WriteOption_Item : System.Web.UI.UserControl, Wizard_Item
    {
	protected System.Web.UI.WebControls.RadioButton XrdAppend ;
	protected System.Web.UI.WebControls.RadioButton XrdAppend1st ;
	protected System.Web.UI.WebControls.RadioButton XrdOverwrite ;
	protected System.Web.UI.HtmlControls.HtmlTableCell XltNote ;

	public int GetItemId ()
	    {
		    return (int) Dtb.cDTB_PRPEXCHANGE.DTB_CHANGE_JOB_WRITE ;
	    }

  public string GetJobName()
  {
    return "";
  }

	public void SetOptions  (uint hContext, uint wizardId, uint jobObjectId)
	{
    uint err;
		Dtb.cDTB_PRPJOBOPTIONS prop = new Dtb.cDTB_PRPJOBOPTIONS ();

    err = 0 ;
    err = Dtb.DtbGetProperty (hContext, jobObjectId, prop);

    if (err != 0)
      return ;

    // Masks jobOptions down to the write-mode bits and checks the matching button. A read error,
    // or bits that match none of the three modes, leaves every button unchanged.
    switch ( prop.jobOptions & (uint) Dtb.cJF_WRITE_MODE_MASK )
    {
	    case (uint) Dtb.cJF_WRITE_MODE_APPEND:
  		  XrdAppend.Checked = true ;
	  	break;
	    case (uint) Dtb.cJF_WRITE_MODE_APP1ST :
		    XrdAppend1st.Checked = true ;
		break;
	    case (uint) Dtb.cJF_WRITE_MODE_OVERWRITE :
  		  XrdOverwrite.Checked = true ;
	  	break;
    }
	}

  /// <summary>
  /// Checks append, then append-first, then overwrite. With none checked it falls back to append,
  /// whereas the verify step falls back to none.
  /// </summary>
  public uint GetOptions ()
  {
    if ( XrdAppend.Checked)
      return (uint) Dtb.cJF_WRITE_MODE_APPEND;
    else if ( XrdAppend1st.Checked )
      return (uint) Dtb.cJF_WRITE_MODE_APP1ST ;
    else if ( XrdOverwrite.Checked )
      return (uint) Dtb.cJF_WRITE_MODE_OVERWRITE ;
    else
      return (uint) Dtb.cJF_WRITE_MODE_APPEND ;
  }

	private void Page_Load(object sender, System.EventArgs e)
	{
    if (!IsPostBack)
    {
		  XltNote.InnerText = UI.Message (UI.cMSGID.ID_APPEND_NOTE) ;
		  XrdAppend.Text = UI.Message (UI.cMSGID.ID_APPEND_OPT) ;
		  XrdAppend1st.Text = UI.Message (UI.cMSGID.ID_APPEND_EMPTY) ;
		  XrdOverwrite.Text = UI.Message (UI.cMSGID.ID_APPEND_OVERWRITE) ;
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
	  XrdOverwrite.CheckedChanged += new System.EventHandler(this.XrdOverwrite_CheckedChanged);
	  Load += new System.EventHandler(this.Page_Load);
	}

	private void XrdOverwrite_CheckedChanged(object sender, System.EventArgs e)
	{
	}
    }
}
