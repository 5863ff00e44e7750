/*
 * A wizard step that shows the media tree on its own and reports the item picked in it. Page_Load
 * restores the context and ids from ViewState and allocates a "MEDIA" view on every request. It
 * hands that view to the tree, then puts the saved context back into m_hContext. SetOptions saves
 * the context and the job object id. GetOptions returns the id of the tree's current item, which
 * Content_Item compares against its filter.
 */
using Microsoft.Web.UI.WebControls;
using static Backup.Dtb;
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
namespace Backup.wizards {
	public abstract class Media_Item : System.Web.UI.UserControl, Backup.wizards.Wizard_Item {

		protected System.Web.UI.WebControls.Literal XltWizMediaNote;
		protected System.Web.UI.WebControls.Literal XltWizMediaNote2;
		public bool										viewEnableCheckBox = false;
		protected Backup.Components.TreeView	mediaList;
		
		private uint									m_hContext = 0;
		public	uint									m_hSelectContext = 0;
		public uint										m_objectId = 0;
		public string									viewName;
		public uint										viewRootObjectId;
		private	uint									m_parentsScanned = 0;
		Backup.Global									m_App;

		private void Page_Load(object sender, System.EventArgs e) {

			viewName															= "MEDIA";
			m_App																	= (Global)Context.ApplicationInstance;
			if (ViewState["hContext"] != null)
				m_hContext													= (uint)ViewState["hContext"];
			if (ViewState["hSelectContext"] != null)
				m_hSelectContext										= (uint)ViewState["hSelectContext"];
			if (ViewState["objectId"] != null)
				m_objectId													= (uint)ViewState["objectId"];
			
			// The tree always gets the context allocated here. The saved value that replaces
			// m_hContext below does not reach mediaList.
			m_hContext														= m_App.AllocateView(viewName, cDTB_VIEWTYPE.DTB_VIEW_JOBTABLE, 0);
			mediaList.ViewName										= viewName;
			mediaList.ViewRootObjectId						= 0;
			mediaList.ViewEnableCheckBox					= viewEnableCheckBox;
			mediaList.m_bStandAlone								= true;
			mediaList.m_jobObjectId								= m_objectId;
			mediaList.m_hContext									= m_hContext;
			mediaList.SetHeight(200);

			// The saved context from SetOptions replaces the allocated one in this field only.
			if (ViewState["hContext"] != null)
				m_hContext													= (uint)ViewState["hContext"];

			
			if (IsPostBack == false) {
				mediaList.m_bStandAlone	= true;
				XltWizMediaNote.Text		= UI.Message(UI.cMSGID.IDM_WIZ_CREATE_MEDIA_NOTE);
				}
	
				
			}

		/// <summary>
		/// The count of parents scanned is kept in m_parentsScanned, and the callback always
		/// returns 0.
		/// </summary>
		public uint ViewQueryCallback(uint parentsScanned, uint other) {
			m_parentsScanned     = parentsScanned;
			return 0;
		}

		/// <summary>
		/// This parses the new node's ID as the object id and keeps it in ViewState, so it lasts
		/// across postbacks.
		/// </summary>
		private void SetViewQuery(object sender, Microsoft.Web.UI.WebControls.TreeViewSelectEventArgs e) {
		  Microsoft.Web.UI.WebControls.TreeView treeView = (Microsoft.Web.UI.WebControls.TreeView)sender;

		  Microsoft.Web.UI.WebControls.TreeNode newNode
				= treeView.GetNodeFromIndex(e.NewNode);

			m_objectId							= uint.Parse(newNode.ID);
			ViewState["objectId"]		= m_objectId;
		}

		public int GetItemId() {
			return 8;
			}
		public string GetJobName() {
			return "" ;
			}

		public void SetOptions(uint hContext, uint wizardId, uint jobObjectId) {
			m_hContext							= hContext;
			ViewState["hContext"]		= m_hContext;
			m_objectId							= jobObjectId;
			ViewState["objectId"]		= m_objectId;
			}

		public uint GetOptions() {
			// uint.Parse throws if the tree's current item id is null or not a number.
			return uint.Parse(mediaList.GetCurrentItemId());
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
