/*
 * A wizard step that shows media content in a ComboView, filtered by the media picked in a sibling
 * Media_Item. SetOptions builds a default filter and saves the context, job id and view name in
 * ViewState, and the filter in Session. Page_Load restores these on each request and hands them to
 * the tree and list views. On pre-render, RefreshView compares the media id in the filter with the
 * sibling's current choice. When they differ, it queries the view again and reloads the root.
 * GetOptions sets a restoreQuery flag that stops any later refresh.
 */
using static Backup.Dtb;
using Microsoft.Web.UI.WebControls;
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
namespace Backup.wizards {
	public abstract class Content_Item : System.Web.UI.UserControl, Backup.wizards.Wizard_Item {

    protected ComboView contentList;

    protected Backup.Global App;
    /// <summary>
    /// SetOptions replaces this default with "MEDIA", and that value is what Page_Load restores.
    /// </summary>
    public string viewName = "DATABASE";
    public uint   viewRootObjectId = 0;
    public bool   viewEnableCheckBox = false;
    public uint   m_jobObjectId = 0;
    protected uint m_hContext = 0;
		protected uint					m_hSelectContext = 0;
    protected bool jobIsOpen = false;
    protected Dtb.cDTB_FILTER m_filter;
    protected	uint								m_parentsScanned = 0;
    public bool mediaHasChanged = false;
    protected bool treeIsUpdated;

    private void Page_Load(object sender, System.EventArgs e) {

      // Each early return leaves contentList unset for this request. Until SetOptions has stored
      // state, no view is set up.
      if (ViewState["hContext"] == null) return;
      m_hContext          = (uint)ViewState["hContext"];
      if (ViewState["jobObjectId"] == null) return;
      m_jobObjectId       = (uint)ViewState["jobObjectId"];
      if (ViewState["viewName"] == null) return;
      viewName            = (string)ViewState["viewName"];
      if (Session["filter"] == null) return;
      m_filter            = (cDTB_FILTER)Session["filter"];
			// App is set only after the filter has been found. The m_filter null check in
			// RefreshView therefore also keeps App.Check from running with App unset, unless
			// SetOptions ran in the same request.
			App                 = (Global)Context.ApplicationInstance;
      // This overwrites the field on every load with 4294967292 (uint.MaxValue - 3), so the
      // initial 0 never reaches contentList.
      viewRootObjectId    = 4294967292u;  

      contentList.ViewName                        = viewName;
      contentList.ViewRootObjectId                = viewRootObjectId;
      contentList.ViewEnableCheckBox              = viewEnableCheckBox;
      contentList.TreeView.m_jobObjectId          = m_jobObjectId;
      contentList.TreeView.m_hContext             = m_hContext;
      contentList.TreeView.jobIsOpen              = jobIsOpen;
		  contentList.TreeView.SetHeight(200);
      contentList.ListView.m_jobObjectId          = m_jobObjectId;
      contentList.ListView.m_hContext             = m_hContext;
      contentList.ListView.jobIsOpen              = jobIsOpen;
		  contentList.ListView.SetHeight(200);
    }

    private void Page_PreRender(object sender, System.EventArgs e) {
      RefreshView();
    }

    public void RefreshView() {
      Microsoft.Web.UI.WebControls.TreeNode rootNode;
      // If there is no sibling control with the id "Media_Item", the view is never refreshed.
      Media_Item media = (Media_Item) Parent.FindControl("Media_Item");
      if (media == null) return;
      if (ViewState["restoreQuery"] != null && (bool)ViewState["restoreQuery"]) return;

      if (m_filter == null) return;
      // Only the first media id is compared. When it already equals the selection, the requery and
      // reload are skipped, so the tree is not rebuilt on every pre-render.
      if (m_filter.mediaObjectId[0] == media.GetOptions()) return;
      rootNode = contentList.TreeView.TreeControl.Nodes[0];
      rootNode.Nodes.Clear();
      rootNode.Expanded = false;
      cDTB_VIEWTYPE viewType = cDTB_VIEWTYPE.cVT_DATABASE;
      Dtb.DtbGetViewType(m_hContext, ref viewType);
      Dtb.DtbSetDefaultFilter(viewType, m_filter);
      // This is assigned after the default reset. The query then gets the selected media, and the
      // next RefreshView compares against the same value.
      m_filter.mediaObjectId[0] = media.GetOptions();
      DtbCallBacks.ViewQueryDelegate qf = new DtbCallBacks.ViewQueryDelegate(ViewQueryCallback);
      uint errorCode = DtbCallBacks.CallDtbSetViewQuery(m_hContext, m_filter, qf, 0);
      // A result of 1 counts as success, the same as 0.
      if (errorCode == 1) errorCode = 0;
      // When App.Check returns true, the method stops here and the root stays cleared and
      // collapsed.
      if (App.Check(errorCode)) return;
      // The root cannot be expanded by the user, so its children are fetched again here under the
      // new filter, and the focus moves to the root so the list shows them too.
      contentList.TreeView.LoadObject(rootNode, m_hContext, uint.Parse(rootNode.ID));
      rootNode.Expanded = true;
      contentList.TreeView_SetObjectFocus(m_hContext, uint.Parse(rootNode.ID));
      treeIsUpdated = true;
      ViewState["listIsFiltered"] = true;
    }

    /// <summary>
    /// The query calls this with the number of parents scanned. The count is kept in
    /// m_parentsScanned, and the callback always returns 0.
    /// </summary>
    public uint ViewQueryCallback(uint parentsScanned, uint other) {
      m_parentsScanned     = parentsScanned;
      return 0;
    }

    public int GetItemId() {
      return 9;
    }
		public string GetJobName() {
      return "" ;
    }

    /// <summary>
    /// This resets the filter to the view's default and applies it. It then sets restoreQuery, so
    /// from that point RefreshView returns before changing the tree.
    /// </summary>
    public uint GetOptions() {
      cDTB_VIEWTYPE					viewType = cDTB_VIEWTYPE.cVT_DATABASE;
      Dtb.DtbGetViewType(m_hContext, ref viewType);
      Dtb.DtbSetDefaultFilter(viewType, m_filter);

      DtbCallBacks.ViewQueryDelegate qf = new DtbCallBacks.ViewQueryDelegate(ViewQueryCallback);
      uint errorCode = DtbCallBacks.CallDtbSetViewQuery(m_hContext, m_filter, qf, 0);
      if (errorCode == 1) errorCode = 0;
      if (App.Check(errorCode)) return errorCode;
      ViewState["restoreQuery"] = true;
      return 0;
    }

    public void SetOptions(uint hContext, uint wizardId, uint jobObjectId) {

      App = (Global)Context.ApplicationInstance;
      cDTB_VIEWTYPE viewType = cDTB_VIEWTYPE.cVT_DATABASE;
      m_filter                  = new cDTB_FILTER();
      m_hContext                = hContext;
			m_jobObjectId             = jobObjectId;
      viewName                  = "MEDIA";

			ViewState["hContext"]     = m_hContext;
			ViewState["jobObjectId"]  = m_jobObjectId;
			ViewState["viewName"]     = viewName;
      Dtb.DtbGetViewType(m_hContext, ref viewType);
      Dtb.DtbSetDefaultFilter(viewType, m_filter);
      Session["filter"] = m_filter;
		}


    override protected void OnInit(EventArgs e) {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent() {    

      this.Load       += new System.EventHandler(this.Page_Load);
      this.PreRender  += new System.EventHandler(this.Page_PreRender);
    }
  }
}
