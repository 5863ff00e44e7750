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
	///		Summary description for property_Log.
	/// </summary>
	public abstract class Property_Log : System.Web.UI.UserControl, Property_Page
	{
		protected Button XbtView;
		protected Button XbtDelete;
		protected Microsoft.Web.UI.WebControls.TreeView XtvLogsList;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltCaption;
		/// <summary>
		/// Set from ViewState in Page_Load; stays 0 on a first request, before GetProperty has
		/// saved the context.
		/// </summary>
		private uint ObjectId;
		private uint hContext;
		private Dtb.cDTB_PRPLOGS prop;

		/// <summary>
		/// One non-empty log slot: its timestamp and its index into prop.time, which is what
		/// becomes the tree node ID.
		/// </summary>
		class LOGHIVE
		{
			public uint time;
			public uint hiveId;
		};


		/// <summary>
		/// Rebuilds the log tree from prop.time, newest first, and caches prop in Session under
		/// "LogProp_" plus the object id. A time of 0 marks an empty slot and gets no node.
		/// </summary>
		private void LclPrep_log(uint hContext, uint objectId, ref cDTB_PRPLOGS prop)
		{
			uint ndx, interHives;
			StringBuilder	lt = new StringBuilder(256);
			// Sized to the 64 slots of prop.time, so every used slot fits even when all 64 hold a
			// time.
			LOGHIVE[] loghive = new LOGHIVE[64];
			
			for(ndx = 0; ndx < 64; ++ndx) loghive[ndx] = new LOGHIVE();
			interHives = 0;

			this.XtvLogsList.Nodes.Clear();

			// Walk through all LOGHIVE times and store in an array
			for (ndx=0; ndx < 64; ++ndx)
			{
				if (prop.time[ndx] == 0) continue;
				loghive[interHives].time = prop.time[ndx];
				loghive[interHives].hiveId = ndx;
				++interHives;
			}

			// The guard stops interHives-1 from wrapping to uint.MaxValue when no slot is used.
			if (interHives != 0)
			{
				// Sort the load hives in the array by time

				for (uint lupe = 0; lupe < interHives; ++lupe)
				{
					// Bubble sort, descending by time. With times 10, 30, 20 the list ends as 30,
					// 20, 10, each keeping its own hiveId.
					for (uint lupe2 = 0; lupe2 < interHives-1; ++lupe2)
						if (loghive[lupe2].time < loghive[lupe2+1].time)
						{
							uint tempTime = loghive[lupe2].time;
							uint temphive = loghive[lupe2].hiveId;
							loghive[lupe2].time = loghive[lupe2+1].time;
							loghive[lupe2].hiveId = loghive[lupe2+1].hiveId;
							loghive[lupe2+1].time = tempTime;
							loghive[lupe2+1].hiveId = temphive;
						}
				}

				// Populate the log hive list
				for (uint lupe = 0; lupe < interHives; ++lupe)
				{
					Svc.SvcGetDateTimeString(loghive[lupe].time, Svc.cDATE_TIME_FORMAT.SVC_DATE_TIME_FORMAT_DATE_TIME_PRECISE_TZ, lt);
					TreeNode newNode = new TreeNode();
					newNode.Text = lt.ToString();
					newNode.CheckBox = false;
					// The node ID is the slot index, not the list position, so View and Delete act
					// on the right snapshot after sorting.
					newNode.ID = loghive[lupe].hiveId.ToString();
					newNode.ImageUrl = "Images\\button_19.gif";
					this.XtvLogsList.Nodes.Add(newNode);

				}
			}

			// Save the property as a session variable
			Session["LogProp_"+objectId.ToString()] = prop;

			return;
		}

		#region Member Function Implementation
		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			this.prop = new cDTB_PRPLOGS();
			cDTB_OBJECT fsObj = new cDTB_OBJECT();

			if (readonlyFlag)
				this.XbtDelete.Enabled = false;

			// Save context in viewstate
			this.ViewState["ObjectId"] = objectId;
			this.ViewState["Context"] = hContext;

			// Load localized labels
			this.XbtDelete.Text = UI.Message(UI.cMSGID.MSG_Logs_Delete);
			this.XbtView.Text = UI.Message(UI.cMSGID.MSG_Logs_View);
			this.XltCaption.InnerText = UI.Message(UI.cMSGID.MSG_Logs_Caption);

			// Load or Obtain the property
			if (Session["LogProp_"+objectId.ToString()] != null)
			{
				this.prop = (cDTB_PRPLOGS)Session["LogProp_"+objectId.ToString()];
			} 
			else 
			{
				uint status;
				status = Dtb.DtbGetProperty(hContext, objectId, this.prop);
				if (status != 0) return;
			}

			// Set first time to load information from Notebook
			this.Session["LogPropModified_"+objectId.ToString()] = true;
            
			LclPrep_log(hContext, objectId, ref this.prop);

		}

		/// <summary>
		/// Writes back the cached property unchanged so the framework still saves it. When no
		/// cached copy exists, nothing is written.
		/// </summary>
		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{
			uint status;
			
			// Update the LOG. Note that nothing has actually changed. This is
			// so the framework can save out modified properties.
			cDTB_PRPLOGS prop = new cDTB_PRPLOGS();
			if (Session["LogProp_"+objectId.ToString()] != null)
			{
				prop = (cDTB_PRPLOGS)Session["LogProp_"+objectId.ToString()];
				status = Dtb.DtbPutProperty(hContext, objectId, prop);
			}

			// Clear session state unless we are adding or deleting a CLASS from the list
			if (other == 0)
				Session.Remove("LogProp_"+objectId.ToString());

			return;
		}

		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			// Remove Session variables used on this page
			Session.Remove("LogProp_"+objectId.ToString());

			return;
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MSG_Logs_Tab);
		}

		public cDTB_PID GetPropertyId()
		{
			return cDTB_PID.cPID_LOGS;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// If Context is invalid, don't try to display anything
			if (ViewState["Context"] == null || ViewState["ObjectId"] == null)
				return;
			hContext =  (uint)ViewState["Context"];
			ObjectId =  (uint)ViewState["ObjectId"];

			if (this.IsPostBack)
			{
				uint status;
				Global app = (Global)Context.ApplicationInstance;

				// Load this.Property already on this page
				this.prop = new cDTB_PRPLOGS();
				if (this.Session["LogProp_" + this.ObjectId.ToString()] != null)
				{
					this.prop = (cDTB_PRPLOGS)this.Session["LogProp_" + this.ObjectId.ToString()];
				}
				else
				{
					status = Dtb.DtbGetProperty(this.hContext, this.ObjectId, this.prop);
					if (status != 0) return;
				}

				// The LOGHIVES were modified - reload the List
				if ( this.Session["LogPropModified_"+ObjectId.ToString()] != null)
				{
					this.Session.Remove("LogPropModified_"+ObjectId.ToString());
					// Clearing the flag first means the list is rebuilt only once per GetProperty
					// call, not on every postback.
					LclPrep_log(hContext, ObjectId, ref prop);
				}
			}

		}
		#endregion

		#region Web Form Designer generated code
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
			this.XbtView.Click += new System.EventHandler(this.XbtView_Click);
			this.XbtDelete.Click += new System.EventHandler(this.XbtDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void XbtView_Click(object sender, System.EventArgs e)
		{
			TreeNode targetNode = new TreeNode();
			targetNode =  XtvLogsList.GetNodeFromIndex(XtvLogsList.SelectedNodeIndex.ToString());
			// No Node has been selected in the tree view - Return
			if (targetNode == null) 
				return;	
			string hiveString = targetNode.ID;
			// The argument string is passed whole to WebUtil.PopupWindow, so the quotes and commas
			// set its URL, name and features.
			string loadString = "'Page_ViewLog.aspx?hContext="+hContext.ToString()+"&objectId="+
				ObjectId.ToString()+"&hiveId="+hiveString+
				"','Log', 'toolbar=no,menubar=no,scrollbars=yes,height=600,width=725,resizable=yes'";

			WebUtil.PopupWindow(this.Page, loadString, false);	
		}

		private void XbtDelete_Click(object sender, System.EventArgs e)
		{
			TreeNode targetNode = new TreeNode();
			targetNode =  XtvLogsList.GetNodeFromIndex(XtvLogsList.SelectedNodeIndex.ToString());
			// No Node has been selected in the tree view - Return
			if (targetNode == null) 
				return;	

			// other2 passes the slot index of the selected snapshot to the confirmation page.
			string loadString = "'Page_YesNo.aspx?view=DATABASE&objectId="
				+ObjectId.ToString()
				+ "&messageId="+460246u.ToString()
				+"&other1=Page_Properties.aspx&other2="
				+targetNode.ID
				+"','Logs','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";

			WebUtil.PopupWindow(Page, loadString, false);
		}
	}
}
