/*
 * Lets a user view and edit a stored logon-control property for one object: account and password
 * flags, numeric limits, two expiration dates and a list of up to 16 machine ids. GetProperty
 * loads the property from the session copy or from Dtb, fills the controls and calls CheckSession.
 * CheckSession applies any machine added or deleted through a popup, rebuilds the tree view and
 * writes the property back to the session under a key built from the object id. On postback,
 * Page_Load repeats that load and the CheckSession call, using the context kept in ViewState.
 * PutProperty lays the control values over the session copy and writes it with DtbPutProperty,
 * while OnCancel drops the session copy.
 */
namespace Backup.PropertyPages
{
	using System;
	using System.Text;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Backup;
	using static Backup.Dtb;
	using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

	/// <summary>
	///		Summary description for Property_LogonControl.
	/// </summary>
	public abstract class Property_LogonControl : System.Web.UI.UserControl, Property_Page
	{
		protected System.Web.UI.WebControls.CheckBox xcbAccountDisabled;
		protected System.Web.UI.WebControls.CheckBox xcbLimitGraceLogins;
        protected System.Web.UI.WebControls.DropDownList xddlGraceLoginsAllowed;
		protected System.Web.UI.WebControls.DropDownList xddlNumberOfConnections;
		protected System.Web.UI.WebControls.Label xlbDateAccountExpires;
		protected System.Web.UI.WebControls.DropDownList xddlDateAcctExpires;
		protected System.Web.UI.WebControls.DropDownList xddlRemainingGraceLogons;
		protected System.Web.UI.WebControls.Button xbnAdd;
		protected System.Web.UI.WebControls.Button xbnDelete;
		protected System.Web.UI.WebControls.CheckBox xcbPasswordRequired;
		protected System.Web.UI.WebControls.CheckBox xcbAllowUser;
		protected System.Web.UI.WebControls.DropDownList xddlMinPasswordLength;
		protected System.Web.UI.WebControls.CheckBox xcbRequireUnique;
		protected System.Web.UI.WebControls.CheckBox xcbForcePeriodic;
		protected System.Web.UI.WebControls.DropDownList xddlDaysBetweenChanges;
		protected System.Web.UI.WebControls.DropDownList xddlDatePasswordExpires;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbExpiration;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbGraceLoginsAllowed;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbConnection;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbNumberOfConnections;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbLogonFromTheseMachines;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbGraceLogons;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbRemainingGraceLogons;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbPassword;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbMinimumPasswordLength;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbDaysBetweenChanges;
		protected System.Web.UI.HtmlControls.HtmlTableCell xlbDatePasswordExpires;
		protected Microsoft.Web.UI.WebControls.TreeView xtvMachineList;

		private Global m_App;
		/// <summary>
		/// Both ids are restored from ViewState in Page_Load on postback, and PutProperty writes
		/// with these fields rather than with its own parameters.
		/// </summary>
		protected uint m_hContext = 0;		// Backup object server context
		protected uint m_objectId = 0;		// ObjectId of property/node being displayed
		public string viewName;				// Datasource name (DATBASE or REMOTE)
		/// <summary>
		/// Working copy of the property; its limitToNodeObjectId array has 16 slots, where
		/// uint.MaxValue marks an empty slot.
		/// </summary>
		private cDTB_PRPLOGONCONTROL prop;
		/// <summary>
		/// Starts false on every request and is set only by a machine add or delete, or forced by
		/// GetProperty. CheckSession rebuilds the tree view only when it is true.
		/// </summary>
		private bool machineListChange = false;

