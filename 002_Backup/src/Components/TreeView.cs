/*
 * Shows a hierarchy of database objects as an expandable tree whose node IDs are object ids,
 * loading children only when a node is expanded and letting check boxes mark objects for a job.
 * Page_Load gets a view context and, on the first request, builds the root and expands it one
 * level or, for the DEVICE view, all the way down. Every expand, collapse, select or check stores
 * the object id in ViewState and, when ComboView is set, passes the focus to it. A check opens a
 * job on first use and swaps m_hContext to the job context. It then marks the object, its children
 * and its parents, and refreshes the check boxes from the stored flags.
 */
namespace Backup.Components
{
  using System;
  using System.Web;
  using System.Web.UI.WebControls;
  using System.Web.Caching;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using Microsoft.Web.UI.WebControls;

  /// <summary>
  ///		Summary description for TreeView.
  /// </summary>
  public abstract class TreeView : System.Web.UI.UserControl
  {
	/// <summary>
	/// Set from the request's application instance in Page_Load, so methods that call App.Check
	/// depend on Page_Load having run first.
	/// </summary>
	private Global App;

    /// <summary>
    /// Object id used as the tree's root and as the root node's ID.
    /// </summary>
    public uint ViewRootObjectId = 0;
    public bool ViewEnableCheckBox = false;
    /// <summary>
    /// When true, hidden objects are listed as children, as they are in the DEVICE view.
    /// </summary>
    public bool m_bStandAlone = false;
    /// <summary>
    /// Job that MarkItem opens on the first check.
    /// </summary>
    public uint m_jobObjectId = 0;
    /// <summary>
    /// Zero means no context yet: Page_Load then asks App.GetView, and handlers return early while
    /// it stays zero. After the first MarkItem it holds the job context instead of the view
    /// context.
    /// </summary>
    public uint m_hContext = 0;
    /// <summary>
    /// Set by MarkItem once the job is open, so later checks reuse m_hContext as the job context.
    /// </summary>
    public bool jobIsOpen = false;

    public Microsoft.Web.UI.WebControls.TreeView TreeControl;
    /// <summary>
    /// Optional; when set, it is told through TreeView_SetObjectFocus about each object that is
    /// selected, expanded, collapsed or checked.
    /// </summary>
    public ComboView ComboView;
    /// <summary>
    /// Name passed to App.GetView; the value "DEVICE" also changes how hidden objects and expansion
    /// are handled.
    /// </summary>
    public string ViewName;

    public Microsoft.Web.UI.WebControls.TreeNode m_currNode;

    // create a new tree node and add to parent at index
    public void AddNode(Microsoft.Web.UI.WebControls.TreeNode parent, 
      int index, Dtb.cDTB_OBJECT obj)
    {
      // Text holds HTML, so the icon markup is built first and the object name is HTML-encoded
      // before it is appended, which shows a name as plain text.
      Microsoft.Web.UI.WebControls.TreeNode node = new Microsoft.Web.UI.WebControls.TreeNode();

      node.Text = "";

      // if (not private flag)  
      //   add icon
      if ((obj.flags & Dtb.DTB_FLAG.DTB_OBJECT_FLAG_PRIVATE) == 0) 
        node.Text += "<img src=\"images/image_19.gif\" border=\"0\">";

      // if (mapped flag)
      //   add mapped icon
      if ((obj.flags & Dtb.DTB_FLAG.DTB_OBJECT_FLAG_MAPPED) != 0)
        node.Text += "<img src=\"images/image_22.gif\" border=\"0\">";

      // if (hidden flag)
      //   mark node as not expandable
      if ((obj.flags & Dtb.cEF_HIDDEN) != 0) 
		node.Expandable = ExpandableValue.False;
      else
		node.Expandable = ExpandableValue.True;

      // add object name
      node.Text += HttpUtility.HtmlEncode(obj.name);

      // set checkbox state (if checkbox is enabled)
      node.CheckBox = ViewEnableCheckBox;
      // The ID is the object id in decimal; the event handlers and the check box updates parse it
      // back with UInt32.Parse.
      node.ID = obj.objectId.ToString();
      node.ImageUrl = ImageClass.GetImageUrl(obj.classId, obj.flags, true);

      if (node.CheckBox)
      {
        // A new node starts unchecked, so only a set selection flag needs handling here.
        if ((obj.flags & (Dtb.cEF_OBJECT_SELECTED | Dtb.DTB_FLAG.DTB_OBJECT_FLAG_CLIENT_SELECTED)) != 0)
          node.Checked = true;
      }

      // Index is the position among the parent's children; callers pass 0, 1, 2 and so on to keep
      // database order.
      parent.Nodes.AddAt(index, node);
    }

