/*
 * Shows a stand-alone device tree bound to the DEVICE view and returns the id of its current item
 * as the option value; SetOptions does nothing, so this step needs no job data.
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

    public abstract class Where_Item : System.Web.UI.UserControl, Wizard_Item
    {
      protected HtmlTableCell        XltWizWhereNote2 ;
      protected HtmlTableCell        XltWizWhereNote ;


      protected Backup.Components.TreeView         deviceList;
      public string viewName;
      public uint viewRootObjectId = 0;
      public bool viewEnableCheckBox = false;

	public int GetItemId ()
	    {
		    return (int) Dtb.cDTB_PRPEXCHANGE.DTB_CHANGE_JOB_DEVICE ;
	    }

  public string GetJobName()
  {
    return "";
  }

	public void SetOptions  (uint hContext, uint wizardId, uint jobObjectId)
	{
	}

  /// <summary>
  /// The current item id is parsed as an unsigned integer, so an empty or non-numeric id throws.
  /// </summary>
  public uint GetOptions ()
  {
    return uint.Parse(deviceList.GetCurrentItemId()) ;
  }

    private void Page_Load(object sender, System.EventArgs e)
    {
       // Tree settings are reapplied on every request, postbacks included, while the note texts
       // are set only on the first request.
       viewName = "DEVICE";
       deviceList.ViewName = viewName;
       deviceList.ViewRootObjectId = viewRootObjectId;
       deviceList.ViewEnableCheckBox = viewEnableCheckBox;
       deviceList.m_bStandAlone = true;

       deviceList.SetHeight(200);

      if (!IsPostBack)
      {
          deviceList.m_bStandAlone = true;
          XltWizWhereNote2.InnerText = UI.Message (UI.cMSGID.ID_OPTION_OFFLINE_DEVICE) ;
          XltWizWhereNote.InnerText = UI.Message (UI.cMSGID.ID_WIZARD_WHERE_NOTE) ;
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