		/// <summary>
		/// Applies a pending add or delete of a machine id found in the session, rebuilds the tree
		/// if the list changed, and always stores prop back into the session.
		/// </summary>
		private void CheckSession(Global app, uint hContext, uint objectId)
		{
			uint i, status;
			uint viewId = app.GetView("DATABASE");
			cDTB_OBJECT dtbObj = new cDTB_OBJECT ();

			// The new Machine node has been returned
			if (Session["LogonControl_Machine_Add_"+objectId.ToString()] != null)
			{
				// The key name matches the sessionControl argument that xbnAdd_Click passes to the
				// selection page, and its value is parsed as the chosen object id.
				uint newMachineID = uint.Parse(Session["LogonControl_Machine_Add_"+objectId.ToString()].ToString());
				status = Dtb.DtbGetObject(viewId, newMachineID, 0, dtbObj);
				// Only file-server objects are accepted; any other class is ignored, although the
				// key is still removed below.
				if ((uint)dtbObj.classId == (UInt32) cRDB_CLASSID.RDB_CLASSID_FILESERVER) 
				{
					// Make sure this Machine ID isn't already in the property
					for (i=0; i<16; ++i) {
						if (newMachineID == prop.limitToNodeObjectId[i]) break;
					}
					// Add the new Machine Id	
					if (i == 16) 
					{
						// Fills the first empty slot. When all 16 slots are taken, the id is
						// dropped and machineListChange stays false.
						for (i=0; i<16; ++i)
							if (prop.limitToNodeObjectId[i] == uint.MaxValue)
							{
								prop.limitToNodeObjectId[i] = newMachineID;
								machineListChange = true;
								break;
							}
					}
				}
				
				// Removed on every path, so the same selection is applied only once.
				Session.Remove ("LogonControl_Machine_Add_"+objectId.ToString());
			}
			
			// A machine was deleted from the list
			if (Session["LogonControl_Machine_Delete_"+objectId.ToString()] != null)
			{
				// The key matches other3 from xbnDelete_Click. Only the first slot holding the id
				// is emptied, and an id not in the list changes nothing.
				uint deleteMachineID = uint.Parse(Session["LogonControl_Machine_Delete_"+objectId.ToString()].ToString());
				for (i=0; i<16; ++i)
					if (deleteMachineID == prop.limitToNodeObjectId[i])
					{
						prop.limitToNodeObjectId[i] = uint.MaxValue;
						machineListChange = true;
						break;
					}
				Session.Remove ("LogonControl_Machine_Delete_"+objectId.ToString());
			}

			// Add new machines			
			if (machineListChange)
			{
				// The tree is rebuilt in slot order. A machine added after a delete fills the
				// freed slot, so it can appear above older entries.
				this.xtvMachineList.Nodes.Clear();
				for (i=0; i<16; ++i)
				{
					uint machineId = prop.limitToNodeObjectId[i];
					if (machineId == uint.MaxValue) continue;

					status = Dtb.DtbGetObject(viewId, machineId, 0, dtbObj);
					// A slot whose object can no longer be read is emptied, so the id is also
					// dropped from the property saved to the session.
					if (status != 0) {
						prop.limitToNodeObjectId[i] = uint.MaxValue;
						continue;
					}

					TreeNode newNode = new TreeNode();
					newNode.Text = dtbObj.name.ToString();
					newNode.CheckBox = false;
					// The node ID carries the machine's object id; xbnDelete_Click passes it on as
					// other2.
					newNode.ID = dtbObj.objectId.ToString();
					newNode.ImageUrl = Backup.Components.ImageClass.GetImageUrl(dtbObj.classId, dtbObj.flags, true);
					this.xtvMachineList.Nodes.Add(newNode);
				}
			}

			// Save the property as a session variable
			Session["Property_LogonControl_"+objectId.ToString()] = prop;

			return;
		}
        #region Member Function Implementation
        public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{	
			int	ndx;
			uint status = 0;
			prop = new cDTB_PRPLOGONCONTROL();

			this.m_App = app;
			this.m_hContext = hContext;
			this.m_objectId = objectId;

			// Save context in viewstate
			this.ViewState["objectId"] = this.m_objectId;
			// Page_Load reads these two entries on postback and does nothing while either is
			// missing.
			this.ViewState["hContext"] = this.m_hContext;


			//Localize the page
			xlbExpiration.InnerText = UI.Message(UI.cMSGID.MSG_Logon_Expiration);
			xlbGraceLogons.InnerText = UI.Message(UI.cMSGID.MSG_Logon_GraceLogons);
			xcbAccountDisabled.Text = UI.Message(UI.cMSGID.MSG_Logon_AccountDisabled);
			xlbDateAccountExpires.Text = UI.Message(UI.cMSGID.MSG_Logon_DateAccountExpires);
            xcbLimitGraceLogins.Text = UI.Message(UI.cMSGID.MSG_Logon_LimitGraceLogins);
			xlbGraceLoginsAllowed.InnerText = UI.Message(UI.cMSGID.MSG_Logon_GraceLoginsAllowed);
			xlbRemainingGraceLogons.InnerText = UI.Message(UI.cMSGID.MSG_Logon_RemainingGraceLogons);
			xlbPassword.InnerText = UI.Message(UI.cMSGID.MSG_Logon_Password);
			xcbPasswordRequired.Text = UI.Message(UI.cMSGID.MSG_Logon_PasswordRequired);
			xlbMinimumPasswordLength.InnerText = UI.Message(UI.cMSGID.MSG_Logon_MinimumPasswordLength);
			xcbRequireUnique.Text = UI.Message(UI.cMSGID.MSG_Logon_RequireUnique);
			xcbForcePeriodic.Text = UI.Message(UI.cMSGID.MSG_Logon_ForcePeriodic);
			xlbDaysBetweenChanges.InnerText = UI.Message(UI.cMSGID.MSG_Logon_DaysBetweenChanges);
			xlbDatePasswordExpires.InnerText = UI.Message(UI.cMSGID.MSG_Logon_DatePasswordExpires);
			xlbConnection.InnerText = UI.Message(UI.cMSGID.MSG_Logon_Connection);
			xlbNumberOfConnections.InnerText = UI.Message(UI.cMSGID.MSG_Logon_NumberOfConnections);
			xlbLogonFromTheseMachines.InnerText = UI.Message(UI.cMSGID.MSG_Logon_LogonFromTheseMachines);
			xbnAdd.Text = UI.Message(UI.cMSGID.MSG_Logon_Add);
			xbnDelete.Text = UI.Message(UI.cMSGID.MSG_Logon_Delete);
			xcbAllowUser.Text = UI.Message(UI.cMSGID.MSG_Logon_AllowUser);

			// Enable all password checkboxes and fields
			this.xddlMinPasswordLength.Enabled = true;
			this.xcbRequireUnique.Enabled = true;
			this.xcbForcePeriodic.Enabled = true;
			this.xddlDaysBetweenChanges.Enabled = true;
			this.xddlDatePasswordExpires.Enabled = true;
			this.xcbAllowUser.Enabled = true;

			// Load or Obtain the property
			if (Session["Property_LogonControl_"+objectId.ToString()] == null)
			{
				// If the read fails, the method returns here. The controls stay unfilled, the tree
				// stays empty and no session copy is stored.
				status = Dtb.DtbGetProperty(hContext, objectId, (uint)cDTB_PID.cPID_LOGIN_CONTROL, this.prop);
				if (status != 0) return;
			} else {
				prop = (cDTB_PRPLOGONCONTROL) Session["Property_LogonControl_"+objectId.ToString()];
			}

			// Load the property accordingly
			if (prop.accountDisabled != 0)
				this.xcbAccountDisabled.Checked = true;
			// Checkboxes are only set, never cleared, so a zero flag leaves each box as it already
			// was.
			if (prop.allowUserToChangePassword != 0)
				this.xcbAllowUser.Checked = true;
			if (prop.requirePassword != 0)
				this.xcbPasswordRequired.Checked = true;
			// Each numeric list holds the numbers from 1 to twice the stored value, and index
			// value-1 selects the stored number. For example, graceLoginsAllowed 3 gives items 1
			// to 6, with index 2 showing 3. A stored 0 gives an empty list and index -1, and the
			// largest value offered is double the current one.
			for (ndx=0; ndx < prop.graceLoginsAllowed*2; ++ndx)
				this.xddlGraceLoginsAllowed.Items.Add((ndx+1).ToString());
			this.xddlGraceLoginsAllowed.SelectedIndex = (int)prop.graceLoginsAllowed-1;
			for (ndx=0; ndx < prop.remainingGraceLogins*2; ++ndx)
				xddlRemainingGraceLogons.Items.Add((ndx+1).ToString());
			xddlRemainingGraceLogons.SelectedIndex = (int)prop.remainingGraceLogins-1;
			if (prop.limitGraceLogins != 0)
				xcbLimitGraceLogins.Checked = true;
			if (prop.forcePeriodicPasswordChange != 0)
				xcbForcePeriodic.Checked = true;
			if (prop.requireUniquePasswords != 0) 
				xcbRequireUnique.Checked = true;
			for (ndx=0; ndx < prop.numberOfConcurrentConnections * 2; ++ndx)
				xddlNumberOfConnections.Items.Add((ndx+1).ToString());
			xddlNumberOfConnections.SelectedIndex = (int)prop.numberOfConcurrentConnections-1;
			for (ndx=0; ndx < prop.minimumPasswordLength*2; ++ndx)
				this.xddlMinPasswordLength.Items.Add((ndx+1).ToString());
			xddlMinPasswordLength.SelectedIndex = (int)prop.minimumPasswordLength-1;
			for (ndx=0; ndx < prop.daysBetweenPasswordChange*2; ++ndx)
				xddlDaysBetweenChanges.Items.Add((ndx+1).ToString());
			xddlDaysBetweenChanges.SelectedIndex = (int)prop.daysBetweenPasswordChange-1;

			// Convert the 2 Expiration Date properties to drop down lists. Load 90 days (+/-45 days for each
			// list, one for account expiration, one for password expiration)
			StringBuilder lt = new StringBuilder(1024);
			string[] dateString = new string[5];

			// Format the account expiration date
			status = Svc.SvcFormatDateTimeString (prop.accountExpirationDate, "%y %m %d", lt);
			// Break out the components
			dateString = lt.ToString().Split(' ');

			// SvcFormatDateTimeString wrote the date as space-separated year, month and day, which
			// are parsed here in that order.
			System.DateTime dateTime = new System.DateTime((Int32)UInt32.Parse(dateString[0]), (Int32)UInt32.Parse(dateString[1]), (Int32)UInt32.Parse(dateString[2]));
			// The list spans from 45 days before to 44 days after the date, so the stored date
			// itself is item 45.
			for (ndx=-45; ndx < 45; ++ndx)
				this.xddlDateAcctExpires.Items.Add((dateTime.AddDays((Int32)ndx)).ToShortDateString());

			// Convert the Password Expiration properties to drop down lists
			status = Svc.SvcFormatDateTimeString (prop.passwordExpirationDate, "%y %m %d", lt);
			// Break out the components
			dateString = lt.ToString().Split(' ');

			dateTime = new System.DateTime((Int32)UInt32.Parse(dateString[0]), (Int32)UInt32.Parse(dateString[1]), (Int32)UInt32.Parse(dateString[2]));
			// The password expiration list follows the same 90-item scheme, with its stored date
			// at item 45.
			for (ndx=-45; ndx < 45; ++ndx)
				this.xddlDatePasswordExpires.Items.Add((dateTime.AddDays((Int32)ndx)).ToShortDateString());

			// Forcing the flag makes CheckSession build the tree from the loaded slots and store
			// prop in the session, which PutProperty requires before it saves anything.
			machineListChange = true;
			CheckSession(app, hContext, objectId);

			// If readonly, disable property ability to change settings on server
			if (readonlyFlag == true)
			{
				// Disabling comes after loading, so the values still show but cannot be changed.
				xbnAdd.Enabled = false;
				xbnDelete.Enabled = false;
				this.xcbAccountDisabled.Enabled = false;
				this.xcbAllowUser.Enabled = false;
				this.xcbForcePeriodic.Enabled = false;
				this.xcbLimitGraceLogins.Enabled = false;
				this.xcbPasswordRequired.Enabled = false;
				this.xcbRequireUnique.Enabled = false;
				this.xddlDateAcctExpires.Enabled = false;
				this.xddlDatePasswordExpires.Enabled = false;
				this.xddlDaysBetweenChanges.Enabled = false;
				this.xddlGraceLoginsAllowed.Enabled = false;
				this.xddlMinPasswordLength.Enabled = false;
				this.xddlNumberOfConnections.Enabled = false;
				this.xddlRemainingGraceLogons.Enabled = false;
				this.xtvMachineList.Enabled = false;
			}
		}

		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{
			uint	status;

			status = 0;

			// If nothing has been modified, don't save the new values.
			if ( Session["Property_LogonControl_"+objectId.ToString()] == null )
				return;

			// Retrieve the stored copy from session and save it into the object
			cDTB_PRPLOGONCONTROL prop = new cDTB_PRPLOGONCONTROL();
			// The session copy already carries the machine-list edits from CheckSession; the
			// control values are laid over it below.
			prop = (cDTB_PRPLOGONCONTROL) Session["Property_LogonControl_"+objectId.ToString()];

			// Each checkbox maps to 1 when checked and 0 otherwise.
			if (xcbAccountDisabled.Checked)
				prop.accountDisabled = 1;
			else
				prop.accountDisabled = 0;
			if (xcbAllowUser.Checked)
				prop.allowUserToChangePassword = 1;
			else
				prop.allowUserToChangePassword = 0;
			if (xcbLimitGraceLogins.Checked)
				prop.limitGraceLogins = 1;
			else
				prop.limitGraceLogins = 0;
			// Each numeric value is read from the selected item's text, which holds the number
			// itself and not the index. For example, index 2 gives text "3". An empty list (a stored 0)
			// keeps the stored value.
			if (this.xddlNumberOfConnections.SelectedIndex >= 0) prop.numberOfConcurrentConnections = uint.Parse(this.xddlNumberOfConnections.Items[this.xddlNumberOfConnections.SelectedIndex].Text);
			if (xcbForcePeriodic.Checked)
				prop.forcePeriodicPasswordChange = 1;
			else
				prop.forcePeriodicPasswordChange = 0;
			if (this.xddlGraceLoginsAllowed.SelectedIndex >= 0) prop.graceLoginsAllowed = uint.Parse(this.xddlGraceLoginsAllowed.Items[this.xddlGraceLoginsAllowed.SelectedIndex].Text);
			if (this.xddlMinPasswordLength.SelectedIndex >= 0) prop.minimumPasswordLength = uint.Parse(this.xddlMinPasswordLength.Items[this.xddlMinPasswordLength.SelectedIndex].Text);
			if (this.xddlDaysBetweenChanges.SelectedIndex >= 0) prop.daysBetweenPasswordChange =  uint.Parse(this.xddlDaysBetweenChanges.Items[this.xddlDaysBetweenChanges.SelectedIndex].Text);
			if (this.xddlRemainingGraceLogons.SelectedIndex >= 0) prop.remainingGraceLogins = uint.Parse(this.xddlRemainingGraceLogons.Items[this.xddlRemainingGraceLogons.SelectedIndex].Text);
			if (xcbPasswordRequired.Checked)
				prop.requirePassword = 1;
			else
				prop.requirePassword = 0;
			if (xcbRequireUnique.Checked)
				prop.requireUniquePasswords = 1;
			else
				prop.requireUniquePasswords = 0;

			// Convert from a date in string format to UINT32
			status = Svc.SvcParseDateTimeString(0, this.xddlDateAcctExpires.Items[this.xddlDateAcctExpires.SelectedIndex].Text, "", ref prop.accountExpirationDate);
			if (app.Check(status)) return;
			status = Svc.SvcParseDateTimeString(0, this.xddlDatePasswordExpires.Items[this.xddlDatePasswordExpires.SelectedIndex].Text, "", ref prop.passwordExpirationDate);
			if (app.Check(status)) return;

			// Writes with the fields set by GetProperty or restored in Page_Load, not with the
			// hContext and objectId parameters.
			status = Dtb.DtbPutProperty(this.m_hContext, this.m_objectId, (uint)cDTB_PID.cPID_LOGIN_CONTROL, prop);
			if (app.Check(status)) return;

			// Clear session state unless we are working with the ERROR dialog box
			if (other == 0)
				Session.Remove("Property_LogonControl_"+objectId.ToString());

			return;
		}