    /// <summary>
    /// Adds a node for each child of objectId under parent, walking the siblings from the first
    /// child with DtbGetNextObject until a nonzero status comes back.
    /// </summary>
    public void LoadObject(Microsoft.Web.UI.WebControls.TreeNode parent, uint hContext, uint objectId)
    {
      // load each child sibling object
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
      // Counts only added nodes, so a skipped hidden object leaves no gap in the insert positions.
      int i = 0;

      uint status = Dtb.DtbGetChildObject(hContext, objectId, Dtb.DTB_FLAG.DTB_FLAG_INCLUDE_HIDDEN, obj);

      while (status == 0)
      {
        // outside stand-alone and device views hidden objects are not shown
        if (m_bStandAlone || (ViewName == "DEVICE"))
          AddNode(parent, i++, obj); 
        else if ((obj.flags & Dtb.cEF_HIDDEN) == 0) 
          AddNode(parent, i++, obj); // else don't display node
        status = Dtb.DtbGetNextObject(hContext, obj.objectId, 0, obj);
      }

      // cTWERR_END marks the normal end of the sibling list, so it becomes success before
      // App.Check; any other status is reported.
      if (status == Svc.cTWERR_END) status = 0;

      App.Check(status, "treeview:243");
    }

    private void Page_Load(object sender, System.EventArgs e)
    {
      uint status = 0;

      App = (Global)this.Context.ApplicationInstance;

      // A context set by the host is kept; otherwise the view's context is looked up by name.
      if (m_hContext == 0)
        m_hContext = App.GetView(ViewName);

      if(m_hContext == 0){
        return;
      }

      // The root is built only on the first request; postbacks change the tree through the Expand
      // and Collapse handlers.
      if (!IsPostBack)
      {
		Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();

		status = Dtb.DtbGetObject(m_hContext, ViewRootObjectId, 
		  Dtb.DTB_FLAG.DTB_FLAG_INCLUDE_HIDDEN, obj);

		switch(status)
		{
		  case Dtb.DTB_DB_STATUS.DTB_STATUS_OK:
			break;
		  // This status ends loading quietly with an empty tree, while any other failure releases
		  // the context before it is reported.
		  case Dtb.DTB_DB_STATUS.DTB_STATUS_INVALID_JOB_COUNT:
			return;
		  default:

			// if this failed, we would like to checkin the job
			Dtb.DtbReleaseContext(m_hContext);

			App.Check(status);
			return;
		}

		// add root
		Microsoft.Web.UI.WebControls.TreeNode node = new Microsoft.Web.UI.WebControls.TreeNode();
		node.Text = HttpUtility.HtmlEncode(obj.name);
		node.CheckBox = ViewEnableCheckBox;
		node.Expandable = ExpandableValue.False;
		node.ID = ViewRootObjectId.ToString();
		node.ImageUrl = ImageClass.GetImageUrl(obj.classId, obj.flags, true);
		
		// if current node's image is checked, set node checked
		if ((obj.flags & (Dtb.cEF_OBJECT_SELECTED | Dtb.DTB_FLAG.DTB_OBJECT_FLAG_CLIENT_SELECTED)) != 0)
		  node.Checked = true;


		TreeControl.Nodes.Add(node);
		// Seeds the current item with the root, so GetCurrentItemId has a value before any tree
		// event.
		ViewState["objectId"] = obj.objectId;
			
		// fully expand device view
		if (ViewName == "DEVICE")
		  ExpandAllNodes(node);
		else
		  ExpandNode(node);

		TreeControl.Style["overflow"] = "auto";
      }
    }

