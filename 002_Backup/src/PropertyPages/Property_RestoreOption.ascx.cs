namespace Backup.PropertyPages
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Text;

	/// <summary>
	/// Restore job options page. The edited option set lives in Session under
	/// "Property_RestoreOption_" plus the object id, so it survives across postbacks and popup
	/// windows until PutProperty or OnCancel removes it.
	/// </summary>
	public abstract class Property_RestoreOption : System.Web.UI.UserControl, Backup.PropertyPages.Property_Page
	{

		protected System.Web.UI.WebControls.DropDownList XdlPasses;
		protected System.Web.UI.WebControls.DropDownList XdlDelay;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltPasses;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltDelay;
		protected System.Web.UI.HtmlControls.HtmlTableCell Td1;
		protected System.Web.UI.WebControls.DropDownList XdlLogOptions;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltDevice;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltLogOptions;

		private uint hContext;

		// List of device control
		protected Microsoft.Web.UI.WebControls.TreeView XtvDeviceList;
		protected System.Web.UI.WebControls.Button XbtAddDevice;
		protected System.Web.UI.WebControls.Button XbtDeleteDevice;
		protected System.Web.UI.WebControls.Button xbtAdvanceOpt;
		protected System.Web.UI.WebControls.CheckBox XcbRestore;
		private uint ObjectId;

		private Dtb.cDTB_PRPJOBOPTIONS prop;

		private bool deviceListChange = false;

		/// <summary>
		/// Applies any device add or delete left in Session by the popups, rebuilds the tree if the
		/// list changed, and stores the option set back in Session. It needs prop to be loaded
		/// first.
		/// </summary>
		private void CheckSession (Global app, uint hContext, uint objectId)
		{
			uint apiRetval, nodeId;
			uint dbview;
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			StringBuilder path = new StringBuilder(256);

			// Get the database view
			dbview = app.GetView("DATABASE");


			// Check if we need to add new device
			if (Session["RestoreOption_Device_Add_"+ObjectId.ToString()] != null)
			{
				// The popup stores the selected device id as text under a key tied to this object,
				// so pages for different objects do not mix.
				uint deviceObjectId =  uint.Parse(Session["RestoreOption_Device_Add_"+ObjectId.ToString()].ToString());
				
				// Before adding the new device, check to see if the device is already
				// in the list.

				int count;

				// The device list has 16 fixed slots, and uint.MaxValue marks an empty slot. A
				// device already in the list is not added again.
				for (count = 0; count < 16; count++)
				{
					if (deviceObjectId == prop.deviceObjectId[count])
					{
						// The device was already there
						break;
					}
				}
				
				// If it was not there, add it
				if (count == 16)
				{
					// If all 16 slots are full, the new device is silently dropped, but the
					// request is still removed below.
					for(count = 0; count < 16; count++)
					{
						if(prop.deviceObjectId[count] == uint.MaxValue)
						{
							prop.deviceObjectId[count] = deviceObjectId;
							deviceListChange = true;
							break;
						}
					}
				}
				// The request is removed so the same add is not applied again on the next
				// postback.
				Session.Remove("RestoreOption_Device_Add_"+ObjectId.ToString());
			}

			// Check if we need to delete device
			if (Session["RestoreOption_Device_Delete_"+ObjectId.ToString()] != null)
			{
				uint deviceObjectId =  uint.Parse(Session["RestoreOption_Device_Delete_"+ObjectId.ToString()].ToString());
				for(int count = 0;count < 16; count++)
				{
					if (deviceObjectId == prop.deviceObjectId[count])
					{
						prop.deviceObjectId[count] = uint.MaxValue;
						deviceListChange = true;
						break;
					}
				}
				Session.Remove("RestoreOption_Device_Delete_"+ObjectId.ToString());
			}	
			if(deviceListChange)
			{
				XtvDeviceList.Nodes.Clear();
				for (int count = 0; count < 16; count++)
				{

					nodeId = prop.deviceObjectId[count];

					if(nodeId == uint.MaxValue)
					{
						continue;
					}

					apiRetval = Dtb.DtbGetObject(dbview, nodeId, 0, obj);
					
					if(apiRetval != UI.DTB_ERR_SUCCESS)
					{
						// A device that can no longer be read is dropped from the stored list
						// instead of being shown.
						prop.deviceObjectId[count] = uint.MaxValue;
					}
					else
					{
						// Get the device path.
						apiRetval = Dtb.DtbGetDisplayPath(dbview, obj.parentObjectId, (uint)Dtb.cDTB_GET_DISPLAY_PATH.GDP_HIDE_DOMAIN | (uint)Dtb.cDTB_GET_DISPLAY_PATH.GDP_DEVICE_AND_HOST, 0, path);
						// The path buffer is reused for every node. The display path is expected
						// to replace what it holds, or earlier names would build up in it.
						path.Append(@"\");
						path.Append(obj.name);
						Microsoft.Web.UI.WebControls.TreeNode backupItem = new Microsoft.Web.UI.WebControls.TreeNode();
						backupItem.Text = path.ToString();
						backupItem.CheckBox = false;
						// The node ID is the device's object id. Delete passes it to the confirm
						// popup, which returns it through Session.
						backupItem.ID = obj.objectId.ToString();
						backupItem.ImageUrl = Backup.Components.ImageClass.GetImageUrl(obj.classId, obj.flags, true);
						XtvDeviceList.Nodes.Add(backupItem);
					}

				}
			}

			// This key uses the objectId parameter, while the add and delete keys above use the
			// ObjectId field. Callers pass the same value for both.
			Session["Property_RestoreOption_"+objectId.ToString()] = prop;
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (ViewState["Context"] == null || ViewState["ObjectId"] == null)
			{
				return;
			}

			if (IsPostBack)
			{
				uint apiRetval;
				Global app = (Global)Context.ApplicationInstance;
			
				hContext = (uint) ViewState["Context"];
				ObjectId = (uint) ViewState["ObjectId"];
				prop = new Dtb.cDTB_PRPJOBOPTIONS();
				// On the first postback without a Session copy, the stored property is read again.
				// If that read fails, pending device changes are not applied.
				if (Session["Property_RestoreOption_"+ObjectId.ToString()] == null)
				{
					apiRetval=Dtb.DtbGetProperty(hContext, ObjectId, prop);
					if(apiRetval!= UI.DTB_ERR_SUCCESS ) return;
				}
				else
					prop = (Dtb.cDTB_PRPJOBOPTIONS)Session["Property_RestoreOption_"+ObjectId.ToString()];

				
				CheckSession(app, hContext, ObjectId);
			}
		}

		[System.Diagnostics.DebuggerStepThrough()]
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
			this.XbtAddDevice.Click += new EventHandler(XbtAddDevice_Click);
			this.XbtDeleteDevice.Click += new EventHandler(XbtDeleteDevice_Click);
			this.xbtAdvanceOpt.Click += new EventHandler(xbtAdvanceOpt_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#region Property_Page members


		private void CheckBox1_CheckedChanged(object sender, System.EventArgs e)
		{
		}
		private void XbtDeleteDevice_Click(object sender, System.EventArgs e)
		{
			Microsoft.Web.UI.WebControls.TreeNode selectedNode = new Microsoft.Web.UI.WebControls.TreeNode();
			selectedNode = XtvDeviceList.GetNodeFromIndex(XtvDeviceList.SelectedNodeIndex.ToString());
			if (selectedNode == null)
			{
				return;
			}
			String URL;
			// The confirm popup writes the chosen node's id to the delete key, and CheckSession
			// applies it on a later postback.
			URL="'Page_YesNo.aspx?view=RESTORE" + "&objectId=" +
				ObjectId.ToString() + "&messageId="+ 460226u.ToString() +"&other1=Property_RestoreOption.ascx" + 
				"&other2=" + selectedNode.ID + "&other3=" + "RestoreOption_Device_Delete_" + ObjectId.ToString() +
				"','Delete','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";
			WebUtil.PopupWindow(this.Page, URL, false );
		}

		private void xbtAdvanceOpt_Click(object sender, System.EventArgs e)
		{
			uint pid = (uint) Dtb.cDTB_PID.cPID_RST_JOB_OPTIONS;
			string URL;
			URL = "'Page_AdvancedOptions.aspx?hContext=" + hContext.ToString() +
				"&objectId=" + ObjectId.ToString() + 
				"&pid=" + pid.ToString() +
				"','AdvancedOptions','width=560,height=400,alwaysRaised=yes,resizable=yes'";


			WebUtil.PopupWindow(this.Page, URL, false );
		}

		private void XbtAddDevice_Click(object sender, System.EventArgs e)
		{
			String URL;
			URL = "'Page_SelectObject.aspx?view=DEVICE" + "&objectId=" +
				ObjectId.ToString() + "&sessionControl=" + "RestoreOption_Device_Add_" + ObjectId.ToString() +
				"','SelectDevice','width=550,height=420,scrollbars=true,alwaysRaised=yes,resizable=yes'";
			WebUtil.PopupWindow(this.Page, URL, false );
		}

		///<summary>
		///Loads the settings into this property page.
		///</summary>
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			prop = new Dtb.cDTB_PRPJOBOPTIONS();
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			StringBuilder path = new StringBuilder(256);

			uint apiRetval;
			ObjectId = objectId;

			this.hContext = hContext;
			ViewState["ObjectId"] = ObjectId;
			ViewState["Context"] = this.hContext;
			
			XbtAddDevice.Text = UI.Message(UI.cMSGID.IDS_ADD_DEVICE_BUTTON);
			XbtDeleteDevice.Text = UI.Message(UI.cMSGID.IDS_DELETE_DEVICE_BUTTON);
			xbtAdvanceOpt.Text = UI.Message(UI.cMSGID.IDS_ADVANCED_OPTIONS_BUTTON);
			XcbRestore.Text = UI.Message(UI.cMSGID.IDS_RESTOPT_AUTORESTORE_MEDIA);

			// Set label
			XltDelay.InnerText = UI.Message(UI.cMSGID.IDS_RESTOPT_DELAY);
			XltLogOptions.InnerText = UI.Message(UI.cMSGID.IDS_RESTOPT_LOG_OPTIONS);
			XltPasses.InnerText = UI.Message(UI.cMSGID.IDS_RESTOPT_PASSES);
			XltDevice.InnerText = UI.Message(UI.cMSGID.IDS_RESTOPT_DEVICES);

			// Load log options list
			WebUtil.AddListItems(XdlLogOptions, UI.cMSGID.IDS_JOBOPTIONS_LOG_OPTIONS_LIST);

			if (Session["Property_RestoreOption_"+objectId.ToString()] == null)
			{
				apiRetval=Dtb.DtbGetProperty(hContext, objectId, prop);
				if(apiRetval!= UI.DTB_ERR_SUCCESS ) return;
			}
			else
				prop = (Dtb.cDTB_PRPJOBOPTIONS)Session["Property_RestoreOption_"+objectId.ToString()];


			// Process the number of passes and delay lists
			uint numberPasses = prop.numberPasses;
			uint passDelay = prop.passDelay;
			uint first;
			uint last;
			uint i;
			int resultIndex;




			// The passes list covers the current value plus or minus 7, but never goes below 1.
			// For example, 3 gives 1 to 10 and 10 gives 3 to 17.
			if(numberPasses < 7)
				first = 1;
			else
				first = numberPasses - 7;
			last = numberPasses + 7;
			
			// Loop through for number of passes
			for(i = first; i <= last; i++)
			{
				XdlPasses.Items.Add(i.ToString());
			}
			// Find the index that the database object's property
			// equals.
			resultIndex = XdlPasses.Items.IndexOf(new ListItem(numberPasses.ToString()));
			// Set the selected index to the object's property
			XdlPasses.SelectedIndex = resultIndex;

			// The delay list goes in steps of 5 and stops before last. For example, 45 gives 15,
			// 20 and so on up to 70, and 12 gives 2, 7 and so on up to 37.
			if(passDelay < 30)
				first = passDelay % 5;
			else
				first = passDelay - 30;

			last = passDelay + 30;
			
			for(i = first; i < last; i += 5)
			{
				XdlDelay.Items.Add(i.ToString());
			}
			resultIndex = XdlDelay.Items.IndexOf(new ListItem(passDelay.ToString()));
			XdlDelay.SelectedIndex = resultIndex;

			// set IDS_JOBOPTIONS_LOG_OPTIONS_LIST list selection
			int selection = 0;
			// Only an exact single log flag selects an entry. Zero or any mix of flags falls back
			// to entry 0.
			switch(prop.jobOptions &((uint)Dtb.cJF_LOG_TYPE_COMPLETED | (uint)Dtb.cJF_LOG_TYPE_FULL | (uint)Dtb.cJF_LOG_TYPE_FAILED))
			{
				case (uint) Dtb.cJF_LOG_TYPE_COMPLETED:
					selection = 1;
					break;

				case (uint) Dtb.cJF_LOG_TYPE_FULL:
					selection = 2;
					break;

				case (uint) Dtb.cJF_LOG_TYPE_FAILED:
					selection = 3;
					break;
			};
			XdlLogOptions.SelectedIndex = selection;

			// Set Restore option
			if((prop.jobOptions & (uint) Dtb.cDTB_JOBOPT_MEDIA.ALLOWRESTORE) != 0)
				XcbRestore.Checked = true;
			else
				XcbRestore.Checked = false;

			
			// Get and display the device list
			deviceListChange = true;

			CheckSession(app, hContext, objectId);

			if (readonlyFlag == true)
			{
				XbtAddDevice.Enabled = false;
				XbtDeleteDevice.Enabled = false;
				XcbRestore.Enabled = false;
				XdlDelay.Enabled = false;
				XdlLogOptions.Enabled = false;
				XdlPasses.Enabled = false;
				XtvDeviceList.Enabled = false;
				xbtAdvanceOpt.Enabled = false;
			}
		}

		
		///<summary>
		///Save settings in the property page
		///</summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{
			uint apiRetval;
			Dtb.cDTB_PRPJOBOPTIONS prop = new Dtb.cDTB_PRPJOBOPTIONS();
			// This uses the Session copy that GetProperty or CheckSession put there, so device
			// edits are kept. There is none to save if that load failed.
			if (Session["Property_RestoreOption_"+objectId.ToString()] == null)
				return;
			prop = (Dtb.cDTB_PRPJOBOPTIONS)Session["Property_RestoreOption_"+objectId.ToString()];
			prop.numberPasses =  uint.Parse(XdlPasses.SelectedItem.Text);
			prop.passDelay =  uint.Parse(XdlDelay.SelectedItem.Text);
			
			// The log bits are cleared first so that only the chosen level stays. Entry 0 leaves
			// all three bits clear.
			prop.jobOptions &= ~(uint) (Dtb.cJF_LOG_TYPE_COMPLETED | Dtb.cJF_LOG_TYPE_FULL | 
				Dtb.cJF_LOG_TYPE_FAILED);

			switch(XdlLogOptions.SelectedIndex)
			{
				case 0:
					prop.jobOptions = prop.jobOptions;
					break;

				case 1:
					prop.jobOptions |= (uint)Dtb.cJF_LOG_TYPE_COMPLETED;
					break;

				case 2:
					prop.jobOptions |= (uint)Dtb.cJF_LOG_TYPE_FULL;
					break;

				case 3:
					prop.jobOptions |= (uint)Dtb.cJF_LOG_TYPE_FAILED;
					break;
			}

			// Set Restore option
			if (XcbRestore.Checked)
				prop.jobOptions |= (uint) Dtb.cDTB_JOBOPT_MEDIA.ALLOWRESTORE;
			else
				prop.jobOptions &= ~(uint) Dtb.cDTB_JOBOPT_MEDIA.ALLOWRESTORE;			

			apiRetval = Dtb.DtbPutProperty(hContext, objectId, (uint) Dtb.cDTB_PID.cPID_RST_JOB_OPTIONS, prop);
			// When other is 0, the Session copy is discarded after saving. Otherwise, or when the
			// write fails (the error is shown), it is kept so the page can go on editing.
			if (!app.Check(apiRetval) && other == 0)
				Session.Remove("Property_RestoreOption_"+objectId.ToString());

		}

		///<summary>
		///Returns the display name of this property page.
		///</summary>
		public string GetPropertyName()
		{
			return (UI.Message(UI.cMSGID.IDS_PROPERTY_NAME_RESTORE_OPTIONS));
		}

		///<summary>
		///Cancel properties added by this property page.
		///</summary>
		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			Session.Remove("Property_RestoreOption_"+objectId.ToString());
		}

		///<summary>
		///Returns the unique identifier for this property page.
		///</summary>
		public Dtb.cDTB_PID GetPropertyId()
		{
      		return Dtb.cDTB_PID.cPID_RST_JOB_OPTIONS;
		}
		#endregion
	}
}
