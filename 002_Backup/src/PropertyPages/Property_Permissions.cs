/*
 * Edits a list of trustees, each holding a bitmask of security flags; collections and system
 * groups use the members-of property instead of permissions. The working copy is a 125-slot
 * cDTB_PRPSET in which uint.MaxValue marks a free slot, and it is kept in Session under
 * "Property_Permissions_<objectId>" between postbacks. ViewState holds the packed trustee ids,
 * each trustee's flags and the current selection. On postback, Page_Load saves the checkbox state
 * and then calls CheckSession, which applies add or remove requests that popup pages leave under
 * Session keys and rebuilds the tree. PutProperty writes the set rebuilt from ViewState, and
 * OnCancel drops the Session copy.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup;
using Backup.Components;
using Backup.PropertyPages;
using Microsoft.Web.UI.WebControls;
using TreeView = Microsoft.Web.UI.WebControls.TreeView;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace Backup.PropertyPages
{
	abstract public class Property_Permissions : UserControl, Property_Page
	{
		protected HtmlTableCell xtdPermissions;
		protected Button xbtCheckAll;
		protected HtmlTableCell xtdTrustNote;
		protected Button xbtAdd;
		protected Button xbtRemove;
		protected CheckBox xcbSupervisor;
		protected CheckBox xcbCreate;
		protected CheckBox xcbModify;
		protected CheckBox xcbDelete;
		protected CheckBox xcbRead;
		protected CheckBox xcbWrite;
		protected TreeView xtvTrustee;
		protected Button xbtUncheckAll;
		private uint hContext;
		protected CheckBox xcbAccess;
		private uint ObjectId;
		private uint propertyId;
		/// <summary>
		/// The trustee whose flags are shown in the checkboxes; it is kept in ViewState as
		/// "SelectedTruteeId".
		/// </summary>
		private uint selectedTruteeId;
		/// <summary>
		/// When true, CheckSession rebuilds the tree and the ViewState lists. On a postback it
		/// becomes true only when an add or remove request is applied.
		/// </summary>
		private bool memberListChange = false;
		/// <summary>
		/// Per-request copies of the 125 slots, read while the tree is rebuilt.
		/// </summary>
		private uint[] trusteeObjectId = new uint[125];
		private uint[] trusteeOtherInfo = new uint[125];
		/// <summary>
		/// The number of used slots; it is also stored in ViewState as "ObjectCount", which
		/// PutProperty reads.
		/// </summary>
		private uint objectCount;
		private Dtb.cDTB_PRPSET prop;

		/// <summary>
		/// Applies any pending add or delete request stored under this object's Session keys,
		/// rebuilds the tree if the list changed, and then saves prop back to Session.
		/// </summary>
		private void CheckSession(Global app, uint hContext, uint objectId){
			uint retCode;
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			StringBuilder buffer = new StringBuilder(256);

			// A trustee is added only if DtbGetObject finds it, it is not already in the list, and
			// a free slot exists. With all 125 slots full, the request is dropped without any
			// message.
			if (Session["Permissions_Add_" + ObjectId.ToString()] != null){
				uint lObjectId = uint.Parse(Session["Permissions_Add_" + ObjectId.ToString()].ToString());
				Dtb.cDTB_OBJECT addObj = new Dtb.cDTB_OBJECT();
				retCode = Dtb.DtbGetObject(hContext, lObjectId, 0, addObj);
				if (retCode == 0){
					int i;
					// This loop ends with i at 125 only when the id is not already present.
					for (i = 0; i < 125; i++) if (prop.objectId[i] == lObjectId) break;
					if (i == 125) {
						for (i = 0; i < 125; i++) if (prop.objectId[i] == uint.MaxValue) { 
							prop.objectId[i] = lObjectId;
							// Stale flags are removed so the rebuild below stores the default
							// flags; the rebuild only fills keys that are missing.
							ViewState.Remove("TrusteeOtherInfo_" + lObjectId.ToString());
							memberListChange = true;
							// A new trustee gets write, modify, create, delete, access and read,
							// which is every checkbox flag except supervisor.
							prop.otherInfo[i] = (uint)(Dtb.cDTB_SECURITY_FLAG.cSS_GEN_WRITE 
								| Dtb.cDTB_SECURITY_FLAG.cSS_GEN_MODIFY | Dtb.cDTB_SECURITY_FLAG.cSS_GEN_CREATE        
								| Dtb.cDTB_SECURITY_FLAG.cSS_GEN_DELETE | Dtb.cDTB_SECURITY_FLAG.cSS_GEN_ACCESS
								| Dtb.cDTB_SECURITY_FLAG.cSS_GEN_READ);
							break;
						}
					}
				}
				// The key is removed whatever the outcome, so each request is applied only once.
				Session.Remove("Permissions_Add_" + ObjectId.ToString());
			}

			// Every slot holding the id is freed, including duplicates, and its flags are set to
			// 0.
			if (Session["Permissions_Delete_" + ObjectId.ToString()] != null){
				uint lObjectId = uint.Parse(Session["Permissions_Delete_" + ObjectId.ToString()].ToString());
				for (int i = 0; i < 125; i++) if (prop.objectId[i] == lObjectId) {
					prop.objectId[i] = uint.MaxValue;
					prop.otherInfo[i] = 0;
					memberListChange = true;
				}
				Session.Remove("Permissions_Delete_" + ObjectId.ToString());
			}

			uint dbView = app.GetView("DATABASE");
			// The count is reset on every call, but ViewState["ObjectCount"] is rewritten only
			// when the list is rebuilt.
			objectCount = 0;
			if (memberListChange) {
				xtvTrustee.Nodes.Clear();
	
				for (uint i = 0; i < 125; i++){
					Dtb.cDTB_OBJECT trObj = new Dtb.cDTB_OBJECT();
					trusteeObjectId[i] = prop.objectId[i];
					trusteeOtherInfo[i] = prop.otherInfo[i];
					if (trusteeObjectId[i] == uint.MaxValue) continue;
					objectCount++;
					retCode = Dtb.DtbGetObject(hContext, trusteeObjectId[i], 0, trObj);
					buffer = new StringBuilder();
					if (obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_COLLECTION || obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_SYSGRP) 
						retCode = Dtb.DtbGetDisplayPath(hContext, trusteeObjectId[i], uint.MaxValue, 0, buffer);
					else buffer.Append (trObj.name);
					TreeNode node = new TreeNode();
					node.Text = buffer.ToString();
					node.CheckBox = false;
					// The node ID holds the trustee's object id as a decimal string, which the
					// selection code parses back.
					node.ID = trusteeObjectId.GetValue(i).ToString();
					node.ImageUrl = ImageClass.GetImageUrl(trObj.classId, (uint)obj.flags, true); 
					xtvTrustee.Nodes.Add(node);
				}

				// Ids are packed into TrusteeObjectId_0 to TrusteeObjectId_(n-1) with no gaps,
				// while flags are keyed by object id. For example, with ids 17 and 42 in slots 0
				// and 3, the keys become TrusteeObjectId_0=17 and TrusteeObjectId_1=42, and
				// ObjectCount=2.
				uint j = 0;
				for (uint i = 0; i < 125; i++){
					if (trusteeObjectId[i] == uint.MaxValue) continue;
					ViewState["TrusteeObjectId_" + j.ToString()] = trusteeObjectId[i];
					j ++;
					// Flags already in ViewState are kept, so checkbox edits survive a rebuild.
					// They win over prop.otherInfo, which the checkboxes never update.
					if (ViewState["TrusteeOtherInfo_" + trusteeObjectId[i].ToString()] == null) ViewState["TrusteeOtherInfo_" + trusteeObjectId[i].ToString()] = trusteeOtherInfo[i];
				}
				ViewState["ObjectCount"] = objectCount;
				// After a rebuild the first trustee is selected and shown. With no trustees left,
				// the checkboxes and the check-all buttons are disabled, but Add and Remove stay
				// enabled.
				if (xtvTrustee.Nodes.Count > 0) {
					xtvTrustee.SelectedNodeIndex = "0";
					TreeNode node = xtvTrustee.GetNodeFromIndex(xtvTrustee.SelectedNodeIndex);
					selectedTruteeId = uint.Parse(node.ID);
					ViewState["SelectedTruteeId"] = selectedTruteeId;
					ShowPermissions(selectedTruteeId);
				} else {
					xcbAccess.Enabled = false;
					xcbCreate.Enabled = false;
					xcbDelete.Enabled = false;
					xcbModify.Enabled = false;
					xcbRead.Enabled = false;
					xcbSupervisor.Enabled = false;
					xcbWrite.Enabled = false;
					xbtCheckAll.Enabled = false;
					xbtUncheckAll.Enabled = false;
				}
			}
			// Saving prop every time lets the next postback and a later GetProperty see trustees
			// that were added or removed but not yet saved.
			Session["Property_Permissions_" + objectId.ToString()] = prop;

		}

		/// <summary>
		/// Stores the context, object id and property id in ViewState, because Page_Load needs them
		/// on postback before any other method runs.
		/// </summary>
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag){
			prop = new Dtb.cDTB_PRPSET();
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();

			ObjectId = objectId;
			this.hContext = hContext;
			ViewState["objectId"] = objectId;
			ViewState["hContext"] = hContext;
			uint retCode = Dtb.DtbGetObject(hContext, objectId, 0, obj);
			if (retCode != 0) return;
			// Collections and system groups edit DTB_PROP_MEMBERS_OF; every other class edits
			// DTB_PROP_PERMISSIONS.
			if (obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_COLLECTION || obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_SYSGRP) propertyId = (uint)Dtb.cDTB_PID.DTB_PROP_MEMBERS_OF; else propertyId = (uint)Dtb.cDTB_PID.DTB_PROP_PERMISSIONS;
			ViewState["propertyId"] = propertyId;

			// The Session copy is used in preference to the database, so unsaved adds and removes
			// stay visible when the page is shown again.
			if (Session["Property_Permissions_" + objectId.ToString()] == null) {
				retCode = Dtb.DtbGetProperty(hContext, objectId, propertyId, prop);
				if (retCode != 0) return;
			} else prop = (Dtb.cDTB_PRPSET)Session["Property_Permissions_" + objectId.ToString()];

			xcbAccess.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_ACCESS);
			xcbCreate.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_CREATE);
			xcbDelete.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_DELETE);
			xcbModify.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_MODIFY);
			xcbRead.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_READ);
			xcbSupervisor.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_SUPERVISE);
			xcbWrite.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_WRITE);
			xbtAdd.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_ADD);
			xbtCheckAll.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_CHECKALL);
			xbtRemove.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_REMOVE);
			xbtUncheckAll.Text = UI.Message(UI.cMSGID.EDDB_PSN_PERM_UNCHECKALL);
			xtdPermissions.InnerText = UI.Message(UI.cMSGID.EDDB_PSN_PERM_PERMISSIONS);
			xtdTrustNote.InnerText = UI.Message(UI.cMSGID.EDDB_PSN_TRUSTEE_NOTE);

			// Forces a full rebuild of the tree and the ViewState lists on the initial display.
			memberListChange = true;
			CheckSession(app, hContext, objectId);
			WebColors webColors = new WebColors((Global)Context.ApplicationInstance);
			xtvTrustee.BorderColor = webColors.GetDefaultBorderColor();
			// Read-only mode also disables Add and Remove, which the empty-list case in
			// CheckSession leaves enabled.
			if (readonlyFlag) {
				xcbAccess.Enabled = false;
				xcbCreate.Enabled = false;
				xcbDelete.Enabled = false;
				xcbModify.Enabled = false;
				xcbRead.Enabled = false;
				xcbSupervisor.Enabled = false;
				xcbWrite.Enabled = false;
				xbtCheckAll.Enabled = false;
				xbtUncheckAll.Enabled = false;
				xbtAdd.Enabled = false;
				xbtRemove.Enabled = false;
			}
		}

		/// <summary>
		/// Builds a fresh set from ViewState instead of from the Session copy, because ViewState
		/// holds the checkbox edits. This needs ObjectCount in ViewState, which only CheckSession
		/// stores.
		/// </summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other){
			Dtb.cDTB_PRPSET prop = new Dtb.cDTB_PRPSET();
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			prop.objectId = new uint[125];
			prop.otherInfo = new uint[125];
			uint propertyId;
			
			uint retCode = Dtb.DtbGetObject(hContext, objectId, 0, obj);
			if (retCode != 0) return;
			if (obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_COLLECTION || obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_SYSGRP) propertyId = (uint)Dtb.cDTB_PID.DTB_PROP_MEMBERS_OF; else propertyId = (uint)Dtb.cDTB_PID.DTB_PROP_PERMISSIONS;
			objectCount = (uint)ViewState["ObjectCount"];
			for (uint i = 0; i < objectCount; i++){
				prop.objectId[i] = (uint)ViewState["TrusteeObjectId_" + i.ToString()];
				prop.otherInfo[i] = (uint)ViewState["TrusteeOtherInfo_" + prop.objectId[i].ToString()];
			}
			// Slots past the packed trustees are marked free with uint.MaxValue in both arrays.
			for (uint i = objectCount; i < 125; i++){
				prop.objectId[i] = uint.MaxValue;
				prop.otherInfo[i] = uint.MaxValue;
			}
			retCode = Dtb.DtbPutProperty(hContext, objectId, propertyId, prop);
			if (retCode != 0) return;
			// The Session copy is dropped only after a successful write and only when other is 0;
			// otherwise it stays for later postbacks.
			if (other == 0) Session.Remove("Property_Permissions_" + objectId.ToString());
		}

		/// <summary>
		/// Discards the unsaved list, so the next GetProperty reloads it from the database.
		/// </summary>
		public void OnCancel(Global pApp, uint hContext, uint objectId) {
			Session.Remove("Property_Permissions_" + objectId.ToString());
		}

		public string GetPropertyName() { return UI.Message(UI.cMSGID.EDDB_PSN_PERMISSIONS); }

		public Dtb.cDTB_PID GetPropertyId() { return Dtb.cDTB_PID.DTB_PROP_PERMISSIONS; }

		/// <summary>
		/// Each checkbox is checked exactly when its bit is set in the trustee's stored flags. With
		/// the default flags given to a new trustee, every box except Supervisor is checked.
		/// </summary>
		private void ShowPermissions(uint trusteeId){
			uint myPermission = (uint)ViewState["TrusteeOtherInfo_" + trusteeId.ToString()];
			
			xcbAccess.Checked = ((myPermission & (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_ACCESS) == 0)? false: true;
			xcbCreate.Checked = ((myPermission & (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_CREATE) == 0) ? false: true;
			xcbDelete.Checked = ((myPermission & (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_DELETE) == 0) ? false: true;
			xcbModify.Checked = ((myPermission & (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_MODIFY) == 0) ? false: true;
			xcbRead.Checked = ((myPermission & (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_READ) == 0) ? false: true;
			xcbSupervisor.Checked = ((myPermission & (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_SUPERVISOR) == 0) ? false: true;
			xcbWrite.Checked = ((myPermission & (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_WRITE) == 0) ? false: true;
		}

		/// <summary>
		/// Starts from the stored flags and sets or clears only the seven checkbox bits, so any
		/// other bit in the value is kept unchanged.
		/// </summary>
		private uint GetPermissions(uint trusteeId){
			uint myPermission = (uint)ViewState["TrusteeOtherInfo_" + trusteeId.ToString()];
			
							
			if (xcbSupervisor.Checked) myPermission |= (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_SUPERVISOR; else myPermission &= ~(uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_SUPERVISOR;
			if (xcbAccess.Checked) myPermission |= (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_ACCESS; else myPermission &= ~(uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_ACCESS;
			if (xcbCreate.Checked) myPermission |= (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_CREATE; else myPermission &= ~(uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_CREATE;
			if (xcbDelete.Checked) myPermission |= (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_DELETE; else myPermission &= ~(uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_DELETE;
			if (xcbModify.Checked) myPermission |= (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_MODIFY; else myPermission &= ~(uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_MODIFY;
			if (xcbRead.Checked) myPermission |= (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_READ; else myPermission &= ~(uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_READ;
			if (xcbWrite.Checked) myPermission |= (uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_WRITE; else myPermission &= ~(uint)Dtb.cDTB_SECURITY_FLAG.cSS_GEN_WRITE;

			return myPermission;

		}

		private void Page_Load(object sender, System.EventArgs e){
			// Before GetProperty has stored its keys, the page does nothing on load.
			if (ViewState["hContext"] == null || ViewState["objectId"] == null || ViewState["propertyId"] == null) return;
			if (IsPostBack){
				Global app = (Global)Context.ApplicationInstance;
				uint retCode;
				if (ViewState["hContext"] != null) hContext = (uint)ViewState["hContext"]; else return;
				if (ViewState["objectId"] != null) ObjectId = (uint)ViewState["objectId"]; else return;
				if (ViewState["propertyId"] != null) propertyId = (uint)ViewState["propertyId"]; else return;
				// Reloads the working set, from Session if present and otherwise from the
				// database, because fields do not survive between requests.
				prop = new Dtb.cDTB_PRPSET();

				if (Session["Property_Permissions_" + ObjectId.ToString()] == null) {
					retCode = Dtb.DtbGetProperty(hContext, ObjectId, propertyId, prop);
					if (retCode != 0) return;
				} else prop = (Dtb.cDTB_PRPSET)Session["Property_Permissions_" + ObjectId.ToString()];
				// Page_Load runs before the click and selection handlers, so this saves the
				// checkboxes for the trustee that was selected before the user's action.
				if (xtvTrustee.Nodes.Count > 0 && ViewState["SelectedTruteeId"] != null) {
					selectedTruteeId = (uint)ViewState["SelectedTruteeId"];
					ViewState["TrusteeOtherInfo_" + selectedTruteeId.ToString()] = GetPermissions(selectedTruteeId);
				}
				// Must run before the selection handling below so a trustee added or removed by a
				// popup is reflected first.
				CheckSession(app, hContext, ObjectId);
				// Saves the checkboxes again for the selection, which may have changed during a
				// rebuild, then re-enables the edit controls that the empty-list case may have
				// disabled.
				if (xtvTrustee.Nodes.Count > 0) {
					if (ViewState["SelectedTruteeId"] == null) return;
					selectedTruteeId = (uint)ViewState["SelectedTruteeId"];
					ViewState["TrusteeOtherInfo_" + selectedTruteeId.ToString()] = GetPermissions(selectedTruteeId);
					xcbAccess.Enabled = true;
					xcbCreate.Enabled = true;
					xcbDelete.Enabled = true;
					xcbModify.Enabled = true;
					xcbRead.Enabled = true;
					xcbSupervisor.Enabled = true;
					xcbWrite.Enabled = true;
					xbtCheckAll.Enabled = true;
					xbtUncheckAll.Enabled = true;
				}
			}
		}
		#region Control Events
		/// <summary>
		/// Runs after Page_Load has saved the flags of the previous trustee, then loads the newly
		/// selected trustee's flags into the checkboxes.
		/// </summary>
		private void xtvTrustee_SelectIndex(object sender, TreeViewSelectEventArgs e)
		{
			TreeView treeView = (TreeView)sender;			
			TreeNode node = treeView.GetNodeFromIndex(e.NewNode);
			selectedTruteeId = uint.Parse(node.ID);
			ShowPermissions(selectedTruteeId);  
			ViewState["SelectedTruteeId"] = selectedTruteeId;
		}

				
		/// <summary>
		/// Only opens a confirmation popup, passing the node id and the Session key
		/// Permissions_Delete_&lt;ObjectId&gt;. The removal itself happens in CheckSession on a
		/// later postback, once that key is set.
		/// </summary>
		private void xbtRemove_Click(object sender, System.EventArgs e)
		{
			TreeNode node = new TreeNode();
			node = xtvTrustee.GetNodeFromIndex(xtvTrustee.SelectedNodeIndex.ToString());

			// Does nothing when no trustee is selected.
			if (node == null) return;
			
			
			string scriptString;
			scriptString = "'Page_YesNo.aspx?view=DATABASE&objectId=" + ObjectId.ToString()
				+ "&messageId=" + ((uint)UI.cMSGID.EDDB_CKW_DO_YOU_WANT_DEL).ToString()
				+ "&other1=" + "Property_Permissions.ascx" + "&other2=" + node.ID
				+ "&other3=" + "Permissions_Delete_" + ObjectId.ToString()
				+ "','Delete','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";
			WebUtil.PopupWindow(this.Page, scriptString, false);		
		}

		/// <summary>
		/// Only changes the checkboxes; GetPermissions stores the flags on the next postback.
		/// </summary>
		private void xbtCheckAll_Click(object sender, System.EventArgs e)
		{
			xcbAccess.Checked = true;
			xcbCreate.Checked = true;
			xcbDelete.Checked = true;
			xcbModify.Checked = true;
			xcbRead.Checked = true;
			xcbSupervisor.Checked = true;
			xcbWrite.Checked = true;
		}

		private void xbtUncheckAll_Click(object sender, System.EventArgs e)
		{
			xcbAccess.Checked = false;
			xcbCreate.Checked = false;
			xcbDelete.Checked = false;
			xcbModify.Checked = false;
			xcbRead.Checked = false;
			xcbSupervisor.Checked = false;
			xcbWrite.Checked = false;
		}
		/// <summary>
		/// Opens an object picker rooted at 0 for collections and system groups and at the local
		/// server for other objects. The picker is told to report its choice under the Session key
		/// Permissions_Add_&lt;ObjectId&gt;.
		/// </summary>
		private void xbtAdd_Click(object sender, System.EventArgs e)
		{
			string view = Request["view"];
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			uint retCode = Dtb.DtbGetObject(hContext, ObjectId, 0, obj);
			if (retCode != 0) return;
			uint rootObjectId;
			if (obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_COLLECTION 
				|| obj.classId == Dtb.cDTB_CLASS.DTB_CLASS_SYSGRP) rootObjectId = 0;
			else rootObjectId = (uint)Dtb.cDTB_SERVER.DTB_SRVLOCAL;

			string scriptString;
			scriptString = "'Page_SelectObject.aspx?view=DATABASE&parentView=" + (view == null ? "" : Uri.EscapeDataString(view)) + "&objectId=" + ObjectId.ToString()
				+ "&rootObjectId=" + rootObjectId.ToString()
				+ "&sessionControl=Permissions_Add_" + ObjectId.ToString()
				+ "','Select_User_Group','width=550,height=400,scrollbars=true,alwaysRaised=yes,resizable=yes'";
			WebUtil.PopupWindow(this.Page, scriptString, false);		

		}
		#endregion
		override protected void OnInit(EventArgs e){
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.xtvTrustee.SelectedIndexChange += new SelectEventHandler(this.xtvTrustee_SelectIndex);
			this.xbtCheckAll.Click += new EventHandler(this.xbtCheckAll_Click);
			this.xbtUncheckAll.Click += new EventHandler(this.xbtUncheckAll_Click);			
			this.xbtAdd.Click += new EventHandler(this.xbtAdd_Click);
			this.xbtRemove.Click += new EventHandler(this.xbtRemove_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