    private void Page_Unload(object sender, System.EventArgs e)
    {
    }


    // this method is to put a -/+ expander in front of the image.
    // when the node is collapsed, remove its children.
    private void TreeControl_Collapse(object sender, TreeViewClickEventArgs e)
    {
      // A collapsed node loses its children, so the next Expand can load them fresh from index 0
      // without duplicating nodes.
      Microsoft.Web.UI.WebControls.TreeView treeView = (Microsoft.Web.UI.WebControls.TreeView)sender;
      Microsoft.Web.UI.WebControls.TreeNode node;
      uint selectObjectId = 0;
      uint hContext = 0;

      node = treeView.GetNodeFromIndex(e.Node);
      selectObjectId = UInt32.Parse(node.ID);
      ViewState["objectId"] = selectObjectId;

      hContext = m_hContext;
      // With no context the id is still recorded, but neither the selection nor the children
      // change.
      if(hContext == 0) return;
         
      // update application selected node
      treeView.SelectedNodeIndex = e.Node;

      if(ComboView != null)
        ComboView.TreeView_SetObjectFocus(hContext, selectObjectId);

      // remove children
      node.Nodes.Clear();
    }

    /// <summary>
    /// Children are read from the database on every expand, so they show the current names and
    /// flags.
    /// </summary>
    private void TreeControl_Expand(object sender, TreeViewClickEventArgs e)
    {
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();

      Microsoft.Web.UI.WebControls.TreeView treeView = (Microsoft.Web.UI.WebControls.TreeView)sender;
      Microsoft.Web.UI.WebControls.TreeNode node;
      uint status = 0;
      uint hContext = 0;
      uint selectObjectId = 0;

      node = treeView.GetNodeFromIndex(e.Node);
      selectObjectId = UInt32.Parse(node.ID);
      ViewState["objectId"] = selectObjectId;

      hContext = m_hContext;
      if(hContext == 0) return;
         
      // update application selected node
      treeView.SelectedNodeIndex = e.Node;

      if(ComboView != null)
        ComboView.TreeView_SetObjectFocus(hContext, selectObjectId);
      
      // expand all children of node
      LoadObject(node, hContext, selectObjectId);
    }
 
    /// <summary>
    /// The control has already moved the selection, so only the current item and ComboView are
    /// updated.
    /// </summary>
    private void TreeControl_Select(object sender, TreeViewSelectEventArgs e)
    {
      Microsoft.Web.UI.WebControls.TreeView treeView;
      uint selectObjectId = 0;
      uint hContext = 0;

      treeView = (Microsoft.Web.UI.WebControls.TreeView)sender;
      Microsoft.Web.UI.WebControls.TreeNode node = treeView.GetNodeFromIndex(e.NewNode);
      selectObjectId = UInt32.Parse(node.ID);
      ViewState["objectId"] = selectObjectId;

      hContext = m_hContext;
      if(hContext == 0) return;

      if(ComboView != null)
        ComboView.TreeView_SetObjectFocus(hContext, selectObjectId);
    }

    /// <summary>
    /// The stored value is a uint from the handlers or a string from SaveCurrentItemId; ToString
    /// gives the same decimal id for both.
    /// </summary>
    public string GetCurrentItemId()
    {
      return ViewState["objectId"].ToString();
    }


