using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Svc=Backup.Svc;
using UI=Backup.UI;
using Dtb=Backup.Dtb;
using DtbLoader=Backup.DtbLoader;
using Microsoft.Web.UI.WebControls;

namespace Backup.Components {
	/// <summary>
	///		Summary description for ListView.
	/// </summary>
	public abstract class ListView : System.Web.UI.UserControl
	{
		private Global App;
		public Microsoft.Web.UI.WebControls.TreeView ListControl;
		public ComboView ComboView = null;
		public uint ViewRootObjectId = 0;
		public bool ViewEnableCheckBox = false;
		public string ViewName = null;
		public uint m_jobObjectId = 0; // target parent job object id
		public uint m_hContext = 0;
		public bool jobIsOpen = false;

		#region Menu/toolbar functions
		public void AddNode(int index, Dtb.cDTB_OBJECT obj)
		{
			// This function adds an node to the current ListControl.
			//
			// INPUTS
			//   index - The index of the item to be added.
			//   obj - The object that is to be added.
			//
			// RETURNS
			//   N/A
			//
			Microsoft.Web.UI.WebControls.TreeNode node = new Microsoft.Web.UI.WebControls.TreeNode();
			//---image
			node.Text = "";
            // An image is added when the 0x40000000 flag is clear; a second one when the
            // 0x00080000 flag marks offline media.
            if ((obj.flags & 0x40000000) == 0)
                node.Text = node.Text + "<img src=\"images/image_19.gif\" style=\"border-style:none;\">";
			//---offline media
			if ((obj.flags & 0x00080000) != 0)
				node.Text = node.Text + "<img src=\"images/image_22.gif\" style=\"border-style:none;\">";
			
			// The name is HTML-encoded because node text is rendered as markup next to the image
			// tags.
			node.Text = node.Text + HttpUtility.HtmlEncode(obj.name);;			
			node.Expandable =  Microsoft.Web.UI.WebControls.ExpandableValue.Auto;
			node.ID = obj.objectId.ToString();
			node.ImageUrl = ImageClass.GetImageUrl(obj.classId, obj.flags, true);
			node.CheckBox = ViewEnableCheckBox;
			// Either of the 0x03000000 bits shows the node as checked, but only when check boxes
			// are enabled for this view.
			if (node.CheckBox && (obj.flags & 0x03000000) != 0)
				node.Checked = true;
			this.ViewState["objectId"] = obj.objectId;
			ListControl.Nodes.Add(node);
		}
		
		
		public uint LoadObject(uint hContext, uint objectId)
		{
			// This function loads objects based on their object id.
			//
			// INPUTS
			//   hContext - The context of the passed object to load.
			//   objectId - The object id of the object to load.
			//
			// RETURNS
			//   Returns S_OK (0) if successful, an error code if otherwise.
			//
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			uint ret;
			ListControl.Nodes.Clear();
			//---set the item
			ret = Dtb.DtbGetChildObject(hContext, objectId, 2, obj);

			// NOT_FOUND means an empty view; it is returned as is without App.Check, so no error
			// is reported for it.
			if (ret == (uint)Svc.cTWERR_END)
				ret = ret; 
			else if (App.Check(ret, "ListView:112"))
				ret = ret;
			else {
				//---save the viewstate
				this.ViewState["objectId"] = obj.objectId;
				this.ViewState["objectName"] = obj.name;

				//---enum the children of the pass object to create the tree base for the list.
				int i = 0;
				// The first child is added before the next sibling is fetched, and the same object
				// buffer is reused, so each AddNode must copy what it needs before the next call
				// overwrites it.
				while (true) {
					AddNode(i++, obj);

					ret = Dtb.DtbGetNextObject(hContext, obj.objectId, 0, obj);
					if (ret == (uint)Svc.cTWERR_END) {
						ret = ret;
						break;
					}
					if (App.Check(ret, "ListView:148")) {
						ret = ret; 
						break;
					}
				}
			}
			return ret;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// this function executes when this page is instantiated
			App = (Global)Context.ApplicationInstance;
			
			//---set context if needed
			if (m_hContext == 0)
				m_hContext = App.GetView(ViewName);
			// Without a view context nothing is loaded and m_hContext is not saved to view state.
			if (m_hContext == 0)
				return;
			this.ViewState["m_hContext"] = m_hContext;
						
			if (!IsPostBack) {
				LoadObject(m_hContext, ViewRootObjectId);
				ListControl.Style["overflow"] = "auto";
			}
		}