		/// <summary>
		/// Dropping the session copy discards machine-list edits not yet written, so the next
		/// GetProperty reads the property from Dtb again.
		/// </summary>
		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			Session.Remove("Property_LogonControl_"+objectId.ToString());
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MSG_Logon_Tab);
		}

		public cDTB_PID GetPropertyId()
		{
			return cDTB_PID.cPID_LOGIN_CONTROL;
		}

		/// <summary>
		/// ASP.NET raises Load before button and checkbox events, so on a postback any pending add
		/// or delete key from the popups is applied here before those handlers run.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// If Context is invalid, don't try to display anything
			if (ViewState["hContext"] == null || ViewState["objectId"] == null)
				return;

			if (this.IsPostBack)
			{
				uint status;
				Global app = (Global)Context.ApplicationInstance;
				
				this.m_hContext = (uint)ViewState["hContext"];
				this.m_objectId = (uint)ViewState["objectId"];

				// prepare this.prop
				if (Session["Property_LogonControl_"+this.m_objectId.ToString()] == null)
				{
					prop = new cDTB_PRPLOGONCONTROL();
					status = Dtb.DtbGetProperty(this.m_hContext, m_objectId, (uint)cDTB_PID.cPID_LOGIN_CONTROL, prop);
					if (status != 0) return;
				} else {
					this.prop = (cDTB_PRPLOGONCONTROL) Session["Property_LogonControl_"+this.m_objectId.ToString()];
				}

				// machineListChange is still false here, so the tree is rebuilt only when an add
				// or delete actually changes the slots.
				CheckSession(app, this.m_hContext, this.m_objectId);
			}
		}

		/// <summary>
		/// Enables the password-dependent controls when checked and disables them otherwise. When
		/// checked, it also enables the two lists tied to xcbForcePeriodic, whatever the state of
		/// that box.
		/// </summary>
		private void xcbPasswordRequired_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox checkbox = (CheckBox) sender;
			if (checkbox.Checked) {
				this.xddlMinPasswordLength.Enabled = true;
				this.xcbRequireUnique.Enabled = true;
				this.xcbForcePeriodic.Enabled = true;
				this.xddlDaysBetweenChanges.Enabled = true;
				this.xddlDatePasswordExpires.Enabled = true;
				this.xcbAllowUser.Enabled = true;
			}
			else 
			{
				this.xddlMinPasswordLength.Enabled = false;
				this.xcbRequireUnique.Enabled = false;
				this.xcbForcePeriodic.Enabled = false;
				this.xddlDaysBetweenChanges.Enabled = false;
				this.xddlDatePasswordExpires.Enabled = false;
				this.xcbAllowUser.Enabled = false;
			}
		}

		/// <summary>
		/// Toggles only the days-between-changes and password-expiration lists.
		/// </summary>
		private void xcbForcePeriodic_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox checkbox = (CheckBox) sender;
			if (checkbox.Checked) {
				xddlDaysBetweenChanges.Enabled = true;
				xddlDatePasswordExpires.Enabled = true;
			}
			else 
			{
				xddlDaysBetweenChanges.Enabled = false;
				xddlDatePasswordExpires.Enabled = false;
			}
		}

		/// <summary>
		/// Opens a selection page in a popup, and the sessionControl parameter names the session
		/// key CheckSession reads for the chosen machine id. The string is the quoted URL, window
		/// name and window features, separated by commas.
		/// </summary>
		private void xbnAdd_Click(object sender, System.EventArgs e)
		{
			uint rootObjectId = 4294967292;
			string loadString = "'Page_SelectObject.aspx?view=DATABASE"
				+ "&parentView=SECURITY"
				+ "&objectId=" + m_objectId.ToString() 
				+ "&rootObjectId=" + rootObjectId.ToString() 
				+ "&sessionControl=LogonControl_Machine_Add_"+ m_objectId.ToString()
				+ "','Select_Machine','width=550,height=400,scrollbars=true,alwaysRaised=yes,resizable=yes'";
			
			WebUtil.PopupWindow(Page, loadString, false);
		}

		private void xbnDelete_Click(object sender, System.EventArgs e)
		{
			TreeNode targetNode = new TreeNode();
			targetNode =  xtvMachineList.GetNodeFromIndex(xtvMachineList.SelectedNodeIndex.ToString());

			// No Node has been selected in the tree view
			if (targetNode == null) 
				return;
			// Opens a confirmation popup. other2 carries the selected node's ID, which is the
			// machine object id, and other3 names the session key CheckSession reads to remove it.
			string loadString = "'Page_YesNo.aspx?view=SECURITY"
				+ "&objectId=" + m_objectId.ToString() 
				+ "&messageId=460226"
				+ "&other1=Property_LogonControl.ascx"
				+ "&other2=" + targetNode.ID
				+ "&other3=LogonControl_Machine_Delete_"+ m_objectId.ToString()
				+ "','Delete','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";
			WebUtil.PopupWindow(Page, loadString, false);
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are attached before base.OnInit runs, so Page_Load and the button and checkbox
		/// handlers are all wired by the time their events fire.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
			this.xbnAdd.Click += new System.EventHandler(this.xbnAdd_Click);
			this.xbnDelete.Click += new System.EventHandler(this.xbnDelete_Click);
			this.xcbPasswordRequired.CheckedChanged += new System.EventHandler(this.xcbPasswordRequired_CheckedChanged);
			this.xcbForcePeriodic.CheckedChanged += new System.EventHandler(this.xcbForcePeriodic_CheckedChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}
}