    /// <summary>
    /// Takes the id from the node now selected in TreeControl rather than from the last tree event.
    /// </summary>
    public void SaveCurrentItemId()
    {
      Microsoft.Web.UI.WebControls.TreeNode node = TreeControl.GetNodeFromIndex(TreeControl.SelectedNodeIndex);
      ViewState["objectId"] = node.ID;
    }


    // on check event, find selected node and tell twLib to mark node.  update checkboxes
    private void TreeControl_Check(object sender, TreeViewClickEventArgs e)
    {
      Microsoft.Web.UI.WebControls.TreeView treeView = (Microsoft.Web.UI.WebControls.TreeView)sender;
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
      Microsoft.Web.UI.WebControls.TreeNode node = null;
      bool isChecked = false;
      uint selectObjectId = 0;
      uint status = 0;

      node = treeView.GetNodeFromIndex(e.Node);
      isChecked = node.Checked;
         
      // update application selected node
      treeView.SelectedNodeIndex = e.Node;
      // SelectedNodeIndex is set just above because UpdateCheckBoxes starts from the selected
      // node.
      selectObjectId = UInt32.Parse(node.ID);
      ViewState["objectId"] = selectObjectId;
         
      status = MarkItem(selectObjectId, isChecked);
      App.Check(status, "treeview:638");

      // All check boxes around the node are recomputed from database flags, because marking one
      // object also changes its children and parents.
      UpdateCheckBoxes();
    }

    //-------------------------------------------------------------------------
    // mark the current item's children if those children are not item ASPs
    protected uint MarkItem(uint objectId, bool isChecked)
    {
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
      uint hContext;
      uint status = 0;
      uint hJobContext = 0;

      hContext = App.GetView(ViewName);
      // Returns 1 without touching the database when the view has no context.
      if (hContext == 0) return 1;

      // The first mark opens the job, and from then on m_hContext is the job context, which the
      // check box updates also read; later marks reuse it.
      if (!jobIsOpen)
      {
        status = Dtb.DtbOpenJob(hContext, m_jobObjectId, ref hJobContext);
        if (App.Check(status, "treeview:686"))
	      return status;

        jobIsOpen = true;
        m_hContext = hJobContext;
      }
      else
      {
        hJobContext = m_hContext;
      }

      if (isChecked) 
        status = Dtb.DtbSelectObject(hJobContext, objectId, Dtb.DTB_CLASSID.DTB_CLASSID_ANY);
      else 
        status = Dtb.DtbDeselectObject(hJobContext, objectId);

	  // On a failure after the job is open, the job is closed and the close status is returned in
	  // place of the failing one.
	  if (App.Check(status, "treeview:721")){
        status = Dtb.DtbCloseJob(hJobContext);
	    return status;
	  }

	  // Flags and the child link are read through the view context, not the job context.
	  status = Dtb.DtbGetObject(hContext, objectId ,Dtb.DTB_FLAG.DTB_FLAG_INCLUDE_HIDDEN, obj);
 	  
	  if (App.Check(status, "treeview:735")){
        status = Dtb.DtbCloseJob(hJobContext);
	    return status;
	  }
 	  
	  // select or deselect all objects under this point
	  if (obj.childObjectId != Svc.cNULLID)
	  {
	    // select all children and their parents
	    status = SelectChildren(hJobContext, obj.objectId, isChecked);
	  }

	  if(App.Check(status, "treeview:749")){
        status = Dtb.DtbCloseJob(hJobContext);
	    return status;
	  }

	  // walk the parents of the object
	  status = SelectParents(hJobContext, obj.objectId, isChecked);
	  if (App.Check(status, "treeview:763")){
        status = Dtb.DtbCloseJob(hJobContext);
	    return status;
	  }

	  App.Check(status, "treeview:772");

	  if(ComboView != null)
	    ComboView.TreeView_SetObjectFocus(hJobContext, objectId);

	  App.Check(status, "treeview:783");
 	  
      return status;
    }

    
	//-------------------------------------------------------------------------
	// select children: loop thru items and select all children
	protected uint SelectChildren(uint hContext, uint rootObjectId, bool selected)
	{
	  Dtb.cDTB_OBJECT often;
	  Dtb.cDTB_OBJECT listobj = new Dtb.cDTB_OBJECT();
 	  
	  often = new Dtb.cDTB_OBJECT();
	  uint status = 0;

	  // Applies the same select or deselect to each direct child of rootObjectId and stops when
	  // DtbGetNextObject reports cTWERR_END, which is returned as success.
	  status = Dtb.DtbGetChildObject(hContext, rootObjectId, 
	    0, listobj);

	  while (status != Svc.cTWERR_END)
	  {
		if (selected)
		  status = Dtb.DtbSelectObject(hContext, listobj.objectId, Dtb.DTB_CLASSID.DTB_CLASSID_ANY);
		else
		  status = Dtb.DtbDeselectObject(hContext, listobj.objectId);

		status = Dtb.DtbGetNextObject(hContext, listobj.objectId, 
		  0, listobj);
	  }

	  if (status == Svc.cTWERR_END) return 0;		
	  return status;
	}