		private void Page_PreRender(object sender, System.EventArgs e) {
			// Nothing is reloaded if Page_Load returned before storing the context, or when the
			// stored context differs from m_hContext (MarkItem swapped in a job context).
			if (this.ViewState["m_hContext"] == null) return;
			uint hasViewContext = (uint)this.ViewState["m_hContext"];
			if (hasViewContext != m_hContext) return;
			string selectedNode = ListControl.SelectedNodeIndex;
			if (selectedNode != "") {
				// The combo view's current item, not this list's own view state, decides what is
				// reloaded, so the list follows the tree's selection; the saved index is restored
				// only if the reloaded list still has that many nodes.
				LoadObject(hasViewContext, uint.Parse(this.ComboView.TreeView.GetCurrentItemId()));
				if (ListControl.Nodes.Count > Int32.Parse(selectedNode))
					ListControl.SelectedNodeIndex = selectedNode;
			}
		}
		
		private void Page_Unload(object sender, System.EventArgs e) {

		}

		private void CheckExpandParent(object sender, Microsoft.Web.UI.WebControls.TreeViewClickEventArgs e) {
		// This function is called when any item in the tree list viewer's
		//  root branch is click to be expanded or contracted. By design, SelectedIndex
		//  event is sent before the Expand or Collapse event. We use this qhen we track
		// highlighted node.
			Microsoft.Web.UI.WebControls.TreeView dtc = (Microsoft.Web.UI.WebControls.TreeView)sender; 
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			Microsoft.Web.UI.WebControls.TreeNode nTarget;			// Selected Node
			Microsoft.Web.UI.WebControls.TreeNode nParent;			
			int nodeCount;
			uint ret, targetBjectId = 0; 

			//---get node ID

			nTarget =  dtc.GetNodeFromIndex(e.Node);
			targetBjectId = uint.Parse(nTarget.ID);
			this.ViewState["objectId"] = targetBjectId;
			this.ComboView.ListView_SetObjectFocus(m_hContext, targetBjectId);
				
			ret = Dtb.DtbGetObject(m_hContext, targetBjectId, 0, obj); // Was a parent highlighed ?
			// Only objects with the 0x8 flag have children to mirror in the combo tree; others
			// just move the focus.
			if ((0x8 & obj.flags) == 0) // no nothing, we did not select a parent
				return; 
			
			nParent = ComboView.TreeView.TreeControl.GetNodeFromIndex(ComboView.TreeView.TreeControl.SelectedNodeIndex); 
			
			if (nTarget.ID == nParent.ID)
				return;  // we selected a node the same as the highlighted node, nothing to do.
			
			//---if we don't expend the children, select the node again
			if (!nParent.Expanded) {
				nParent.Expanded = true;
				ComboView.TreeView.LoadObject(nParent, m_hContext, uint.Parse(nParent.ID));
			}
			//---using just nodeIndex doesn't always work - the values get off.  We use the nodeID instead.
			Microsoft.Web.UI.WebControls.TreeNode n = new Microsoft.Web.UI.WebControls.TreeNode();
			// If no child matches, n stays at the last child searched, or a new empty node when
			// the parent has none.
			for (nodeCount = 0; nodeCount< nParent.Nodes.Count; nodeCount++) {
				n = nParent.Nodes[nodeCount];
				if (n.ID == nTarget.ID) {
					break;
				}
			}

            ComboView.TreeView.TreeControl.SelectedNodeIndex = n.GetNodeIndex();
			ComboView.TreeView.SaveCurrentItemId();
			this.ComboView.TreeView_SetObjectFocus(m_hContext, targetBjectId);
		}

