/*
 * A wizard step that lists job logs in a sortable grid, filtered by age in days, with buttons that
 * open view, properties and delete-confirmation popups. On the first request Page_Load sets the
 * defaults. On a postback it restores the sort field, sort order and age from ViewState. It then
 * adds the grid columns and rebuilds the list. GenerateLogList creates a fresh table, and the log
 * enumeration calls DelegateFunction once for each log to add a row. The table's sorted DataView
 * is then bound to the grid. The event handlers change the age, sort or selection, save that state
 * and rebuild. The buttons read the ids kept in columns 3 to 5 of the selected row.
 */
using static Backup.Dtb;
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace Backup.wizards {
	public abstract class Logs_Item : System.Web.UI.UserControl, Backup.wizards.Wizard_Item {

		protected System.Web.UI.WebControls.RadioButton			xrdAllLogs;
		protected System.Web.UI.WebControls.RadioButton			xrdLogsLess;
		protected System.Web.UI.HtmlControls.HtmlTableCell	xltShow;
		protected System.Web.UI.WebControls.Button						xbtView;
		protected System.Web.UI.WebControls.Button						XbtProp;
		
		protected System.Web.UI.HtmlControls.HtmlTableCell	XltLogNote;
		protected System.Web.UI.WebControls.DataGrid			xdgLogList;
		protected System.Web.UI.WebControls.Button						XbtDelete;

	  /// <summary>
	  /// Thread-static, so each request thread has its own; the enumeration callback writes into
	  /// the table GenerateLogList created on the same thread.
	  /// </summary>
	  [ThreadStatic]
	  private static DataTable			table;
		/// <summary>
		/// This view is rebuilt by every GenerateLogList call. Page_Load rebuilds it before click
		/// events run, so SelectedIndex points into a view with the restored sort.
		/// </summary>
		private DataView							dv;
		private string								SortField;
		private bool									SortAscending;
		private uint									hContext;
		/// <summary>
		/// This is the age limit in days passed to the enumeration. UInt32.MaxValue is used when
		/// all logs are shown.
		/// </summary>
		private uint									age;

		protected System.Web.UI.WebControls.DropDownList XdlDays;
		protected System.Web.UI.WebControls.Label xlblDaysOld;

		private Backup.Global App;



		public int GetItemId() {
			return 11;
			}
		public string GetJobName() {
			return UI.Message(UI.cMSGID.IDM_WIZ_SELECT_JOB_WITH_LOG);
			}

		public void SetOptions(uint hContext, uint wizardId, uint jobObjectId) {

			}

		public uint GetOptions() {
      return 0;
		}
		/// <summary>
		/// Each value fills one column, in the order GenerateLogList adds them. Columns 3 to 5 keep
		/// the context, object id and hive id that the buttons read. This only works during a
		/// GenerateLogList call on the same thread, after the table has been created.
		/// </summary>
		public static uint DelegateFunction(uint		hContext,
																					uint		objectId,
																					string	objectName,
																					string	path,
																					uint		time,
																					uint		hiveId,
																					uint		other) {

			System.Text.StringBuilder dateString = new System.Text.StringBuilder(256);
			DataRow newRow = table.NewRow();
			newRow[0] = objectName;
			newRow[1] = path;
			Svc.SvcGetDateTimeString(time, Svc.cDATE_TIME_FORMAT.SVC_DATETIME_DMHMS_WDMY, dateString);
		  newRow[2] = dateString.ToString();
			newRow[3] = hContext;
			newRow[4] = objectId;
			newRow[5] = hiveId;

			table.Rows.Add(newRow);
			return 0;

			}

		private void GenerateLogList() {

			uint		errorCode		= 0;

			// The first three columns are named with localized messages. SortField, DataTextField
			// and DataField must use the same messages to find them.
			table									= new DataTable();
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_NAME), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_PATH), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_DATE), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn("HContext", System.Type.GetType("System.UInt64")));
			table.Columns.Add(new DataColumn("ObjectId", System.Type.GetType("System.UInt64")));
			table.Columns.Add(new DataColumn("HiveId", System.Type.GetType("System.UInt64")));

			DtbCallBacks.EnumLogsDelegate				e		= new DtbCallBacks.EnumLogsDelegate(DelegateFunction);

			// The enumeration is limited by age and calls DelegateFunction once for each log.
			errorCode	= DtbCallBacks.CallDtbEnumLogs(hContext, age, e, 0);

			dv																										= table.DefaultView;
			xdgLogList.DataSource																	= dv;
			// SortField is a column name, so the sort string becomes, for example, "<name column>
			// ASC".
			if (SortAscending)
				dv.Sort																							= SortField + " ASC";
			else
				dv.Sort																							= SortField + " DESC";

			xdgLogList.DataBind();

			// SelectedIndex survives postbacks. The three buttons are enabled only while a row is
			// selected.
			if (xdgLogList.SelectedIndex < 0) {
				xbtView.Enabled = false;
				XbtDelete.Enabled = false;
				XbtProp.Enabled = false;
				}
			else {
				xbtView.Enabled = true;
				XbtDelete.Enabled = true;
				XbtProp.Enabled = true;
				}
			
			}


		private void Page_Load(object sender, System.EventArgs e) {
      
			App										= (Global)Context.ApplicationInstance;
			WebColors			webColors				= new WebColors(App);
			if (App.IsConnected() == false)
				App.Response.Redirect("Page_Login.aspx");

			hContext							= App.GetView("DATABASE");

			if (IsPostBack == false) {

				xrdAllLogs.Text							=	UI.Message(UI.cMSGID.IDM_WIZ_LOG_ALL);
				xrdLogsLess.Text						=	UI.Message(UI.cMSGID.IDM_WIZ_LOG_LESS);
				xltShow.InnerText						=	UI.Message(UI.cMSGID.IDM_WIZ_LOG_SHOW);
				XltLogNote.InnerText				=	UI.Message(UI.cMSGID.IDM_WIZ_SELECT_JOB_WITH_LOG);
				
				xbtView.Text								=	UI.Message(UI.cMSGID.IDM_WIZ_LOG_VIEW);
				XbtProp.Text								=	UI.Message(UI.cMSGID.IDM_WIZ_PROPERTIES_BUTTON);
				XbtDelete.Text							=	UI.Message(UI.cMSGID.IDM_WIZ_LOG_DELETE);
				xlblDaysOld.Text						=	UI.Message(UI.cMSGID.IDM_WIZ_LOG_DAY);

				// The list holds 1 to 90, so index 13 selects "14".
				for (uint i = 1; i <= 90; i++) XdlDays.Items.Add(i.ToString());
				XdlDays.SelectedIndex				=	13;			// 14 jours

				age													=	uint.Parse(XdlDays.SelectedItem.Text);

				SortField										=	UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_NAME);
				SortAscending								=	true;

				ViewState["sortField"]			=	SortField;
				ViewState["sortOrder"]			=	SortAscending;
				ViewState["age"]						=	age;
				xdgLogList.BorderColor  		= webColors.GetDefaultBorderColor();
				}
			else {
				// These ViewState entries are written on the first request, so they are present on
				// every postback.
				SortField										=	ViewState["sortField"].ToString();
				age													=	(uint)ViewState["age"];		
				SortAscending								=	(bool)ViewState["sortOrder"];
				}

			// The columns are added on every request, before GenerateLogList binds the data.
			ButtonColumn buttonCloumn			= new ButtonColumn();
			buttonCloumn.CommandName			= "select";
			buttonCloumn.DataTextField		= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_NAME);
			buttonCloumn.HeaderText				= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_NAME);
			buttonCloumn.SortExpression		= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_NAME);
			xdgLogList.Columns.Add(buttonCloumn);

			BoundColumn boundColumn				= new BoundColumn();
			boundColumn.DataField					= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_PATH);
			boundColumn.HeaderText				= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_PATH);
			boundColumn.SortExpression		= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_PATH);
			xdgLogList.Columns.Add(boundColumn);

			boundColumn										= new BoundColumn();
			boundColumn.DataField					= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_DATE);
			boundColumn.HeaderText				= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_DATE);
			boundColumn.SortExpression		= UI.Message(UI.cMSGID.IDM_WIZ_JOBLOG_DATE);
			xdgLogList.Columns.Add(boundColumn);

			GenerateLogList();

			}
		
		override protected void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
			}

    private void InitializeComponent() {

			xrdAllLogs.CheckedChanged							+= new System.EventHandler(this.xrdAllLogs_CheckedChanged);
			xrdLogsLess.CheckedChanged						+= new System.EventHandler(this.xrdLogsLess_CheckedChanged);
			XdlDays.SelectedIndexChanged					+= new System.EventHandler(this.XdlDays_SelectedIndexChanged);
      xdgLogList.SortCommand								+= new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.xdgLogList_Sort);
			xdgLogList.SelectedIndexChanged				+= new System.EventHandler(this.xdgLogList_Selection);

			xbtView.Click													+= new System.EventHandler(this.xbtView_Click);
			XbtProp.Click													+= new System.EventHandler(this.XbtProp_Click);
			XbtDelete.Click												+= new System.EventHandler(this.XbtDelete_Click);

      this.Load															+= new System.EventHandler(this.Page_Load);
			}

		/// <summary>
		/// Page_Load has already built the list with the old age, so it is rebuilt here with the
		/// new one.
		/// </summary>
		private void XdlDays_SelectedIndexChanged(object sender, System.EventArgs e) {
			age = uint.Parse(XdlDays.SelectedItem.Text);
			ViewState["age"] = age;
			GenerateLogList();
		  }

		private void xrdAllLogs_CheckedChanged(object sender, System.EventArgs e) {
			if (xrdAllLogs.Checked) {
				XdlDays.Enabled		  = false;
				// UInt32.MaxValue removes the age limit. The day list is disabled until "less
				// than" is chosen again.
				age									= UInt32.MaxValue;
				ViewState["age"]		= age;
				}
			GenerateLogList();
		  }

		private void xrdLogsLess_CheckedChanged(object sender, System.EventArgs e) {
			if (xrdLogsLess.Checked) {
				XdlDays.Enabled		  = true;
				age									= uint.Parse(XdlDays.SelectedItem.Text);			
				ViewState["age"]		= age;
				}
			GenerateLogList();
		  }

		private void xdgLogList_Sort(object sender, System.Web.UI.WebControls.DataGridSortCommandEventArgs e) {
			
			// The selection is cleared because rows change position after a new sort.
			xdgLogList.SelectedIndex = -1;
			
			// Clicking the same header again toggles the order, for example from ASC to DESC. A
			// different header always starts with ASC.
			if (SortField.Equals(e.SortExpression))
				{
				SortAscending = !SortAscending;
				}
			else
				{
				SortAscending = true;
				}
			SortField = e.SortExpression;	

			GenerateLogList();

			ViewState["sortField"]				=	SortField;
			ViewState["sortOrder"]				=	SortAscending;
			}


		private void xdgLogList_Selection(object sender, System.EventArgs e) {
			xbtView.Visible			= true;
			XbtProp.Visible			= true;
			XbtDelete.Visible		= true;
			// The rebuild enables the buttons, because SelectedIndex is now 0 or more.
			GenerateLogList();
			}

		private void xbtView_Click(object sender, System.EventArgs e) {
			// Columns 3, 4 and 5 hold HContext, ObjectId and HiveId, as added in GenerateLogList.
			uint			hContext		= uint.Parse(dv[xdgLogList.SelectedIndex][3].ToString());
			uint			objectId		= uint.Parse(dv[xdgLogList.SelectedIndex][4].ToString());
			uint			hiveId		= uint.Parse(dv[xdgLogList.SelectedIndex][5].ToString());

			// The string is a quoted argument list for PopupWindow: the URL, the window name and
			// the window features.
			string url = "'Page_ViewLog.aspx?hContext=" + hContext + "&objectId=" + objectId + "&hiveId=" + hiveId
								+ "','Log', 'toolbar=no,menubar=no,scrollbars=yes,width=750,height=500,resizable=yes'";

			WebUtil.PopupWindow(Page, url, false);

			}

		private void XbtProp_Click(object sender, System.EventArgs e) {

			uint			hContext;
			uint			objectId;
			string		view			= "DATABASE";

			hContext				= uint.Parse(dv[xdgLogList.SelectedIndex][3].ToString());
			objectId				= uint.Parse(dv[xdgLogList.SelectedIndex][4].ToString());

			string url = "'Page_Properties.aspx?view=" + view ;
			url				+= "&objectId=" + objectId; 
			url				+= "','Properties','height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes'";
	
			WebUtil.PopupWindow(Page, url, false);
			} 

		private void XbtDelete_Click(object sender, System.EventArgs e) {
			uint					hContext;
			uint					objectId;
			uint					hiveId;
			cDTB_PRPLOGS	prpLogs		= new cDTB_PRPLOGS();

			hContext				= uint.Parse(dv[xdgLogList.SelectedIndex][3].ToString());
			objectId				= uint.Parse(dv[xdgLogList.SelectedIndex][4].ToString());
			hiveId					= uint.Parse(dv[xdgLogList.SelectedIndex][5].ToString());

			// The popup page gets the object id, a message id, a page name in other1 and the hive
			// id in other2.
			string url = "'Page_YesNo.aspx?view=DATABASE&objectId=" + objectId + "&messageId="
					+ 460246u + "&other1=Page_Instruction_Logs.aspx&other2=" + hiveId
					+ "','Logs','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";
		
			WebUtil.PopupWindow(Page, url, false);
			}
		}
}
