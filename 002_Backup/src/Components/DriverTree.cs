/*
 * Shows a job's database objects as a tree that is filled lazily when nodes are expanded. On the
 * first request Page_Load reads the job object as the single root node and saves the root id, job
 * id, context handle and view name in ViewState; post-backs restore only the root id. Expanding
 * the root replaces its children with ten fixed category nodes whose IDs are class numbers.
 * Expanding any other node walks the children of the root's first child and keeps those BeTreeItem
 * accepts for that node's ID. LoadObject is a separate filler that walks a child/next chain under
 * any object.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

namespace Backup.Components
{
	public struct DriverInfo
	{
		public uint classType;
		public string objectName;
		public DriverInfo( uint inputClassType, string inputObjectName )
		{
			classType	= inputClassType;
			objectName	= inputObjectName;
		}
	}

	public abstract class DriverTree : System.Web.UI.UserControl
	{
		public uint			viewRootObjectId		= 0;
		public uint			m_jobObjectId			= 0;
		public string		viewName;
		public uint			m_hContext				= 0;
		public bool			viewEnableCheckBox;
		public bool			m_bStandAlone			= true;

		protected Global				m_App;
		protected Microsoft.Web.UI.WebControls.TreeView		xtvDriverTree;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Any zero id or an empty view name leaves the tree empty.
			if( viewRootObjectId == 0 || m_jobObjectId == 0 || viewRootObjectId == 0 || viewName.Length == 0 )
			{
				return;
			}

			m_App = (Global)Context.ApplicationInstance;

			if (!IsPostBack) 
			{
				Dtb.cDTB_OBJECT viewObject	= new Dtb.cDTB_OBJECT();
				// The caller's root id only passes the check above; the tree is actually rooted at
				// the job object.
				viewRootObjectId			= m_jobObjectId;
				ViewState["viewRootObjectId"]	= viewRootObjectId;
				ViewState["jobObjectId"]		= m_jobObjectId;
				ViewState["hContext"]			= m_hContext;

				ViewState["view"]				= viewName;

				uint uRet	= Dtb.DtbGetObject( m_hContext, viewRootObjectId, (uint)Dtb.cDTB_GET_BASE_OBJECT.DTB_GET_BASE_OBJECT_GLOBAL, viewObject );

				// When Check returns true the lookup is treated as failed: the context handle is
				// released and no root node is built.
				if( m_App.Check( uRet, "DriverTree:121" ) )
				{
					Dtb.DtbReleaseContext( m_hContext );
				}
				else
				{
					// Create the Driver Tree Startup Root Node.
					TreeNode newNode	= new TreeNode();
					newNode.Text		= viewObject.name;
					newNode.CheckBox	= viewEnableCheckBox;
					// Always-expandable nodes show an expander before any children exist, which is
					// what triggers xtvDriverTree_Expand.
					newNode.Expandable	= ExpandableValue.Always;
					newNode.ID			= viewRootObjectId.ToString();
					newNode.ImageUrl	= ImageClass.GetImageUrl( viewObject.classId, viewObject.flags, true );

					xtvDriverTree.Nodes.Add( newNode );

					WebColors	webColors	= new WebColors( m_App );

					// Set TreeView initial style of rows
					xtvDriverTree.BorderColor	= webColors.GetDefaultBorderColor();
												
					ViewState["objectId"]	= viewObject.objectId;
				}
			} 
			else 
			{
				// With no saved root id the method returns, and the field keeps whatever value the
				// page assigned.
				if( ViewState["viewRootObjectId"] == null ) return;
				viewRootObjectId	= (uint)ViewState["viewRootObjectId"];
			}
		}
		/// <summary>
		/// Sub-clients, archive groups and clients are accepted under any node. Other objects are
		/// accepted only when their class number equals objectId, which matches category nodes
		/// whose ID is a class number. Expanding the media-set category keeps media-set objects.
		/// </summary>
		protected bool BeTreeItem( uint objectId, Dtb.cDTB_OBJECT pObject )
		{
			if( (int)pObject.classId == (int)Dtb.cDTB_CLASS.DTB_CLASS_SUBCLIENT )
				return true;
			else if( (int)pObject.classId == (int)Dtb.cDTB_CLASS.DTB_CLASS_ARCHIVEGROUP ||
				(int)pObject.classId == (int)Dtb.cDTB_CLASS.DTB_CLASS_CLIENT )
				return true;
			else if( objectId == (uint)pObject.classId )
				return true;
			else
				return false;
		}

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
			this.xtvDriverTree.Expand += new Microsoft.Web.UI.WebControls.ClickEventHandler(this.xtvDriverTree_Expand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void xtvDriverTree_Expand(object sender, Microsoft.Web.UI.WebControls.TreeViewClickEventArgs e)
		{

			Dtb.cDTB_OBJECT firstChildObject	= new Dtb.cDTB_OBJECT();

			Microsoft.Web.UI.WebControls.TreeView dt	= (Microsoft.Web.UI.WebControls.TreeView)sender;
			TreeNode parentNode	= dt.GetNodeFromIndex(e.Node);

			bool mBreakFlag	= false;
						
			int childIndex	= 0;
			
			uint hContext	= 0;
			uint ResultCode	= 0;

			// Category nodes carry class numbers as IDs and object nodes carry object ids, so this
			// value means either, depending on the node.
			uint selectedTreeNode	= uint.Parse(parentNode.ID);

			ViewState["objectId"]	= selectedTreeNode;

			// Get the Context.
			hContext	= m_App.GetView( "DATABASE" );
			// The context comes from the application's "DATABASE" view rather than m_hContext;
			// zero leaves the node unchanged.
			if( hContext == 0 ) return;

			// Display root object first.
			if( selectedTreeNode == viewRootObjectId )
			{
				// Clearing first keeps repeated expansions from stacking duplicate categories.
				parentNode.Nodes.Clear();
				ResultCode	= CreateRootItems( parentNode, hContext, selectedTreeNode );
			}
			else
			{
				// Walks the children of the first child of the root and stops after the one whose
				// nextObjectId is uint.MaxValue; the result codes are not checked, so a failed lookup
				// would repeat the same object.
				ResultCode	= Dtb.DtbGetObject( hContext, viewRootObjectId, (uint)Dtb.cDTB_GETOPTION_NONE, firstChildObject );

				ResultCode	= Dtb.DtbGetObject( hContext, firstChildObject.childObjectId, (uint)Dtb.cDTB_GETOPTION_NONE, firstChildObject );

				parentNode.Nodes.Clear();
				
				// The same object instance is refilled for each sibling, so AddNode must copy what
				// it needs, which it does into a new TreeNode.
				while( !mBreakFlag )
				{
					// Add items only if it's the item type we're concerned with
					if( BeTreeItem( selectedTreeNode, firstChildObject ) )
						AddNode( parentNode, childIndex++, firstChildObject );

					if( firstChildObject.nextObjectId == uint.MaxValue )
						mBreakFlag	= true;
					else
						ResultCode	= Dtb.DtbGetObject( hContext, firstChildObject.nextObjectId, (uint)Dtb.cDTB_GETOPTION_NONE, firstChildObject );
				}
			}
			
			return;
		}

		private uint CreateRootItems( TreeNode parent, uint hContext, uint cobjectId )
		{
			// Array order sets the on-screen order of the categories under the root.
			DriverInfo[]	nodeInfo	= new DriverInfo[10]
			{
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_CLIENT, UI.Message(UI.cMSGID.MSGID_TREEROOT_CLIENT) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_ARCHIVEGROUP, UI.Message(UI.cMSGID.MSGID_TREEROOT_MEDIAAGENT) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_MEDIASET, UI.Message(UI.cMSGID.MSGID_TREEROOT_SAVESET) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_SCHEDULETASK, UI.Message(UI.cMSGID.MSGID_TREEROOT_SCHEDULE_TASK) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_STORAGEPOLICY, UI.Message(UI.cMSGID.MSGID_TREEROOT_STORAGE_POLICY) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_DEVICE, UI.Message(UI.cMSGID.MSGID_TREEROOT_DRIVE) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.cOC_MEDIA, UI.Message(UI.cMSGID.MSGID_TREEROOT_MEDIA) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_VIRGINMEDIAPOOL, UI.Message(UI.cMSGID.MSGID_TREEROOT_VIRGIN_MEDA) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_MEDIAPOOL, UI.Message(UI.cMSGID.MSGID_TREEROOT_MEDIA_POOL) ),
				new DriverInfo( (uint)Dtb.cDTB_CLASS.DTB_CLASS_CLIENTS_GROUP, UI.Message(UI.cMSGID.MSGID_TREEROOT_CLIENT_GROUP) ),
			};

			uint uRet = 0;

			for (int i = 0; i < nodeInfo.Length; ++i) 
			{
				TreeNode	newNode			= new TreeNode();
				newNode.Text				= nodeInfo[i].objectName;
				newNode.CheckBox			= viewEnableCheckBox;
				newNode.Expandable			= ExpandableValue.Always;
				newNode.ID					= nodeInfo[i].classType.ToString();
				// Every category uses the file-class icon with no flags, whatever class it stands
				// for.
				newNode.ImageUrl	= ImageClass.GetImageUrl( Dtb.cDTB_CLASS.cOC_FILE, 0, true );

				// Positions 0..9 are inserted into a freshly cleared node, so they append in table
				// order.
				parent.Nodes.AddAt(i,newNode);
			}

			// Always 0; no step in this method sets a result code.
			return uRet;
		}

		public void AddNode( TreeNode parent, int index, Dtb.cDTB_OBJECT obj )
		{
			TreeNode newNode	= new TreeNode();
			newNode.Text		= obj.name;
			newNode.CheckBox	= viewEnableCheckBox;
			newNode.Expandable	= ExpandableValue.Always;
			newNode.ID			= obj.objectId.ToString();
			newNode.ImageUrl	= ImageClass.GetImageUrl( obj.classId, obj.flags, true );

			// A node is pre-checked only when checkboxes are on and any check-indicator bit is set
			// in the object's flags.
			if( newNode.CheckBox && ( obj.flags & (uint)Dtb.cDTB_OBJECT_FLAGS.DTB_OBJECT_FLAGS_CHECK_INDICATOR_BITS ) != 0 )
				newNode.Checked = true;

			parent.Nodes.AddAt(index, newNode);
		}

		public void LoadObject( TreeNode parent, uint hContext, uint objectId )
		{
			Dtb.cDTB_OBJECT	dtbObject		= new Dtb.cDTB_OBJECT();

			// Result 1 from the child or next lookup ends the walk quietly, for example when there
			// are no children. Other failures are passed to Check, which stops the walk when it
			// returns true.
			uint uRet	= Dtb.DtbGetChildObject( hContext, objectId, (uint)Dtb.cDTB_GET_BASE_OBJECT.DTB_GET_BASE_OBJECT_GLOBAL, dtbObject );

			if( uRet == 1 ) return;
			if( m_App.Check( uRet, "DriverTree:481" ) ) return;

			// Only the first child's id and name are saved, not those of later siblings.
			ViewState["objectId"]	= dtbObject.objectId;
			ViewState["objectName"]	= dtbObject.name;

			int childIndex = 0;
							
			while( true ) 
			{
				// Add every object when stand alone, otherwise only those flagged as tree items.
				if( m_bStandAlone )
					AddNode( parent, childIndex++, dtbObject );
				else if( ( dtbObject.flags&(uint)Dtb.cDTB_OBJECT_FLAGS.DTB_OBJECT_FLAGS_SELECT_TREE_ITEM) != 0 )
					AddNode( parent, childIndex++, dtbObject );

				// dtbObject is both the cursor and the output, so each call moves the walk one
				// sibling forward.
				uRet	= Dtb.DtbGetNextObject( hContext, dtbObject.objectId, (uint)Dtb.cDTB_GETOPTION_NONE, dtbObject );
				if( uRet == 1 ) return;
				if( m_App.Check( uRet, "DriverTree:525" ) ) return;
			}
		}

		public void SetTreeStyle( string key, string newValue )
		{
			xtvDriverTree.Style[key]=newValue;
		}

		public string GetTreeStyle( string key )
		{
			// An unset key yields an empty string rather than null.
			if( xtvDriverTree.Style[key]!=null )
				return xtvDriverTree.Style[key];
			return "";
		}
	}
}