		private void ListControl_Select(object sender, Microsoft.Web.UI.WebControls.TreeViewSelectEventArgs e) {
			// This function is called when any item in the tree list viewer is
			// clicked on.
			Microsoft.Web.UI.WebControls.TreeView dtc = (Microsoft.Web.UI.WebControls.TreeView)sender;
			TreeView tvMainTV = ComboView.TreeView;
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			Microsoft.Web.UI.WebControls.TreeNode n ;
			uint objectId = 0;
			uint hContext = 0;

			n = dtc.GetNodeFromIndex(e.NewNode);
			objectId = uint.Parse(n.ID);

			String dbg = Request["objectId"];

			this.ViewState["objectId"] = objectId;
			hContext = m_hContext;
			if (hContext == 0) 
				return;

			if (ComboView != null)
				ComboView.ListView_SetObjectFocus(hContext, objectId);
		}

		public string GetCurrentItemId() {
			return this.ViewState["objectId"].ToString();
		}

		private void ListControl_Check(object sender, Microsoft.Web.UI.WebControls.TreeViewClickEventArgs e) {
			// This function is called when a items in the tree list viewer's check box
			//  is checked or unchecked.
			//
			// INPUTS
			//   sender - The sending object.
			//   e - The arguments passed.
			//
			// RETURNS
			//	 Nothing
			//
			Microsoft.Web.UI.WebControls.TreeView dtc = (Microsoft.Web.UI.WebControls.TreeView)sender;
			Microsoft.Web.UI.WebControls.TreeNode n = null;
			bool isChecked = false;
			uint ret = 0;
			uint objectId = 0;
			n = dtc.GetNodeFromIndex(e.Node);
			isChecked = n.Checked;
			objectId = uint.Parse(n.ID);
			this.ViewState["objectId"] = objectId;
			// Marking also selects or deselects all children and walks the parents, then the combo
			// tree redraws its check boxes.
			ret = MarkItem(objectId, isChecked);
			App.Check(ret);
			ComboView.TreeView.UpdateCheckBoxes(); // force the tree to sync
		}

		protected uint MarkItem(uint objectId, bool isChecked) {
			// This function is called when an object in a context is to be marked.
			//
			// INPUTS
			//   objectId - The target parent job object id.
			//   isChecked - Indicates if the passed object is to be marked (checked) or not (unchecked)
			//
			// RETURNS
			//   S_OK (0) if successful
			//
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			uint hContext = 0;	// new context will be initialized in Open Job
			uint ret = 0;
			uint hReentrantContext = 0;
			hContext = m_hContext;
			if (hContext == 0) return((uint)Svc.cSVCERROR.OBJ_BAD_CONTEXT);
			if (jobIsOpen == false) {	// Create a internal job
				// The first mark opens a job on the view context and from then on m_hContext holds
				// the job context, so later marks reuse it while jobIsOpen is true.
				ret = Dtb.DtbOpenJob(hContext, m_jobObjectId, ref hReentrantContext);
				if (App.Check(ret)) return ret;
				jobIsOpen = true;
				m_hContext = hReentrantContext;// lightweight version - remember to close it.
			}
			else	// No new context needed.
				hReentrantContext = m_hContext;
	
				//---mark/unmark the item
			if (isChecked) ret = Dtb.DtbSelectObject(hReentrantContext, objectId, Dtb.DTB_PRORITY_VERYLOW);
			else ret = Dtb.DtbDeselectObject(hReentrantContext, objectId);

			// On any failure after a job was opened the job context is closed, but m_hContext and
			// jobIsOpen still refer to it.
			if (App.Check(ret)) {
				ret = Dtb.DtbCloseJob(hReentrantContext);
				return ret;
			}
	
			//--get the object and check if it has children
			ret = Dtb.DtbGetObject(hContext, objectId, Dtb.DTB_GETF_METRICS, obj);
			if (App.Check(ret)) {
				Dtb.DtbCloseJob(hReentrantContext);
				return ret; 
			}
			
			//---mark/unmark the children
			if (obj.childObjectId != uint.MaxValue)
				ret = SelectChildren(hReentrantContext, obj.objectId, isChecked);
			
			if (App.Check(ret)) {
				Dtb.DtbCloseJob(hReentrantContext);
				return ret;
			}
			
			//---mark/unmark the parents
			ret = SelectParents(hReentrantContext, obj.objectId, isChecked);
			if (App.Check(ret)) {
				ret = Dtb.DtbCloseJob(hReentrantContext);
				return ret;
			}
			
			App.Check(ret);
			
			if (ComboView != null)
				ComboView.ListView_SetObjectFocus(hReentrantContext, objectId); 
			App.Check(ret);
			return ret;
		}

