using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

namespace Backup.Components
{
	/// <summary>
	/// Two-list picker whose left list is the set saved to the job property and whose right list is
	/// the candidates not yet in it; both lists and the context handle ride in ViewState between
	/// postbacks.
	/// </summary>
	public abstract class AddRemove : System.Web.UI.UserControl
	{
		// Left and Right Containers
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdLeft;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdRight;
		
		// Handle to the left and right tree view.
		protected Microsoft.Web.UI.WebControls.TreeView xtvLeft;
		protected Microsoft.Web.UI.WebControls.TreeView xtvRight;

		// AddRemove Button.
		protected System.Web.UI.WebControls.Button xbtLeft;
		protected System.Web.UI.WebControls.Button xbtRight;

		// Hold the item id's of each tree view.
		private System.Collections.ArrayList leftArray = new System.Collections.ArrayList();
		private System.Collections.ArrayList rightArray = new System.Collections.ArrayList();

		private uint	hContext;
		private uint	ObjectId;

		// Hold the selected node indecies
		string	rightSelectedNodeIndex;
		string	leftSelectedNodeIndex;

		/// <summary>
		/// Fills the left list from the property slots and the right list from checked objects of
		/// the matching class that are not already in any slot; returns early and leaves both lists
		/// empty or partial if any database call fails.
		/// </summary>
		public void GetProperty( Global app, uint hContext, uint objectId, Dtb.cDTB_PID propertyId, bool readonlyFlag )
		{
			Dtb.cDTB_PRPSET pProperty		= new Dtb.cDTB_PRPSET();
			Dtb.cDTB_OBJECT pDTB_OBJ		= new Dtb.cDTB_OBJECT();
			Dtb.cDTB_CLASS	classId;
			uint uRet;

			ObjectId	= objectId;
			this.hContext	= hContext;
			// The writers property draws candidates from writer objects, the groups property from
			// groups; every other property id draws from sub-clients.
			if ( propertyId == Dtb.cDTB_PID.DTB_PID_JOB_VSSWRITERS )
				classId	= Dtb.cDTB_CLASS.DTB_CLASS_VSSWRITER;
			else if ( propertyId == Dtb.cDTB_PID.cPID_GROUPS )
				classId	= Dtb.cDTB_CLASS.cOC_GROUP;
			else
			    classId	= Dtb.cDTB_CLASS.DTB_CLASS_SUBCLIENT;

			uRet = Dtb.DtbGetProperty( hContext, objectId, (uint)propertyId, pProperty );

			// No Errors return
			if( uRet != (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE )
			    return;

			// The property holds 125 fixed slots; uint.MaxValue marks an empty slot and is
			// skipped, so gaps do not shift the order of the rest.
			for ( uint i = 0; i < 125u; ++i ) 
			{
				if ( pProperty.objectId[i] == uint.MaxValue ) 
				{
					continue;
				}
				leftArray.Add(pProperty.objectId[i]);
			}

			uRet = Dtb.DtbGetChildObject( hContext, 4294967293u, (uint)Dtb.cDTB_GET_BASE_OBJECT.DTB_GET_BASE_OBJECT_CHECKED, pDTB_OBJ );

			if( uRet != (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE )
			    return;
			do
			{
				if ( pDTB_OBJ.classId != classId )
				{
				} 
				else 
				{
					// A sub-client is never offered as a member of itself.
					if( (classId == Dtb.cDTB_CLASS.DTB_CLASS_SUBCLIENT) && (pDTB_OBJ.objectId == ObjectId))
					{
						continue;
					}
					//Check if there is already a *of any type*
					uint i =  0;
					for ( ; i < 125u; ++i )
						if( pProperty.objectId[i] == pDTB_OBJ.objectId){
							break;
						}

					// The scan ran all 125 slots without a match, so the object is not already
					// stored in the property.
					if( i == 125u )
						rightArray.Add(pDTB_OBJ.objectId);
				}
			} while( Dtb.DtbGetNextObject( hContext, pDTB_OBJ.objectId, (uint)Dtb.cDTB_GET_BASE_OBJECT.DTB_GET_BASE_OBJECT_CHECKED, pDTB_OBJ ) == (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE );

			xbtLeft.Text	=UI.Message( UI.cMSGID.MSGID_APP_HOST_IMPORT_MOVEUP );
			xbtRight.Text	=UI.Message( UI.cMSGID.MSGID_APP_HOST_IMPORT_MOVEDOWN );

			// Saved before the rebuild so a postback can restore both lists even if a later lookup
			// in GenerateFreshList returns early.
			ViewState["leftArray"]	= leftArray;
			ViewState["rightArray"]	= rightArray;
			ViewState["hContext"]	= this.hContext;

			GenerateFreshList();

			if( readonlyFlag )
			{
				xbtLeft.Enabled = false; 
				xbtRight.Enabled = false;
				xtvLeft.Enabled = false; 
				xtvRight.Enabled = false;
			}
		}

		/// <summary>
		/// Writes the left list back as a fresh 125-slot set: unused slots become uint.MaxValue and
		/// otherInfo is zeroed; items of the left list beyond the first 125 are not written.
		/// </summary>
		public void PutProperty( Global app, uint hContext, uint objectId, Dtb.cDTB_PID propertyId )
		{
			Dtb.cDTB_PRPSET pProperty = new Dtb.cDTB_PRPSET();

			pProperty.objectId	= new uint[125];
			pProperty.otherInfo	= new uint[125];
			uint uRet;
			int	i;

			for ( i = 0; i < 125; i++ ) 
			{
				pProperty.objectId[i]	= uint.MaxValue;
				pProperty.otherInfo[i]	= 0;
			}

			// Items are stored as uint but may come back from ViewState boxed, so they are parsed
			// through ToString.
			for ( i = 0; i < leftArray.Count && i < 125; i++ )
				pProperty.objectId[i]	= uint.Parse(leftArray[i].ToString());

			uRet	= Dtb.DtbPutProperty( hContext, objectId, (uint)propertyId, pProperty );

			if ( uRet != (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE ) 
			{
				app.Check( uRet );
			}
		}

		public void SetLeftCaption(string caption)
		{
			xtdLeft.InnerText		= caption;
		}

		public void SetRightCaption(string caption)
		{
			xtdRight.InnerText		= caption;
		}

		private void AddNodeToLeft( TreeNode node )
		{
			if( !xtvLeft.Nodes.Contains( node ) )
				xtvLeft.Nodes.Add( node );
		}

		private void RemoveNodeFromLeft( TreeNode node )
		{
			xtvLeft.Nodes.Remove( node );
		}

		private void AddNodeToRight( TreeNode node )
		{
			if( !xtvRight.Nodes.Contains( node ) )
				xtvRight.Nodes.Add(node);
		}

		private void RemoveNodeFromRight( TreeNode node )
		{
			xtvRight.Nodes.Remove(node);
		}

		/// <summary>
		/// Rebuilds both trees from the id lists, looking each name and icon up again; the first
		/// failed lookup stops the rebuild and leaves the rest of the nodes missing.
		/// </summary>
		public void GenerateFreshList()
		{
			int	i;
			uint uRet;
			
			Dtb.cDTB_OBJECT	dtbObject = new Dtb.cDTB_OBJECT();

			//Clean the List
			xtvLeft.Nodes.Clear();
			xtvRight.Nodes.Clear();

			// Loop through all the items that belong in the Left Item Array.
			for( i = 0; i < leftArray.Count; ++ i )
			{
				uRet = Dtb.DtbGetObject( hContext, uint.Parse(leftArray[i].ToString()), (uint)Dtb.cDTB_GETOPTION_NONE, dtbObject );

				if( uRet != (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE )
				    return;

				TreeNode newNode	= new TreeNode();
				newNode.Text		= dtbObject.name;
				newNode.CheckBox	= false;
				newNode.ID			= leftArray[i].ToString();
				newNode.ImageUrl	= ImageClass.GetImageUrl( dtbObject.classId, dtbObject.flags, true );
				
				xtvLeft.Nodes.Add(newNode);
			}

			// Loop through all the items that belong in the Right Item Array.
			for( i = 0; i < rightArray.Count; ++ i )
			{
				uRet = Dtb.DtbGetObject( hContext, uint.Parse(rightArray[i].ToString()), (uint)Dtb.cDTB_GETOPTION_NONE, dtbObject );

				if( uRet != (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE )
				    return;

				TreeNode newNode	= new TreeNode();
				newNode.Text		= dtbObject.name;
				newNode.CheckBox	= false;
				newNode.ID			= rightArray[i].ToString();
				newNode.ImageUrl	= ImageClass.GetImageUrl( dtbObject.classId, dtbObject.flags, true );
				
				xtvRight.Nodes.Add(newNode);
			}

			// Restores the selection captured in Page_Load, or clears it after a move.
			xtvLeft.SelectedNodeIndex = leftSelectedNodeIndex;
			xtvRight.SelectedNodeIndex = rightSelectedNodeIndex;
		}

		/// <summary>
		/// On postback the lists and handle must be restored before any click handler runs, since
		/// the handlers edit these lists; if any ViewState entry is missing, the empty lists are
		/// kept and the selection is not captured.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Retrieve the ArrayLists from the Viewstate if the page
			// is being submitted.
			if( IsPostBack ) 
			{
				// Retrieve the ViewState arrays.
				if( ViewState["leftArray"] == null ) return;
				if( ViewState["rightArray"] == null ) return;
				if( ViewState["hContext"] == null ) return;
	
				leftArray	= (System.Collections.ArrayList)ViewState["leftArray"];
				rightArray	= (System.Collections.ArrayList)ViewState["rightArray"];
				hContext	= (uint)ViewState["hContext"];
			}

			// get selected indecies after posting is complete
			rightSelectedNodeIndex	= xtvRight.SelectedNodeIndex;
			leftSelectedNodeIndex	= xtvLeft.SelectedNodeIndex;
			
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.xbtLeft.Click += new System.EventHandler(this.xbtLeft_Click);
			this.xbtRight.Click += new System.EventHandler(this.xbtRight_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Moves the selected left item to the right list. Remove works here because the stored id
		/// is a boxed uint that compares equal to val.
		/// </summary>
		private void xbtLeft_Click(object sender, System.EventArgs e)
		{
			if (xtvLeft.Nodes.Count > 0) 
			{
				uint val;
				TreeNode selNode = xtvLeft.GetNodeFromIndex(xtvLeft.SelectedNodeIndex);
				if ( selNode == null ) return;
				val = uint.Parse(selNode.ID);
				leftArray.Remove(val);
				rightArray.Add(val);
				// Indexes are cleared because they would point at different nodes once the lists
				// change.
				leftSelectedNodeIndex	= "";
				rightSelectedNodeIndex	= "";
				GenerateFreshList();
				ViewState["leftArray"]	= leftArray;
				ViewState["rightArray"]	= rightArray;
			}
		}

		/// <summary>
		/// Moves the selected right item back into the left list, which is the set PutProperty
		/// saves.
		/// </summary>
		private void xbtRight_Click(object sender, System.EventArgs e)
		{

			if (xtvRight.Nodes.Count > 0) 
			{
				uint val;
				TreeNode selNode = xtvRight.GetNodeFromIndex(xtvRight.SelectedNodeIndex);
				if ( selNode == null ) return;
				val = uint.Parse(selNode.ID);
				rightArray.Remove(val);
				leftArray.Add(val);
				leftSelectedNodeIndex	= "";
				rightSelectedNodeIndex	= "";
				GenerateFreshList();
				ViewState["leftArray"]	= leftArray;
				ViewState["rightArray"]	= rightArray;
			}
		}

	} // class
} // namespace