	//-------------------------------------------------------------------------
	// Select Parents - walks the PARENT chain from the current node up to
	// the root and sets a selection flag on each cached parent object.
	protected uint SelectParents(uint hContext, uint rootObjectId, bool selected)
	{
	  Dtb.cDTB_OBJECT childobj = new Dtb.cDTB_OBJECT();
	  uint status = 0;
 	  
	  status = Dtb.DtbGetObject(hContext, rootObjectId, 
	    0, childobj);
	  
	  if (App.Check(status, "treeview:666")) return status;
 	  
	  // Climbs one parent per pass until it reaches an object with no parent; a failed lookup
	  // stops the walk and its status is returned.
	  while (childobj.parentObjectId != Svc.cNULLID)
	  {
		status = Dtb.DtbGetParentObject(hContext, childobj.objectId, 
		  0, childobj);

		if (App.Check(status, "treeview:801")){
		  break;
		}
		
		// No API required. Just updating the cached DTB object. 
		childobj.flags |= 0x02000000;
	  }
	  return status;
	}


    /// <summary>
    /// Visits only nodes already loaded in the tree; each check box follows the object's selected
    /// flags read through m_hContext.
    /// </summary>
    public void UpdateChildCheckBoxes(uint hContext, Microsoft.Web.UI.WebControls.TreeNode startNode)
    {
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
      Microsoft.Web.UI.WebControls.TreeNode tmpNode = startNode;
      int i;
      uint status = Dtb.DtbGetObject(m_hContext, UInt32.Parse(tmpNode.ID), 0, obj);
      if ((obj.flags & 
        (Dtb.cEF_OBJECT_SELECTED | Dtb.DTB_FLAG.DTB_OBJECT_FLAG_CLIENT_SELECTED)) == 0)
        tmpNode.Checked = false;
      else
        tmpNode.Checked = true;

      // update nodes underneath this node
      for (i = 0; i < tmpNode.Nodes.Count; i++)
        UpdateChildCheckBoxes(hContext, tmpNode.Nodes[i]);
    }

    public void UpdateParentCheckBoxes(Microsoft.Web.UI.WebControls.TreeNode activeNode)
    {
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
      string ind;
      uint status;
      int period;

      // Get the current node.
      ind = activeNode.GetNodeIndex();
      // Node indexes are dot-separated positions, so cutting at the last dot gives the parent:
      // from 0.2.1 the loop visits 0.2 and then 0, and it stops when the root's index has no dot.
      period = ind.LastIndexOf(".");

      // Check each parent of the current node to make sure it's checkbox is handled correctly
      while (period != -1)
      {
        ind = ind.Remove(period, (ind.Length - period));
        activeNode = TreeControl.GetNodeFromIndex(ind);

        status = Dtb.DtbGetObject(m_hContext, UInt32.Parse(activeNode.ID), 0, obj);
        if ((obj.flags & 
          (Dtb.cEF_OBJECT_SELECTED | Dtb.DTB_FLAG.DTB_OBJECT_FLAG_CLIENT_SELECTED)) == 0)
          activeNode.Checked = false;
        else
          activeNode.Checked = true;

        // move to the next parent index
        ind = activeNode.GetNodeIndex();
        period = ind.LastIndexOf(".");
      }
    }