		protected uint SelectChildren(uint hContext, uint rootObjectId, bool selected) {
			// This method selects or deselects all the children of a root object id.
			//
			// INPUTS
			//   hContext - The context of the object.
			//   rootObjectId - The object id of the root object.
			//   selected - Indicates if the children are to be selected or deselected.
			//
			// RETURNS
			//   S_OK (0) if successful
			//
			Dtb.cDTB_OBJECT childObj, lastObj;
			uint previousObjId;
			uint ret = 0;

			lastObj = new Dtb.cDTB_OBJECT();
			childObj = new Dtb.cDTB_OBJECT();
			ret = Dtb.DtbGetObject(hContext, rootObjectId, 0, lastObj);

			//---enum them and mark or unmark as required
			ret = Dtb.DtbGetChildObject(hContext, rootObjectId, 0, lastObj);
			// Only NOT_FOUND ends the walk; the results of select and deselect are overwritten by
			// the next lookup, so a failed mark on one child does not stop the others.
			while (ret != (uint)Svc.cTWERR_END) {
				if (selected)
					ret = Dtb.DtbSelectObject(hContext, lastObj.objectId, uint.MaxValue);
				else
					ret = Dtb.DtbDeselectObject(hContext, lastObj.objectId);

				previousObjId = lastObj.objectId;
				ret = Dtb.DtbGetNextObject(hContext, previousObjId, 0, lastObj);
			}
			// Reaching the end of the children is success, so 0 is returned for a normal finish.
			if (ret == (uint)Svc.cTWERR_END)
				return 0;
			else return ret;
		}

		protected uint SelectParents(uint hContext, uint rootObjectId, bool selected) {
			// This method selects or deselects all the parents of a root object id.
			//
			// INPUTS
			//   hContext - The context of the object.
			//   rootObjectId - The object id of the root object.
			//   selected - Indicates if the children are to be selected or deselected.
			//
			// RETURNS
			//   S_OK (0) if successful
			//
			Dtb.cDTB_OBJECT obj;
			uint ret = 0;
			
			obj = new Dtb.cDTB_OBJECT();
			ret = Dtb.DtbGetObject(hContext, rootObjectId, 0, obj);
			if (App.Check(ret))
				return ret;
			
			// Walks up until parentObjectId is uint.MaxValue, the root; setting the highlight bit
			// changes only the local copy, which the next lookup overwrites.
			while (obj.parentObjectId != uint.MaxValue) {
				uint previousObjId = obj.objectId;
				ret = Dtb.DtbGetParentObject(hContext, previousObjId, 0, obj);
				if (App.Check(ret)) {
					break;
				}
				//---this provides a highlight
				obj.flags |= 0x02000000;
			}
			return ret;
		}
		/// <summary>
		/// Set/SetCusom dimensions to current listbox
		/// </summary>
		/// <param name="newHeight"></param>
		public void SetHeight(int newHeight) {
			// Browsers other than Internet Explorer get the size as an inline style; IE uses the
			// control's own Height property.
			if ( Request.Browser.Browser != "IE") 
				ListControl.Style["height"] = newHeight.ToString();
			else 
				ListControl.Height = newHeight;
		}


        public void SetWidth(int newWidth) {
			if ( Request.Browser.Browser != "IE")
				ListControl.Style["width"] = newWidth.ToString();
			else
				ListControl.Width = newWidth;
		}
		#endregion

		#region Web Form Designer generated code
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
			ListControl.Expand += new ClickEventHandler(CheckExpandParent);
			ListControl.SelectedIndexChange += new SelectEventHandler(ListControl_Select);
			ListControl.Collapse += new ClickEventHandler(CheckExpandParent);
			ListControl.Check += new ClickEventHandler(ListControl_Check);
			this.Unload += new EventHandler(this.Page_Unload);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion

	}
}
