/*
 * Edits the view filter of the object named in session state, or builds a query from it when
 * Session["queryMode"] is true. Page_Load takes the handle and object id from session, opens a job
 * outside query mode, and loads the filter. Once Session["filter"] exists, that copy is used
 * instead of the server's, so edits survive trips to the range and tree-view pages. The event
 * handlers write control changes into m_filter. OK applies or saves the filter, and both OK and
 * Cancel clear the shared session keys and close the window. Page_Unload closes any job this
 * request opened.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using TreeView = Microsoft.Web.UI.WebControls.TreeView;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

using Backup;
using Backup.Components;


namespace Backup
{
	/// <summary>
	/// Summary description for PageFilters.
	/// </summary>
	public class Page_Filters : System.Web.UI.Page
	{

		#region constants
		private Global		m_App = null;
		/// <summary>
		/// Id of the object whose filter is edited, copied from Session["objectId"] on every load.
		/// </summary>
		private uint		m_objectId = 0;
		private uint		m_hContext = 0;
		/// <summary>
		/// Handle used to read and write the filter. It comes from DtbOpenJob in normal mode and
		/// equals m_hContext in query mode.
		/// </summary>
		private uint		m_hSelectContext = 0;
		/// <summary>
		/// True only after DtbOpenJob succeeded during this request, so Page_Unload closes only a
		/// job this request opened.
		/// </summary>
		private bool		jobIsOpen = false;

		//tracks the type of range being set
		private enum RANGETYPES
		{
			/// <summary>
			/// BACKUP through ACCESS select a date range, and SIZE and INSTANCES select the numeric
			/// ranges. ChangeDateRange stores the chosen value in Session["rangeType"] before
			/// redirecting.
			/// </summary>
			RT_BACKUP,
			RT_MODIFY,
			RT_CREATE,
			RT_DELETE,
			RT_ACCESS,
			RT_SIZE,
			RT_INSTANCES
			};
		#endregion


		#region web controls
		/*Be sure the following webcontrols are visible if referenced in this file,
		  otherwise there will be misreferences to the HTML controls of the same name*/
		protected System.Web.UI.WebControls.Literal xltBackupRange;
		protected System.Web.UI.WebControls.Literal xltModifyRange;
		protected System.Web.UI.WebControls.Literal xltCreateRange;
		protected System.Web.UI.WebControls.Literal xltAccessRange;
		protected System.Web.UI.WebControls.Literal xltSizeRange;
		protected System.Web.UI.WebControls.Literal xltInstanceRange;
		protected System.Web.UI.WebControls.Literal xltRequiredAttributes;
		protected System.Web.UI.WebControls.Literal xltWildcardType;
		protected System.Web.UI.WebControls.Literal xltMustMatch;
		protected System.Web.UI.WebControls.Literal xltCannotMatch;
		protected System.Web.UI.WebControls.Literal xltMedia;
		protected System.Web.UI.WebControls.Literal xltExcludeAttributes;
		protected System.Web.UI.WebControls.TextBox xtbBackupRange;
		protected System.Web.UI.WebControls.TextBox xtbModifyRange;
		protected System.Web.UI.WebControls.TextBox xtbAccessRange;
		protected System.Web.UI.WebControls.TextBox xtbSizeRange;
		protected System.Web.UI.WebControls.TextBox xtbInstanceRange;
		protected System.Web.UI.WebControls.Button xbnBackupRange;
		protected System.Web.UI.WebControls.Button xbnModifyRange;
		protected System.Web.UI.WebControls.Button xbnAccessRange;
		protected System.Web.UI.WebControls.Button xbnCreateRange;
		protected System.Web.UI.WebControls.Button xbnSizeRange;
		protected System.Web.UI.WebControls.Button xbnInstanceRange;
		protected System.Web.UI.WebControls.Button xbnDeleteRange;
		protected System.Web.UI.WebControls.Button xbnOk;
		protected System.Web.UI.WebControls.Button xbnCancel;
		protected System.Web.UI.WebControls.Button xbnReset;
		protected System.Web.UI.WebControls.Button xbnAddMedia;
		protected System.Web.UI.WebControls.Button xbnDeleteMedia;
		protected System.Web.UI.WebControls.DropDownList xddlWildcardType;
		protected System.Web.UI.WebControls.TextBox xtbMustMatch;
		protected System.Web.UI.WebControls.TextBox xtbCannotMatch;
		protected System.Web.UI.WebControls.CheckBox xcbParents;
		protected System.Web.UI.WebControls.CheckBox xcbChildren;
		protected System.Web.UI.WebControls.Literal xltDeleteRange;
		protected System.Web.UI.WebControls.TextBox xtbCreateRange;
		protected System.Web.UI.WebControls.TextBox xtbDeleteRange;
		protected HtmlGenericControl PageTitle;
		protected Microsoft.Web.UI.WebControls.TreeView xtvRequiredAttributes;
		protected Microsoft.Web.UI.WebControls.TreeView xtvExcludeAttributes;
		protected Microsoft.Web.UI.WebControls.TreeView xtvMediaList;
		#endregion

		#region member variables
		/// <summary>
		/// Filter being edited. After the first load it is taken from Session["filter"], so every
		/// handler works on that copy.
		/// </summary>
		private Dtb.cDTB_FILTER m_filter = null;
		Page_TreeView.TREEVIEWXFERSTRUCT m_mediaXferStruct;
		/// <summary>
		/// Read from Session["queryMode"] on each load. If the key is missing it is written back as
		/// false.
		/// </summary>
		bool isQueryMode;
		/// <summary>
		/// Parallel to ATTRIBUTE: label i names flag ATTRIBUTE[i], and both arrays hold 16 entries.
		/// The trees get one node per label in this order, so node index i maps to ATTRIBUTE[i].
		/// Adding or reordering an entry in one array requires the same change in the other.
		/// </summary>
		UI.cMSGID[] ATTRIBUTELABELS = {UI.cMSGID.MSGPAGEFILTERSARCHIVE,
										  UI.cMSGID.MSGPAGEFILTERSENCRYPTED,
										  UI.cMSGID.MSGPAGEFILTERSOFFLINE,
										  UI.cMSGID.MSGPAGEFILTERSREADONLY,
										  UI.cMSGID.MSGPAGEFILTERSSPARSE,
										  UI.cMSGID.MSGPAGEFILTERSREPARSE,
										  UI.cMSGID.MSGPAGEFILTERSCOMPRESSED,
										  UI.cMSGID.MSGPAGEFILTERSHIDDEN,
										  UI.cMSGID.MSGPAGEFILTERSSYSTEM,
										  UI.cMSGID.MSGPAGEFILTERSTEMPORARY,
										  UI.cMSGID.MSGPAGEFILTERSNOTINDEXED,
										  UI.cMSGID.MSGPAGEFILTERSVIRTUAL,
										  UI.cMSGID.MSGPAGEFILTERSRECALL,
										  UI.cMSGID.MSGPAGEFILTERSVERIFY,
										  UI.cMSGID.MSGPAGEFILTERSHARDLINK,
										  UI.cMSGID.MSGPAGEFILTERSIMAGE
									  };

		/// <summary>
		/// Bit flags tested against attribRequired and attribNotAllowed by position, matching the
		/// labels above.
		/// </summary>
		Dtb.cDTB_ATTRIB[] ATTRIBUTE = {
										  Dtb.cDTB_ATTRIB.cAT_ARCHIVED,
										  Dtb.cDTB_ATTRIB.cAT_ENCRYPTED,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_OFFLINE,
										  Dtb.cDTB_ATTRIB.cAT_READONLY,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_SPARSE,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_REPARSE,
										  Dtb.cDTB_ATTRIB.cAT_COMPRESSED,
										  Dtb.cDTB_ATTRIB.cAT_HIDDEN,
										  Dtb.cDTB_ATTRIB.cAT_SYSTEM,
										  Dtb.cDTB_ATTRIB.cAT_TEMPORARY,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_NOT_INDEXED,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_VIRTUAL,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_RECALL,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_VERIFY,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_HARD_LINK,
										  Dtb.cDTB_ATTRIB.DTB_ATTRIB_IMAGE
									  };
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			uint status = 0;			//retVal from WASP calls
			m_hSelectContext = 0;
			// If any session key read below is missing, the load returns early and leaves the
			// controls unfilled.
			m_App = (Global)this.Context.ApplicationInstance;

			// Close the window if App is not connected to the server
			if (!m_App.IsConnected())
			{
				WebUtil.CloseWindow(this.Page);
				return;
			}

			// Get the selected objects from session state.
			if (Session["hContext"] == null)
				return;
			m_hContext = (uint)Session["hContext"];
			if (Session["objectId"] == null)
				return;
			m_objectId = (uint)Session["objectId"];
			if (Session["queryMode"] != null)
				isQueryMode = (bool)Session["queryMode"];
			else
			{
				isQueryMode = false;
				Session["queryMode"] = isQueryMode;
			}

			// Every normal-mode request opens a job here, and Page_Unload closes it at the end of
			// the same request.
			if (!isQueryMode)
			{
				// Open a job.
				status = Dtb.DtbOpenJob(m_hContext,
											m_objectId,
											ref m_hSelectContext);
				// A true result from Check ends the load. Later steps then run without a filter.
				if (m_App.Check(status))
					return;
				Session["hSelectContext"] = m_hSelectContext;
				jobIsOpen = true;
			}
			else
				// Query jobs use the same context handle
				m_hSelectContext = m_hContext;


			// Get the current filter state.
			m_filter = new Dtb.cDTB_FILTER();
			// The server filter is read on every request, but it only seeds Session["filter"] on
			// the first visit. After that the session copy wins. If Session["mediaXferStruct"] is
			// set, UpdateMediaList runs next on every request, including postbacks.
			status = Dtb.DtbGetViewFilter(m_hSelectContext, m_filter);
			if (m_App.Check(status))
				return;
			// Returning from a range or tree-view page is a redirect and arrives as a GET.
			// IsPostBack is then false, so the block below rebuilds every control from the session
			// filter.
			if (Session["filter"] == null)
				Session["filter"] = m_filter;
			else
				m_filter = (Dtb.cDTB_FILTER) Session["filter"];

			// update tvMediaList if coming back from a GET media call
			if (Session["mediaXferStruct"] != null)
				UpdateMediaList();

			// Initialize the page.
			if (!IsPostBack)
			{
				// load labels
				xltBackupRange.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSBACKUPTIME);
				xltModifyRange.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSMODIFYTIME);
				xltCreateRange.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSCREATETIME);
				xltDeleteRange.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSDELETETIME);
				xltAccessRange.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSACCESSTIME);
				xltSizeRange.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSSIZE);
				xltInstanceRange.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSINSTANCES);
				xltRequiredAttributes.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSREQUIRED);
				xltWildcardType.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSWILDCARDTYPE);
				xltMustMatch.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSMUSTMATCH);
				xltCannotMatch.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSCANNOTMATCH);
				xltMedia.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSMEDIA);
				xltExcludeAttributes.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERSEXLUDED);
				xcbChildren.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERCHILDREN);
				xcbParents.Text = UI.Message(UI.cMSGID.MSGPAGEFILTERPARENTS);

				// load buttons
				xbnOk.Text= UI.Message(UI.cMSGID.MSGOKBUTTON);
				xbnCancel.Text= UI.Message(UI.cMSGID.MSGCANCELBUTTON);
				xbnReset.Text= UI.Message(UI.cMSGID.MSGPAGEFILTERSRESET);
				xbnAddMedia.Text= UI.Message(UI.cMSGID.MSGPAGEFILTERSADD);
				xbnDeleteMedia.Text= UI.Message(UI.cMSGID.MSGPAGEFILTERSDELETE);


				// PAGE TITLE
				//	FILTER or QUERY??
				if (isQueryMode)
					PageTitle.InnerText = UI.Message(UI.cMSGID.MSGPAGETITLESQUERY); 
				else
					PageTitle.InnerText = UI.Message(UI.cMSGID.MSGPAGEFILTERSTITLE);


				// set overflow on browsers other than IE
				if (Request.Browser.Browser.ToUpper() !="IE")
				{
					// Non-IE browsers get scrollable attribute trees through the CSS overflow
					// style.
					xtvExcludeAttributes.Style["overflow"] = "auto";
					xtvRequiredAttributes.Style["overflow"] = "auto";
				}

				// Load attribute trees.
				AddAttributeCheckBoxes(xtvRequiredAttributes);
				// The trees must be built before InitializeFlags, which reads node i of each tree
				// for i up to ATTRIBUTE.Length.
				AddAttributeCheckBoxes(xtvExcludeAttributes);

				// Get the current allow flags.
				xcbChildren.Checked = m_filter.allowChildren == 1 ? true : false;
				// Only the exact value 1 counts as checked.
				xcbParents.Checked = m_filter.allowParents == 1 ? true : false;

				// Set date ranges, size ranges and instance ranges
				Dtb.cDTB_OBJECT obj;
				obj = new Dtb.cDTB_OBJECT();
				// The object is read with m_hContext, not the select context, to decide which
				// controls apply.
				status = Dtb.DtbGetObject(m_hContext, m_objectId, 0, obj);
				if (m_App.Check(status))
					return;

				// HIDE features not available for tape drive formatting (as a media container)
				if ((obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_TSE) ||
					(obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_4MM))
				{
					// The delete-time range is hidden for the TSE and 4MM classes.
					this.xltDeleteRange.Visible = false;
					this.xtbDeleteRange.Visible = false;
					this.xbnDeleteRange.Visible = false;
				}

				// process dates
				IntializeDateStrings();
				// process size and instance count
				InitializeSizeStrings();
				// load filter combo box (wild-card format)
				InitializeWildcardTypes();
				// load media tree
				InitializeMediaList();
				InitializeFlags();

				// must match and cannot match
				InitializeMatchStrings();

			
			}




		}

		private void Page_Unload(object sender, System.EventArgs e)
		{
            uint	status = 0;	// wasp calls
			
			// Cancel the job.
			if (jobIsOpen)
			{
				// This runs after redirects too, because Response.Redirect is called with false
				// and the page lifecycle continues to Unload.
				status = Dtb.DtbCloseJob(m_hSelectContext);
				if (m_App.Check(status,"page_filters:331"))
					return;
				jobIsOpen = false;
			}
		}


		#region date range routines

		void IntializeDateStrings()
		{
			UpdateDateRangeString(RANGETYPES.RT_BACKUP);
			UpdateDateRangeString(RANGETYPES.RT_MODIFY);
			UpdateDateRangeString(RANGETYPES.RT_CREATE);
			UpdateDateRangeString(RANGETYPES.RT_DELETE);
			UpdateDateRangeString(RANGETYPES.RT_ACCESS);
		}

		/// <summary>
		/// DtbFormatFilterDate turns a mode plus its on-or-after and on-or-before bounds into
		/// display text in stringValue. That text goes into the matching text box.
		/// </summary>
		void UpdateDateRangeString(RANGETYPES rangeType)
		{


			// Buffer filled by the formatting call, with a capacity of 1024.
			StringBuilder	stringValue = new StringBuilder(1024);
			uint			status = 0;


			switch (rangeType)
			{
				case RANGETYPES.RT_BACKUP:
					status = Dtb.DtbFormatFilterDate( m_filter.backupMode,
											 m_filter.backupTimeOnOrAfter,
											 m_filter.backupTimeOnOrBefore,
											 stringValue);
					xtbBackupRange.Text = stringValue.ToString();
					break;
				case RANGETYPES.RT_MODIFY:
					status = Dtb.DtbFormatFilterDate(m_filter.modifyMode,
											 m_filter.modifyTimeOnOrAfter,
											 m_filter.modifyTimeOnOrBefore,
											 stringValue);
					xtbModifyRange.Text = stringValue.ToString();
					break;
				case RANGETYPES.RT_CREATE:
					status = Dtb.DtbFormatFilterDate(m_filter.createMode,
											 m_filter.createTimeOnOrAfter,
											 m_filter.createTimeOnOrBefore,
											 stringValue);
					xtbCreateRange.Text = stringValue.ToString();
					break;
				case RANGETYPES.RT_DELETE:
					status = Dtb.DtbFormatFilterDate(m_filter.deleteMode,
											 m_filter.deleteTimeOnOrAfter,
											 m_filter.deleteTimeOnOrBefore,
											 stringValue);
					xtbDeleteRange.Text = stringValue.ToString();
					break;
				case RANGETYPES.RT_ACCESS:
					status = Dtb.DtbFormatFilterDate(m_filter.accessMode,
											 m_filter.accessTimeOnOrAfter,
											 m_filter.accessTimeOnOrBefore,
											 stringValue);
					xtbAccessRange.Text = stringValue.ToString();
					break;
			}
		}
		#endregion

		#region size and instance range routines
		void InitializeSizeStrings()
		{
			UpdateNumericRangeString(RANGETYPES.RT_SIZE);
			UpdateNumericRangeString(RANGETYPES.RT_INSTANCES);
		}


		/// <summary>
		/// Only RT_SIZE and RT_INSTANCES are handled. Any other value leaves every text box
		/// unchanged.
		/// </summary>
		void UpdateNumericRangeString(RANGETYPES rangeType)
		{
			StringBuilder	stringValue = new StringBuilder(1024);
			uint			status;


			switch(rangeType)
			{
				case RANGETYPES.RT_SIZE:
					status = Dtb.DtbFormatFilterSize(m_filter.sizeMode,
											 m_filter.minSize,
											 m_filter.maxSize,
											 stringValue);
					xtbSizeRange.Text = stringValue.ToString();
					break;
				case RANGETYPES.RT_INSTANCES:
					status = Dtb.DtbFormatFilterInstances(m_filter.instanceMode,
												 m_filter.minInstances,
												 m_filter.maxInstances,
												 stringValue);
					xtbInstanceRange.Text = stringValue.ToString();
					break;
			}
		}
		#endregion

		#region attribute routines
		/// <summary>
		/// Node i of each tree is checked when ATTRIBUTE[i]'s bit is set. For example, if
		/// attribRequired contains the cAT_HIDDEN bit, node 7 (hidden) in the required tree is
		/// checked.
		/// </summary>
		void InitializeFlags()
		{
			for (int i=0; i < ATTRIBUTE.Length;i++)
			{
				TreeNode thisNode = xtvRequiredAttributes.Nodes[i];
				thisNode.Checked = (m_filter.attribRequired & (uint) ATTRIBUTE[i]) == 0 ?
					false : true;
				thisNode = xtvExcludeAttributes.Nodes[i];
				thisNode.Checked = (m_filter.attribNotAllowed & (uint) ATTRIBUTE[i]) == 0 ?
					false : true;

			}
		}

		/// <summary>
		/// Nodes are appended, not replaced, so calling this twice on one tree duplicates them.
		/// Each node ID is the label text.
		/// </summary>
		void AddAttributeCheckBoxes(TreeView thisTree)
		{
			TreeNode	newNode;

			foreach(UI.cMSGID msg in ATTRIBUTELABELS)
			{
				newNode = new TreeNode();
				newNode.Text = UI.Message(msg);
				newNode.ID = UI.Message(msg);
				newNode.CheckBox = true;
				thisTree.Nodes.Add(newNode);
			}
		}

		#endregion

		#region event handlers
		/// <summary>
		/// Removing the keys discards all edits, because the next visit seeds Session["filter"]
		/// from the server again. hContext and objectId stay in session.
		/// </summary>
		private void xbnCancel_Click(object sender, System.EventArgs e)
		{		
			// Clean up session memory.
			Session.Remove("filter");  // This is used by the other filter windows.
			Session.Remove("rangeType");  // This is used by the other filter windows.
			Session.Remove("queryMode");  // This is used by the other filter windows.
			Session.Remove("hSelectContext");

			WebUtil.CloseWindow(this.Page);
		}

		/// <summary>
		/// Query mode sends the filter as a query on m_hContext. Normal mode stores it on the job
		/// and saves the job. If Check reports a failure, the method returns before the cleanup, so
		/// the window and session state stay in place.
		/// </summary>
		private void xbnOk_Click(object sender, System.EventArgs e)
		{
			DtbCallBacks.ViewQueryDelegate viewQueryDelegate;
            uint status=0;

			// call wasp
			if (isQueryMode)
			{
				viewQueryDelegate=  new DtbCallBacks.ViewQueryDelegate(ViewQueryCallback);
				status = DtbCallBacks.CallDtbSetViewQuery (
					m_hContext,			// context
					m_filter,			// query
					viewQueryDelegate,
					0		// message
					);
				// a truncated query result is not an error
				if (status == 1) 
					status = 0;

				if (m_App.Check(status))
					return;
				
			}
			else
			{
				status = Dtb.DtbSetViewFilter(m_hSelectContext, m_filter);
				if (m_App.Check(status))
					return;
				status = Dtb.DtbSaveJob(m_hSelectContext);
				if (m_App.Check(status))
					return;
			}
			// Clean up session memory.
			Session.Remove("filter");  // This is used by the other filter windows.
			Session.Remove("rangeType");  // This is used by the other filter windows.
			Session.Remove("queryMode");  // This is used by the other filter windows.
			Session.Remove("hSelectContext");


			//close
			WebUtil.CloseWindow(this.Page);	
		}

		/// <summary>
		/// Loads the default filter for the current view type into m_filter, then redraws every
		/// control from it.
		/// </summary>
		private void xbnReset_Click(object sender, System.EventArgs e)
		{
			// Set filter settings to default.
			Dtb.cDTB_VIEWTYPE viewType = 0;
			Dtb.DtbGetViewType(m_hContext, ref viewType);
			Dtb.DtbSetDefaultFilter(viewType, m_filter);

			IntializeDateStrings();
			InitializeSizeStrings();
			InitializeWildcardTypes();
			InitializeMediaList();
			InitializeFlags();
			InitializeMatchStrings();
		}

		//
		// Date filters
		//
		private void xbnBackupRange_Click(object sender, System.EventArgs e)
		{

			Session["filter"] = m_filter;
			Session["rangeType"] = RANGETYPES.RT_BACKUP;
			Response.Redirect("Page_DateRange.aspx\t",false);
		}

		/// <summary>
		/// Shared by all five date buttons and chosen by button ID. An unknown ID leaves any
		/// earlier rangeType in session. The context, object and filter are saved so the date page
		/// and the reload of this page find them.
		/// </summary>
		private void ChangeDateRange(object sender, System.EventArgs e)
		{
			Button thisButton = (Button) sender;
			switch (thisButton.ID)
			{
				case "xbnBackupRange":
					Session["rangeType"] = RANGETYPES.RT_BACKUP;
					break;
				case "xbnModifyRange":
					Session["rangeType"] = RANGETYPES.RT_MODIFY;
					break;
				case "xbnCreateRange":
					Session["rangeType"] = RANGETYPES.RT_CREATE;
					break;
				case "xbnDeleteRange":
					Session["rangeType"] = RANGETYPES.RT_DELETE;
					break;
				case "xbnAccessRange":
					Session["rangeType"] = RANGETYPES.RT_ACCESS;
					break;
			}
			Session["hContext"] = m_hContext;
			Session["objectId"] = m_objectId;
			Session["filter"] = m_filter;
			Response.Redirect("Page_DateRange.aspx\t",false);
		}
		//
		// Size and Instance filters
		//
		private void ChangeSizeInstanceRange(object sender, System.EventArgs e)
		{
			Session["hContext"] = m_hContext;
			Session["objectId"] = m_objectId;
			Session["filter"] = m_filter;
			Button thisButton = (Button) sender;
			if (thisButton.ID == "xbnSizeRange")
			{
				Response.Redirect("Page_SizeRange.aspx\t",false);
			}
			else
			{
				Response.Redirect("Page_InstanceRange.aspx",false);
			}

		}
		//
		// Media Filter
		// 
		private void xbnAddMedia_Click(object sender, System.EventArgs e)
		{
			// returnedObjectId starts at uint.MaxValue and updateFromChild starts false.
			// UpdateMediaList adds a medium only once updateFromChild is true.
			m_mediaXferStruct = new Page_TreeView.TREEVIEWXFERSTRUCT();
			m_mediaXferStruct.callingObjectId = m_objectId;
			m_mediaXferStruct.callingPage = "Page_Filters.aspx";
			m_mediaXferStruct.itemType = "media";
			m_mediaXferStruct.returnedObjectId = uint.MaxValue;
			m_mediaXferStruct.updateFromChild = false;
			m_mediaXferStruct.view = "MEDIA";
			Session["mediaXferStruct"] = m_mediaXferStruct;
			// Names the session key that holds the transfer struct.
			Session["treeViewBeingCalled"] = "mediaXferStruct";
			Response.Redirect("Page_TreeView.aspx", false);
		}

		/// <summary>
		/// Applies the tree-view result to m_filter.mediaObjectId, where uint.MaxValue marks a free
		/// slot. The struct is removed from session on every path, so the result is applied once.
		/// Non-media objects are ignored. For example, slots {12, Max, Max} with a returned 30
		/// become {12, 30, Max}, while a returned 12 leaves them unchanged.
		/// </summary>
		void UpdateMediaList()
		{
			Dtb.cDTB_OBJECT	newObject;
			uint		objectId;
			int			i,j;
			uint		status = 0;			//retval from wasp calls

			objectId = 0;
        
			// Get the updated selection
			m_mediaXferStruct = (Page_TreeView.TREEVIEWXFERSTRUCT) Session["mediaXferStruct"];
			if ( ! m_mediaXferStruct.updateFromChild)
			{
				Session.Remove("mediaXferStruct");
				return;
			}
    
			objectId = m_mediaXferStruct.returnedObjectId;
			newObject = new Dtb.cDTB_OBJECT();
			status = Dtb.DtbGetObject(m_hContext, objectId, 0, newObject);
    
			// See if it is of type DTB_CLASS_MEDIA.
			if ((newObject.classId != Dtb.cDTB_CLASS.cOC_MEDIA))
			{
				Session.Remove("mediaXferStruct");
				return;
			}
    
			// See if we have enough room for another media object 
			// to be added to the end of the list.
    			Session.Remove("mediaXferStruct");
			// i ends at the first free slot, or at Length when every slot is used.
			for (i = 0; i < m_filter.mediaObjectId.Length; i++)
				if (m_filter.mediaObjectId[i] == uint.MaxValue)
					break;
			if (i == m_filter.mediaObjectId.Length)
			{
				// With no free slot, a fixed status is reported through Check and nothing is
				// added.
				m_App.Check(66);
				return;
			}

			// See if we already have that object selected.
			for (j = 0; j < m_filter.mediaObjectId.Length; j++)
				if (m_filter.mediaObjectId[j] == newObject.objectId)
					return;
			m_filter.mediaObjectId[i] = newObject.objectId;
			Session["filter"] = m_filter;
		}

		/// <summary>
		/// SelectedNodeIndex is a string, and an empty string means nothing is selected. Media
		/// nodes are top-level, so it parses as a plain index. Every slot holding that id becomes
		/// free, and UpdateMediaList's first-free-slot search can reuse it.
		/// </summary>
		private void xbnDeleteMedia_Click(object sender, System.EventArgs e)
		{
			int			selectedIndex;
			uint		objectId;

			// see if anything to delete
			if (xtvMediaList.SelectedNodeIndex != "")
			{
			
				selectedIndex = int.Parse(xtvMediaList.SelectedNodeIndex);
				objectId = uint.Parse(xtvMediaList.Nodes[selectedIndex].ID);
				for (int i = 0; i < m_filter.mediaObjectId.Length; i++)
					if (m_filter.mediaObjectId[i] == objectId)
						m_filter.mediaObjectId[i] = uint.MaxValue;

				//  Remove node
				TreeNode thisNode = xtvMediaList.Nodes[selectedIndex];
				xtvMediaList.Nodes.Remove(thisNode);
			}
		}



		

		void AddObjectToMediaTree(Dtb.cDTB_OBJECT obj)
		{
			TreeNode newNode = new TreeNode();
			// The object id is stored as the node ID so that xbnDeleteMedia_Click can parse it
			// back.
			newNode.ID = obj.objectId.ToString();
			newNode.Text = obj.name;
			newNode.ImageUrl = ImageClass.GetImageUrl(obj.classId,obj.flags,true);
			xtvMediaList.Nodes.Add(newNode);
			
		}

		/// <summary>
		/// Rebuilds the tree with one node per non-free slot, in slot order.
		/// </summary>
		void InitializeMediaList()
		{
			Dtb.cDTB_OBJECT	dObject;

			// clear list xtvMediaList
			xtvMediaList.Nodes.Clear();


			// re-initialize
			for (int i = 0; i < m_filter.mediaObjectId.Length; i++)
			{
				uint objectId = m_filter.mediaObjectId[i];

				if (objectId != uint.MaxValue)
				{
					dObject = new Dtb.cDTB_OBJECT();
					Dtb.DtbGetObject(m_hContext, objectId, 0, dObject);
					AddObjectToMediaTree(dObject);
				}
			}
		}

		void InitializeWildcardTypes()
		{
			string[]	wildCardTypes;
			string		wc;


			// One list item per line of the message. The line order must match nameMode values,
			// because nameMode is used as the selected index.
			wc = UI.Message(UI.cMSGID.MSGPAGEFILTERSWILDCARDTYPESTRING);
			wildCardTypes = new string[10];
			wildCardTypes = wc.Split('\n');

			xddlWildcardType.Items.Clear();
			for (int i = 0; i < wildCardTypes.Length; i++)
				xddlWildcardType.Items.Add(wildCardTypes[i].ToString());

			xddlWildcardType.SelectedIndex = (int) m_filter.nameMode;
		}

		/// <summary>
		/// e.Node carries the clicked node's index, and node i maps to ATTRIBUTE[i]. For example,
		/// checking index 3 ORs in the cAT_READONLY bit, and unchecking clears it with AND NOT.
		/// </summary>
		private void xtvRequiredAttributes_Check(object sender, Microsoft.Web.UI.WebControls.TreeViewClickEventArgs e)
		{
			int itemNum = int.Parse(e.Node);
			if (xtvRequiredAttributes.Nodes[itemNum].Checked)
				m_filter.attribRequired |= (uint) ATTRIBUTE[itemNum];
			else
				m_filter.attribRequired &= ~(uint) ATTRIBUTE[itemNum];
			Session["filter"] = m_filter;
		}

		/// <summary>
		/// Same mapping as the required tree, applied to attribNotAllowed.
		/// </summary>
		private void xtvExcludeAttributes_Check(object sender, Microsoft.Web.UI.WebControls.TreeViewClickEventArgs e)
		{
			int itemNum = int.Parse(e.Node);
			if (xtvExcludeAttributes.Nodes[itemNum].Checked)
				m_filter.attribNotAllowed |= (uint) ATTRIBUTE[itemNum];
			else
				m_filter.attribNotAllowed &= ~(uint) ATTRIBUTE[itemNum];
			Session["filter"] = m_filter;
		}

		#region parent-child options

		/// <summary>
		/// Both checkboxes share this handler, so both flags are rewritten from their current
		/// states.
		/// </summary>
		private void UpdateParentChildChecks(object sender, System.EventArgs e)
		{
			m_filter.allowChildren = (uint)(xcbChildren.Checked ? 1: 0); 
			m_filter.allowParents = (uint)(xcbParents.Checked ? 1: 0);
		}
		#endregion


		#region "Must match" and "Cannot match"

		void InitializeMatchStrings()
		{
			xtbMustMatch.Text = m_filter.includeName;
			xtbCannotMatch.Text =  m_filter.excludeName;
		}

		/// <summary>
		/// Both text boxes share this handler. The sender's ID picks the filter field to update.
		/// </summary>
		void MatchTextChanged(object sender, System.EventArgs e)
		{
			TextBox thisTextBox = (TextBox) sender;
			if (thisTextBox.ID == "xtbMustMatch")
				m_filter.includeName = xtbMustMatch.Text;
			if (thisTextBox.ID == "xtbCannotMatch")
				m_filter.excludeName = xtbCannotMatch.Text;
		}

		#endregion

		void UpdateWildcardChange(object sender, System.EventArgs e)
		{
			// The reverse of InitializeWildcardTypes: the list position becomes nameMode.
			m_filter.nameMode = (uint) xddlWildcardType.SelectedIndex;
		}

		#endregion


		#region query call back
		/// <summary>
		/// Passed as the callback for CallDtbSetViewQuery in query mode. It returns 0 whatever the
		/// arguments are.
		/// </summary>
		public uint ViewQueryCallback (uint parentsScanned, uint other)
		{
			return 0;
		}
		#endregion
		private void Page_PreRender(object sender, System.EventArgs e)
		{
			// The client-side focus() brings this window to the front on each render. Because the
			// script is registered under the "Startup" key, it is emitted once per page.
			StringBuilder tmpString = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			tmpString.Append("<!--\n");
			tmpString.Append("\tfocus();\n");
			tmpString.Append("//-->\n");
			tmpString.Append("</script>");
			this.Page.RegisterClientScriptBlock("Startup",tmpString.ToString());

		}

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are attached here, before Load. Click and change events then fire after
		/// Page_Load has set m_filter from session.
		/// </summary>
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
			this.xbnBackupRange.Click += new System.EventHandler(this.ChangeDateRange);
			this.xbnModifyRange.Click += new System.EventHandler(this.ChangeDateRange);
			this.xbnCreateRange.Click += new System.EventHandler(this.ChangeDateRange);
			this.xbnDeleteRange.Click += new System.EventHandler(this.ChangeDateRange);
			this.xbnAccessRange.Click += new System.EventHandler(this.ChangeDateRange);
			this.xbnSizeRange.Click += new System.EventHandler(this.ChangeSizeInstanceRange);
			this.xbnInstanceRange.Click += new System.EventHandler(this.ChangeSizeInstanceRange);
			this.xddlWildcardType.SelectedIndexChanged += new System.EventHandler(this.UpdateWildcardChange);
			this.xtvRequiredAttributes.Check += new Microsoft.Web.UI.WebControls.ClickEventHandler(this.xtvRequiredAttributes_Check);
			this.xtbMustMatch.TextChanged += new System.EventHandler(this.MatchTextChanged);
			this.xtbCannotMatch.TextChanged += new System.EventHandler(this.MatchTextChanged);
			this.xcbParents.CheckedChanged += new System.EventHandler(this.UpdateParentChildChecks);
			this.xtvExcludeAttributes.Check += new Microsoft.Web.UI.WebControls.ClickEventHandler(this.xtvExcludeAttributes_Check);
			this.xcbChildren.CheckedChanged += new System.EventHandler(this.UpdateParentChildChecks);
			this.xbnReset.Click += new System.EventHandler(this.xbnReset_Click);
			this.xbnAddMedia.Click += new System.EventHandler(this.xbnAddMedia_Click);
			this.xbnDeleteMedia.Click += new System.EventHandler(this.xbnDeleteMedia_Click);
			this.xbnOk.Click += new System.EventHandler(this.xbnOk_Click);
			this.xbnCancel.Click += new System.EventHandler(this.xbnCancel_Click);
			this.Error += new System.EventHandler(this.Page_Filters_Error);
			this.Unload += new System.EventHandler(this.Page_Unload);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);

		}
		#endregion

		private void Page_Filters_Error(object sender, System.EventArgs e)
		{
			// Page.ToString() gives this page's type name, which is stored for an error page.
			Session["ErrorPage"] = this.ToString();
		}
	}
}
