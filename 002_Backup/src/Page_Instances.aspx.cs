/*
 * Shows the stored instances of one object in a grid, each row giving a formatted backup date, a
 * complete/incomplete status and the media name. The user can view an instance's details and pick
 * one for the object's selection. The first request takes objectId, hContext and view from the
 * query string, builds a DataTable, fills it through InstanceCallback while
 * Dtb2.CallDtbEnumInstances enumerates, and keeps the ids and the table in view state. Postbacks
 * read them back from view state instead. Every request rebinds the grid to a new DataView over
 * the table and calls RefreshDetails, and OK applies the selected instance's backup time with
 * Dtb.DtbSelectObject before closing the window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;
using System.Web.SessionState;

namespace Backup
{
	/// <summary>
	/// Summary description for Instances.
	/// </summary>
	public class Page_Instances : System.Web.UI.Page
	{
		protected Global			m_App;
		protected uint				m_hContext;
		protected uint				m_objectId;
		protected string			viewName;
		/// <summary>
		/// Set only by InstanceCallback, so it stays false when the enumeration reports no
		/// instance, even in browse-only mode where a placeholder row was added.
		/// </summary>
		bool						hasInstances = false;
		protected Dtb.cDTB_OBJECT				m_currObject;
		protected Dtb2OBJINS.cDTB_OBJINS		m_currObjectInstance;
		protected DataTable			m_instancesTable;
		protected DataView			m_instancesDataView;
		/// <summary>
		/// Grid row last shown in the details, kept in view state; starts at 0.
		/// </summary>
		protected uint				m_instanceIndex;
		protected System.Web.UI.WebControls.Literal xltAvailableInstances;
		protected System.Web.UI.WebControls.Button xbnOk;
		protected System.Web.UI.WebControls.Button xbnDetails;
		protected System.Web.UI.WebControls.Literal xltDetails;
		protected System.Web.UI.WebControls.Literal xltDataSize;
		protected System.Web.UI.WebControls.Literal xltBackupDate;
		protected System.Web.UI.WebControls.Literal xltModifyDate;
		protected System.Web.UI.WebControls.Literal xltStreamId;
		protected System.Web.UI.WebControls.Literal xltInstanceFlags;
		protected System.Web.UI.WebControls.Literal xltCompressionType;
		protected System.Web.UI.WebControls.Literal xltEncryptionType;
		protected System.Web.UI.WebControls.Literal xltStartPosition;
		protected System.Web.UI.WebControls.Literal xltInstanceId;
		protected System.Web.UI.WebControls.Literal xltObjectId;
		protected System.Web.UI.HtmlControls.HtmlTable DetailsTable;
		protected System.Web.UI.WebControls.DataGrid xdgInstances;
		protected System.Web.UI.WebControls.TextBox xtbDataSize;
		protected System.Web.UI.WebControls.TextBox xtbBackupDate;
		protected System.Web.UI.WebControls.TextBox xtbModifyDate;
		protected System.Web.UI.WebControls.TextBox xtbStreamId;
		protected System.Web.UI.WebControls.TextBox xtbInstanceFlags;
		protected System.Web.UI.WebControls.TextBox xtbStreamFormat;
		protected System.Web.UI.WebControls.TextBox xtbCompType;
		protected System.Web.UI.WebControls.TextBox xtbEncType;
		protected System.Web.UI.WebControls.TextBox xtbStartPos;
		protected System.Web.UI.WebControls.TextBox xtbInstanceId;
		protected System.Web.UI.WebControls.TextBox xtbObjectId;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button xbnCancel;
		protected System.Web.UI.WebControls.Literal xltStreamFormat;
		protected System.Web.UI.HtmlControls.HtmlGenericControl pageTitle;

		private void Page_Load(object sender, System.EventArgs e)
		{
			m_App = (Global)this.Context.ApplicationInstance;

			if(! m_App.IsConnected())
			{
				WebUtil.CloseWindow(this.Page);
				return;
			}

			// The grid columns are added on every request, postbacks included, before the grid is
			// bound. Their data fields must match the column names made in SetupInstancesTable.
			ButtonColumn	selectColumn;
			BoundColumn		myColumn;
			selectColumn = new System.Web.UI.WebControls.ButtonColumn();
			selectColumn.CommandName = "select";
			// The date column is a select button, so clicking a date selects that row and raises
			// OnSelectedIndexChanged.
			selectColumn.DataTextField = "DATE";
			selectColumn.HeaderText = UI.Message(UI.MSGID_DATE);
			selectColumn.SortExpression = UI.Message(UI.MSGID_DATE);
			xdgInstances.Columns.Add(selectColumn);

			myColumn = new System.Web.UI.WebControls.BoundColumn();
			myColumn.DataField = "STATUS";
			myColumn.HeaderText = UI.Message(UI.MSGID_STATUS);
			myColumn.SortExpression = UI.Message(UI.MSGID_STATUS);
			xdgInstances.Columns.Add(myColumn);

			myColumn = new System.Web.UI.WebControls.BoundColumn();
			myColumn.DataField = "MEDIA";
			myColumn.HeaderText = UI.Message(UI.MSGID_MEDIA);
			myColumn.SortExpression = UI.Message(UI.MSGID_MEDIA);
			xdgInstances.Columns.Add(myColumn);

			// Restores the details panel state toggled by OnDetailsClick on an earlier request.
			if(ViewState["detailsVisible"] != null)
				DetailsTable.Visible = (bool)ViewState["detailsVisible"];


			// Load the page dynamically
			if (!IsPostBack)
			{
				m_objectId				= UInt32.Parse(Request["objectId"]);
				m_hContext				= UInt32.Parse(Request["hContext"]);
				viewName				= Request["view"];
				m_instanceIndex			= 0;
				ViewState["objectId"]	= m_objectId;
				ViewState["hContext"]	= m_hContext;
				ViewState["viewName"]	= viewName;
				ViewState["m_instanceIndex"] = m_instanceIndex;
				DetailsTable.Visible	= false;
				ViewState["detailsVisible"] = DetailsTable.Visible;

				xbnOk.Text				= UI.Message(UI.MSGID_OK);
				xbnCancel.Text			= UI.Message(UI.MSGID_CANCEL);
				xbnDetails.Text			= UI.Message(UI.MSGID_SHOW_DETAILS);
				xltDetails.Text			= UI.Message(UI.MSGID_DETAILS);
				xltDataSize.Text		= UI.Message(UI.MSGID_DATA_BYTES);
				xltBackupDate.Text		= UI.Message(UI.MSGID_LAST_BACKUP_DATE);
				xltModifyDate.Text		= UI.Message(UI.MSGID_LAST_MODIFY_DATE);
				xltStreamId.Text		= UI.Message(UI.MSGID_MEDIA_STREAM_ID);
				xltInstanceFlags.Text	= UI.Message(UI.MSGID_INSTANCE_FLAGS);
				xltStreamFormat.Text	= UI.Message(UI.MSGID_STREAM_FORMAT);
				xltCompressionType.Text	= UI.Message(UI.MSGID_COMPRESSION_TYPE);
				xltEncryptionType.Text	= UI.Message(UI.MSGID_ENCRYPTION_TYPE);
				xltStartPosition.Text	= UI.Message(UI.MSGID_MEDIA_START_POSITION);
				xltInstanceId.Text		= UI.Message(UI.MSGID_INSTANCE_ID);
				xltObjectId.Text		= UI.Message(UI.MSGID_OBJECT_ID);
				xltAvailableInstances.Text = UI.Message(UI.MSGID_AVAILABLE_INSTANCES);

				// The message uses a printf-style %s placeholder, which is turned into {0} for
				// String.Format with the object's name.
				string myString = UI.Message(UI.MSGID_INSTANCES);
				myString = myString.Replace("%s", "{0}");
				m_currObject = new Dtb.cDTB_OBJECT();
				uint cc = Dtb.DtbGetObject(m_hContext, m_objectId, 0, m_currObject);
				// The title is set only when Check returns false for the DtbGetObject result.
				if(! m_App.Check(cc))
				{
					pageTitle.InnerText = System.String.Format(myString, m_currObject.name);
				}
				//if browese only, keep the OK button visible
				xbnOk.Visible = false;

				SetupInstancesTable();
				LoadInstances();
				// With no enumerated instance the load ends here, so the grid is not bound and no
				// details are shown.
				if (!hasInstances)
				{
					xltAvailableInstances.Text = "No instances available";
					xbnDetails.Visible = false;
					xbnOk.Visible  = false;
					return;
				}
			}
			else
			{
				m_hContext		= (uint)ViewState["hContext"];
				m_objectId		= (uint)ViewState["objectId"];
				viewName		= (string)ViewState["viewName"];
				m_instanceIndex	= (uint)ViewState["m_instanceIndex"];
				m_instancesTable = (DataTable)ViewState["instancesTable"];
			}

            // A fresh view over the table is made on every request. RefreshDetails reads the
            // selected row's INSTANCEID through it, so it must exist before that call.
            m_instancesDataView					= new DataView(m_instancesTable);
			xdgInstances.DataSource				=  m_instancesDataView;
			xdgInstances.DataBind();
			RefreshDetails();
		}

        
		private void OnDetailsClick(object sender, System.EventArgs e)
		{
			if(! DetailsTable.Visible)
			{
				DetailsTable.Visible = true;
				ViewState["detailsVisible"] = DetailsTable.Visible;
				xbnDetails.Text = UI.Message(UI.MSGID_HIDE_DETAILS);
			}
			else
			{
				DetailsTable.Visible = false;
				ViewState["detailsVisible"] =  DetailsTable.Visible;
				xbnDetails.Text = UI.Message(UI.MSGID_SHOW_DETAILS);
			}
		}

		/// <summary>
		/// Passed as a delegate to Dtb2.CallDtbEnumInstances. Each call appends one row to
		/// m_instancesTable, which must already exist, and returns 0.
		/// </summary>
		public uint InstanceCallback(uint instanceId,
			Dtb2OBJINS.cDTB_OBJINS		instance,
			Dtb.cDTB_OBJECT			mediaObject, uint	other)
		{
			hasInstances = true;
			StringBuilder sb = new StringBuilder(1024) ;
			DataRow row = m_instancesTable.NewRow();

			Svc.SvcGetDateTimeString(instance.backupTime, Svc.cDATE_TIME_FORMAT.SVC_ABSOLUTE_DETAILED, sb);
			row["DATE"] = sb.ToString();
			// The complete bit is tested first, so an instance with both bits set shows as
			// complete; with neither bit set it shows as unknown.
			if((instance.flags & Dtb2OBJINS.cDTB_OBJINS.INSTANCE_COMPLETE) != 0)
				row["STATUS"] = UI.Message(UI.MSGID_COMPLETE);
			else
			if((instance.flags & Dtb2OBJINS.cDTB_OBJINS.INSTANCE_INCOMPLETE) != 0)
				row["STATUS"] = UI.Message(UI.MSGID_INCOMPLETE);
			else
				row["STATUS"] = UI.Message(UI.MSGID_UNKNOWN);
			row["MEDIA"] = mediaObject.name;
			row["INSTANCEID"] = instanceId;
			m_instancesTable.Rows.Add(row);
			return 0;
		}

		private void LoadInstances()
		{
			uint backupTime = 0;
			uint cc;
			Dtb.cDTB_OBJECT object1 = new Dtb.cDTB_OBJECT();
			Dtb2OBJINS.cDTB_OBJINS dtbobj = new Dtb2OBJINS.cDTB_OBJINS();
			// default to 0 meaning never selected
			if(Request["browseOnly"] != null &&  Boolean.Parse(Request["browseOnly"].ToString()) == true)
			{
				xbnOk.Visible = true;
				string strobj;
				strobj = UI.Message(UI.MSGID_NOR_CONTENT);
				strobj = strobj.Replace("<", "");
				strobj = strobj.Replace(">", "");
				DataRow row = m_instancesTable.NewRow();
                row["DATE"]  = strobj;
				row["INSTANCEID"]  = UInt32.MaxValue;
				m_instancesTable.Rows.Add(row);
			}

			Dtb2.EnumInstancesDelegate e = new Dtb2.EnumInstancesDelegate(this.InstanceCallback);
			cc = Dtb2.CallDtbEnumInstances(m_hContext, m_objectId, e);
			cc = Dtb.DtbGetObject(m_hContext, m_objectId, 0, object1);
			// When the object is already selected, the grid preselects the row whose instance
			// backup time equals the selected backup time. If several rows match, the last one
			// wins, and a true result from Check stops the search.
			if((object1.flags & (uint)Dtb.cEF_OBJECT_SELECTED) != 0)
			{
				cc = Dtb.DtbIsObjectSelected(m_hContext, m_objectId, ref backupTime);
				for (int i = 0; i < m_instancesTable.Rows.Count; i++)
				{
					m_instancesDataView = new DataView(m_instancesTable);
					uint instanceId = (uint)m_instancesDataView[i]["INSTANCEID"];
					cc = Dtb2.DtbGetInstance(m_hContext, instanceId, dtbobj);
					if(m_App.Check(cc, "Page_Instances:579"))
						break;
					if(dtbobj.backupTime == backupTime)
					{
						xdgInstances.SelectedIndex = i;
					}
				}
			}

			// The filled table goes into view state so postbacks can rebind without enumerating
			// again.
			ViewState["instancesTable"] = m_instancesTable;
		}

		private void SetupInstancesTable()
		{
			m_instancesTable = new DataTable("Instances");

			// Declare DataColumn variable.
			DataColumn column;
			
			column = new DataColumn("DATE",System.Type.GetType("System.String"));
			m_instancesTable.Columns.Add(column);

			column = new DataColumn("STATUS",System.Type.GetType("System.String"));
			m_instancesTable.Columns.Add(column);

			column = new DataColumn("MEDIA", System.Type.GetType("System.String"));
			m_instancesTable.Columns.Add(column);

			column = new DataColumn("INSTANCEID", System.Type.GetType("System.UInt32"));
			m_instancesTable.Columns.Add(column);

			ViewState["connTable"] = m_instancesTable;
		}
	
		/// <summary>
		/// Postback events run after Page_Load, which has already refreshed the details for the
		/// earlier selection. The details are refreshed again here for the new row unless the index
		/// matches the stored one.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			DataGrid dgItems = (DataGrid)sender;
			if((int)m_instanceIndex == dgItems.SelectedIndex)
				return;
			m_instanceIndex = (uint)dgItems.SelectedIndex;
			ViewState["m_instanceIndex"] = m_instanceIndex;
			RefreshDetails();
		}

		/// <summary>
		/// Fills the detail boxes from the instance of the selected grid row, looked up by its
		/// INSTANCEID through m_instancesDataView. It returns early when no row is selected or when
		/// Check returns true for the lookup.
		/// </summary>
		private void RefreshDetails()
		{
			uint instanceId;
			long startpos;
			string myString;
			string strframat;
			StringBuilder sbdata,sbenc ;
			uint cc =0;

			// Eight hex digits with a 0x prefix, so 255 shows as 0x000000FF.
			strframat = "0x{0:X8}";
			sbdata = new StringBuilder(1024);
			sbenc = new StringBuilder(1024);
			m_currObjectInstance = new Dtb2OBJINS.cDTB_OBJINS();
			if(xdgInstances.SelectedIndex < 0)
				return;

			instanceId = (uint)m_instancesDataView[xdgInstances.SelectedIndex]["INSTANCEID"];
			cc = Dtb2.DtbGetInstance(m_hContext, instanceId, m_currObjectInstance);
			if(m_App.Check(cc, "Page_Instances:575"))
				return;
			// OnOk reads this backup time back on a later postback to select the object at this
			// instance.
			ViewState["SelectedInstanceDate"] = m_currObjectInstance.backupTime;
			cc = Svc.SvcGetDateTimeString(m_currObjectInstance.backupTime, Svc.cDATE_TIME_FORMAT.SVC_ABSOLUTE_DETAILED, sbdata);
			xtbBackupDate.Text = sbdata.ToString();
			cc = Svc.SvcGetDateTimeString(m_currObjectInstance.modifyTime, Svc.cDATE_TIME_FORMAT.SVC_ABSOLUTE_DETAILED, sbdata);
			xtbModifyDate.Text = sbdata.ToString();
			myString = UI.Message(UI.MSGID_BYTES);
			// The message has a printf-style %ld placeholder, which is turned into {0:D} so the
			// byte count prints as a plain decimal.
			myString = myString.Replace("%ld", "{0:D}");
			xtbDataSize.Text = String.Format(myString, m_currObjectInstance.dataSize);
			xtbInstanceFlags.Text = String.Format("{0:D}", m_currObjectInstance.flags);
			startpos = (long)(m_currObjectInstance.mediaLocationHi + m_currObjectInstance.mediaLocationLo);
			// Shown as 16 hex digits with a 0x prefix.
			xtbStartPos.Text = String.Format("0x{0:X16}", startpos);
			xtbObjectId.Text = String.Format(strframat, m_currObjectInstance.mediaObjectId);
			xtbStreamId.Text = String.Format(strframat, m_currObjectInstance.mediaStreamId);
			xtbObjectId.Text = String.Format(strframat, m_currObjectInstance.objectId);
			xtbInstanceId.Text = String.Format(strframat, instanceId);

			cc = Dtb2.DtbGetStreamFormatName((uint)m_currObjectInstance.streamFormat, sbdata);
			xtbStreamFormat.Text = sbdata.ToString();
			 cc = Dtb2.DtbGetCompEncrFormatName((uint)m_currObjectInstance.comenc, sbdata, sbenc);
			xtbCompType.Text = sbdata.ToString();
			xtbEncType.Text = sbenc.ToString();
		}
		/// <summary>
		/// Applies the chosen instance only when the object carries the selected or browsed flag
		/// and RefreshDetails has stored a backup time. The window is closed in every case.
		/// </summary>
		private void OnOk(object sender, System.EventArgs e)
		{
			Dtb.cDTB_OBJECT myobj = new Dtb.cDTB_OBJECT();
			uint cc = 0;
			cc = Dtb.DtbGetObject(m_hContext, m_objectId, 0, myobj);

			uint backupDate;
			if(((myobj.flags & (uint)Dtb.cEF_OBJECT_SELECTED) != 0) ||
				((myobj.flags & (uint)Dtb.cEF_OBJECT_BROWSED) != 0))
			{
				if(ViewState["SelectedInstanceDate"] != null)
				{
					backupDate = (uint)ViewState["SelectedInstanceDate"];
					cc = Dtb.DtbSelectObject(m_hContext, m_objectId, backupDate);
				}
			}
			WebUtil.CloseWindow(this.Page);
		}

		/// <summary>
		/// Registers a script that calls focus() so the window comes to the front on each render;
		/// the Startup key keeps it to one copy per page.
		/// </summary>
		private void Page_PreRender(Object sender, System.EventArgs e)
		{
			StringBuilder sb = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sb.Append("<!--\n");
			sb.Append("\tfocus();\n");
			sb.Append("//-->\n");
			sb.Append("</script>");
			Page.RegisterClientScriptBlock("Startup", sb.ToString());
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
			this.xdgInstances.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
			this.xbnOk.Click += new System.EventHandler(this.OnOk);
			this.xbnCancel.Click += new System.EventHandler(this.xbnCancel_Click);
			this.xbnDetails.Click += new System.EventHandler(this.OnDetailsClick);
			this.Error += new System.EventHandler(this.Page_Instances_Error);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);

		}
		#endregion
		/// <summary>
		/// Records the page name in session state under ErrorPage when an unhandled page error
		/// occurs.
		/// </summary>
		private void Page_Instances_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}
		private void xbnCancel_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow(this.Page); 
		}
	}
}