    public void UpdateCheckBoxes()
    {
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
      // Starts from the selected node, so callers set SelectedNodeIndex first.
      Microsoft.Web.UI.WebControls.TreeNode activeNode = TreeControl.GetNodeFromIndex(TreeControl.SelectedNodeIndex);

      UpdateParentCheckBoxes(activeNode);       
      UpdateChildCheckBoxes(m_hContext, activeNode);
    }

    private void ExpandNode(Microsoft.Web.UI.WebControls.TreeNode startNode)
    {
      Dtb.cDTB_OBJECT objOne = new Dtb.cDTB_OBJECT();
      Dtb.cDTB_OBJECT objTwo = new Dtb.cDTB_OBJECT();
      int j;

      // already expanded, so stop expanding nodes
      if (startNode.Expanded)
        return;

      // A status of 1 for the first child goes to App.Check as success; with any nonzero status
      // the node stays unexpanded and gets no children.
      uint status = Dtb.DtbGetChildObject(m_hContext, UInt32.Parse(startNode.ID), 
        0, objTwo);
      if (status != 0)
      {
        if (status == 1)
          status = 0;
        App.Check(status, "treeview: 1001");
      }
      else
      {
        // Marked before the children are added, so ExpandAllNodes and a second ExpandNode call
        // stop here.
        startNode.Expanded = true;
        j = 0;
        while (status == 0)
        {
          AddNode(startNode, j, objTwo);
          j++;
          status = Dtb.DtbGetNextObject(m_hContext, objTwo.objectId, 
            0, objTwo);
        }
      }
    }

    /// <summary>
    /// Recurses depth first through the whole subtree; a node that is already expanded is skipped
    /// together with its descendants.
    /// </summary>
    private void ExpandAllNodes(Microsoft.Web.UI.WebControls.TreeNode startNode)
    {
      int k;

      // already expanded, so stop expanding nodes
      if (startNode.Expanded)
        return;

      ExpandNode(startNode);
      
      for (k = 0; k < startNode.Nodes.Count; k++)
        ExpandAllNodes(startNode.Nodes[k]);
    }

    public void SetHeight(int newHeight)
    {
      // Browsers other than IE get the size as a CSS style; IE gets it through the control's
      // Height property.
      if(Request.Browser.Browser != "IE")
        TreeControl.Style["height"] = newHeight.ToString();
      else
        TreeControl.Height = newHeight;
 
    }

    public void SetWidth(int newWidth)
    {
      // Same browser split as SetHeight, applied to the width.
      if(Request.Browser.Browser != "IE")
        TreeControl.Style["width"] = newWidth.ToString();
      else
	    TreeControl.Width = newWidth;   
    }

    #region Web Form Designer generated code
    override protected void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP+ Designer.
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
      this.TreeControl.Expand += 
		new Microsoft.Web.UI.WebControls.ClickEventHandler(this.TreeControl_Expand);
      this.TreeControl.SelectedIndexChange += 
		new Microsoft.Web.UI.WebControls.SelectEventHandler(this.TreeControl_Select);
      this.TreeControl.Collapse += 
		new Microsoft.Web.UI.WebControls.ClickEventHandler(this.TreeControl_Collapse);
      this.TreeControl.Check += 
		new Microsoft.Web.UI.WebControls.ClickEventHandler(this.TreeControl_Check);
      this.Unload += new System.EventHandler(this.Page_Unload);
      this.Load += new System.EventHandler(this.Page_Load);
    }
	#endregion
  }
}
