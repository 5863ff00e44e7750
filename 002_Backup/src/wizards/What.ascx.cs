/*
 * Hosts a selection list, made of a tree, a list and a toolbar, for choosing what a job covers,
 * and keeps the job it opens for editing. For the archive-, restore- and verify-now wizards,
 * SetOptions makes sure the views exist, opens the job into a select context, and saves the
 * handles, the flag and the view name in ViewState and Session. Page_Load restores those values on
 * each request and passes them to the selection list's parts. GetOptions saves and then closes the
 * opened job, and returns 0 or the error that App.Check flags.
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

    public abstract class What_Item : System.Web.UI.UserControl, Wizard_Item
    {
      protected ComboView     selectionList ;

      public string viewName = "DATABASE" ;
      public uint viewRootObjectId = 0 ;
      public bool viewEnableCheckBox = false ;

      /// <summary>
      /// These are restored from ViewState in Page_Load, since instance fields start fresh on every
      /// request.
      /// </summary>
      protected uint m_jobObjectId = 0 ;
      protected uint m_hContext = 0 ;
      protected uint m_hSelectContext = 0 ;
      protected bool jobIsOpen = false ;
      Global                  App ;

      private void Page_Load(object sender, System.EventArgs e)
      {
        App = (Global) this.Context.ApplicationInstance ;

        if (ViewState ["hContext"] != null)
          m_hContext = (uint) ViewState ["hContext"] ;

        if (ViewState ["jobObjectId"] != null)
          m_jobObjectId = (uint) ViewState ["jobObjectId"] ;

        if (ViewState ["hSelectContext"] != null)
          m_hSelectContext = (uint) ViewState ["hSelectContext"] ;

        if (ViewState ["jobIsOpen"] != null )
          jobIsOpen = (bool) ViewState ["jobIsOpen"];

        if (ViewState ["viewName"] != null )
          viewName = (string) ViewState ["viewName"];

        // Checkboxes in the selection list are enabled only once SetOptions has opened a job.
        viewEnableCheckBox = jobIsOpen ;
        viewRootObjectId = 0xfffffffc ;

        selectionList.ViewName = viewName ;
        selectionList.ViewRootObjectId = viewRootObjectId ;
        selectionList.ViewEnableCheckBox = viewEnableCheckBox ;

        // The tree and list are given the select context from DtbOpenJob, not m_hContext.
        selectionList.TreeView.m_jobObjectId = m_jobObjectId ;
        selectionList.TreeView.m_hContext = m_hSelectContext ;
        selectionList.TreeView.jobIsOpen = jobIsOpen ;
        selectionList.TreeView.SetHeight(200) ;

        selectionList.ListView.m_jobObjectId = m_jobObjectId ;
        selectionList.ListView.m_hContext = m_hSelectContext ;
        selectionList.ListView.jobIsOpen = jobIsOpen ;
        selectionList.ListView.SetHeight(200) ;

        selectionList.Toolbar.m_jobObjectId = m_jobObjectId ;
      }

      public void SetOptions (uint hContext, uint wizardId, uint jobObjectId)
      {
        uint err = 0 ;

        App = (Global) this.Context.ApplicationInstance ;

        m_jobObjectId = jobObjectId ;
        m_hContext = hContext ;

    	  ViewState ["hContext"] = m_hContext ;
	  	  ViewState ["jobObjectId"] = m_jobObjectId ;

        // A zero job id, or a wizard id other than the three handled below, stops here after the
        // context and job id are stored, so no job is opened and jobIsOpen stays false.
        if (jobObjectId == 0)
        return ;

        switch ( wizardId ) {

          case (int) UI.cWIZARD_ID.ARCHIVE_NOW :
          {
            // The base view is allocated only when GetView finds none, but the SELECT_ view is
            // allocated on every call. The local hContext now replaces the parameter as the handle
            // passed to DtbOpenJob.
            hContext = App.GetView ("BACKUP") ;
            if (hContext == 0)
              hContext = App.AllocateView ("BACKUP", Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_JOBS, 0) ;
            err = App.AllocateView ("SELECT_BACKUP", Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_JOBS_BACKUP, 0) ;
            viewName = "SELECT_BACKUP" ;
            break ;
          }

          case (int) UI.cWIZARD_ID.RESTORE_NOW :
          {
            hContext = App.GetView ("RESTORE") ;
            if (hContext == 0)
              hContext = App.AllocateView ("RESTORE", Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_JOBS_QUALIFY, 0) ;
            err = App.AllocateView ("SELECT_RESTORE", Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_JOBS_RESTORE , 0) ;
            viewName = "SELECT_RESTORE" ;
            break ;
          }

          case (int) UI.cWIZARD_ID.VERIFY_NOW :
          {
            hContext = App.GetView ("VERIFY") ;
            if (hContext == 0)
              hContext = App.AllocateView ("VERIFY", Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_JOBS_VERIFY, 0) ;
            err = App.AllocateView ("SELECT_VERIFY", Dtb.cDTB_VIEWTYPE.DTB_VIEWTYPE_JOBS_VERIFICATION, 0) ;
            viewName = "SELECT_VERIFY" ;
            break ;
          }

          default :
          {
            return ;
          }
       }

      // ViewState keeps the context passed in, not the view handle used to open the job.
      ViewState ["hContext"] = m_hContext ;

      err = Dtb.DtbOpenJob (hContext, m_jobObjectId, ref m_hSelectContext);

      // When App.Check flags the error, nothing below runs, so the select context and jobIsOpen
      // are not saved.
      if (App.Check (err))
          return ;

      jobIsOpen = true ;
      // Passes the select context to a sibling Media_Item, when the parent has one under that ID,
      // so both use the same open job.
      Media_Item m = (Media_Item) this.Parent.FindControl ("Media_Item") ;
      if (m != null)
          m.m_hSelectContext = m_hSelectContext ;

      ViewState ["jobIsOpen"] = jobIsOpen ;
      ViewState ["hSelectContext"] = m_hSelectContext ;
      // Also published in Session under SelectContext, outside this control's ViewState.
      Session ["SelectContext"] = m_hSelectContext ;

 	    ViewState ["hContext"] = m_hContext ;
 	    ViewState ["jobObjectId"] = m_jobObjectId ;
      ViewState ["viewName"] = viewName ;
  	}

	public int GetItemId ()
	    {
        return (int) Dtb.cDTB_PRPEXCHANGE.DTB_CHANGE_JOB_SELECT_FILE ;
	    }

  public string GetJobName()
  {
    return "";
  }

  /// <summary>
  /// Only an opened job is saved and then closed. A save error returns before the close, so the job
  /// stays open.
  /// </summary>
  public uint GetOptions ()
  {
    uint err = 0 ;

    if (jobIsOpen)
    {
      err =  Dtb.DtbSaveJob (m_hSelectContext);

      if (App.Check (err))
        return err ;

      err = Dtb.DtbCloseJob (m_hSelectContext) ;

      if (App.Check (err))
        return err ;
    }

    return 0 ;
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
