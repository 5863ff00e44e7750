/*
 * Shows the job queue in a sortable DataGrid and loads a picked job into QueueBar and the page's
 * MenuBar. Page_Load adds the columns, sets or restores the ViewState sort state, fetches the
 * QUEUE view handle and calls Bind, which builds a fresh table, lets the queue enumerator fill it
 * through DelegateFunction, then sorts and binds it. On postback the sort and selection handlers
 * run after Page_Load and rely on the DataView left in dv.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using Backup.Tabs;
using Backup.Components;

namespace Backup.Tabs
{
	public abstract class Tab_Queue : UserControl, Tab_Page
	{
		protected DataGrid xdgQueue;
		protected ImageButton ximgProp;
		/// <summary>
		/// Thread-static, so each request thread has its own; the callback below writes into the
		/// table Bind created on the same thread.
		/// </summary>
		[ThreadStatic]
		private static DataTable table;
		/// <summary>
		/// Set by each Bind that gets past enumeration; xdgQueue_Selection maps grid item numbers
		/// onto its rows.
		/// </summary>
		private DataView dv;
		private uint hQueueView;
		/// <summary>
		/// A column name, used as header text, sort expression and dv.Sort key alike; it and
		/// SortAscending survive postbacks only through ViewState.
		/// </summary>
		private string SortField;
		private bool SortAscending;
		protected Toolbar QueueBar;
		protected HtmlTableCell TD1;
		protected Button xbnRefresh;

		private Global App;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_QUEUE_NAME);
		}

		public string GetImageUrl() {
			return "Images/tab_queue.gif";
		}

		/// <summary>
		/// Builds one row in the thread's table from the queued object's properties, run time,
		/// status, percentages and owner. A nonzero lookup status is returned unchanged and no row
		/// is added; an owner lookup failure drops the row already partly filled. Positions 0 to 9
		/// must follow the column order Bind creates.
		/// </summary>
		public static uint DelegateFunction(uint hContext, uint queuedObjectId, uint ownerObjectId, uint runTime, 
			uint scheduleType, uint status, uint percentComplete, uint percentFailed, uint other) 
		{
			// THIS DELEGATE FUNCTION POPULATES THE JOB QUEUE DATA TABLE.

			// INITIALIZE.
			Dtb.cDTB_OBJECT ownerObject = new Dtb.cDTB_OBJECT();
			Dtb.cDTB_PRPGENERIC prpGeneric = new Dtb.cDTB_PRPGENERIC();
			// Indexed by scheduleType, so only 0 to 10 are valid; for example 3 picks
			// TAB_QUEUE_DAILY.
			UI.cMSGID[] SCHEDULE_TYPE_MSGID = new UI.cMSGID[] {
				UI.cMSGID.TAB_QUEUE_NONE, UI.cMSGID.TAB_QUEUE_ONCE, UI.cMSGID.TAB_QUEUE_HOURLY,
				UI.cMSGID.TAB_QUEUE_DAILY, UI.cMSGID.TAB_QUEUE_WEEKLY, UI.cMSGID.TAB_QUEUE_MONTHLY,
				UI.cMSGID.TAB_QUEUE_QUARTERLY, UI.cMSGID.TAB_QUEUE_ANNUAL, UI.cMSGID.TAB_QUEUE_CONDITIONAL,
				UI.cMSGID.TAB_QUEUE_STREAM, UI.cMSGID.TAB_QUEUE_CYCLIC
			};
			StringBuilder dateTimeString = new StringBuilder(256);
			string jobStatus;
			string str, pf, classImage;
			uint retVal;
			DataRow dr;

			jobStatus = "";
			retVal = Dtb.DtbGetProperty(hContext, queuedObjectId, prpGeneric);
			if (retVal != 0) return retVal;

			// ATTACH THE JOB QUEUE OBJECT INFORMATION.
			dr = table.NewRow();
			dr[0] = prpGeneric.name;
			dr[1] = prpGeneric.className;

			// ADD THE SCHEDULED TIME.
			Svc.SvcGetDateTimeString(runTime, Svc.cDATE_TIME_FORMAT.TW_DATE_TIME_FORMAT_LOGGING, dateTimeString);
			dr[2] = dateTimeString.ToString();
			Dtb.DtbGetJobStatusText(status, ref jobStatus);
			dr[3] = jobStatus;
			str = percentComplete.ToString();
			str += "%";
			dr[4] = str;
			pf = percentFailed.ToString();
			pf += "%";
			dr[5] = pf;
			retVal = Dtb.DtbGetObject(hContext, ownerObjectId, 0, ownerObject);
			if (retVal != 0) return retVal;
			dr[6] = ownerObject.name;
			dr[7] = UI.Message(SCHEDULE_TYPE_MSGID[scheduleType]);
			dr[8] = queuedObjectId;
			classImage = ImageClass.GetImageUrl(prpGeneric.classId, 0, true);
			dr[9] = @"<img runat=""server"" src="""+classImage+@""">";

			// ADD THE ROW TO THE DATA SET TABLE.
			table.Rows.Add(dr);

			// RETURN WITHOUT ERROR.
			return 0;
		}

		/// <summary>
		/// Builds a new table on every call, so rebinding never duplicates rows. When App.Check
		/// flags the enumeration status, or the enumeration throws, Bind returns without setting dv
		/// or rebinding the grid.
		/// </summary>
		private void Bind() 
		{
			uint nStatus = 0;
			DtbCallBacks.QueueDelegate lpEnum = 
				new DtbCallBacks.QueueDelegate(DelegateFunction);

			// CREATE THE DATA TABLE.
			nStatus = 0;
			table = new DataTable();
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_TYPE), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_SCHEDULED), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_STATUS), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_COMPLETE), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_FAILED), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_OWNER), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_SCHEDULETYPE), System.Type.GetType("System.String")));
			// These two keep fixed names: QueuedObjectId carries the id for selection and
			// ImageLink feeds the image column added in Page_Load.
			table.Columns.Add(new DataColumn("QueuedObjectId", System.Type.GetType("System.UInt64")));
			table.Columns.Add(new DataColumn("ImageLink", System.Type.GetType("System.String")));

			// POPULATE THE DATA TABLE.
			try {
				nStatus = DtbCallBacks.CallDtbEnumQueuedObjects(hQueueView, lpEnum);
				if (App.Check(nStatus)) return;
			} catch { return; }

			// SORT THE TABLE.
			dv = table.DefaultView;
			xdgQueue.DataSource = dv;
			// dv.Sort is the column name plus ASC or DESC, so a SortField naming the status column
			// with SortAscending false sorts by status descending.
			if (SortAscending) 
				dv.Sort = SortField + " ASC";
			else
				dv.Sort = SortField + " DESC";

			// BIND THE TABLE.
			xdgQueue.DataBind();

			// HIDE THE PROPERTY BAR WHEN NOT IN USE.
			if (xdgQueue.SelectedIndex == -1)
				QueueBar.Visible = false;
			else
				QueueBar.Visible = true;
		}

		/// <summary>
		/// One string serves as data field, header and sort expression, so a header click hands the
		/// column name to xdgQueue_Sort for SortField.
		/// </summary>
		private void AddBoundColumn(string text) {
			BoundColumn col = new BoundColumn();
			col.DataField = text;
			col.HeaderText = text;
			col.SortExpression = text;
			xdgQueue.Columns.Add(col);
		}

		private void Page_Load(Object sender, EventArgs e) {

			// INITIALIZE.
			App = (Global)Context.ApplicationInstance;
			QueueBar.ViewName = "QUEUE";

			// ADD THE IMAGE COLUMN.
			BoundColumn col = new BoundColumn();
			col.DataField = "ImageLink";
			xdgQueue.Columns.Add(col);

			// CREATE THE QUEUE COLUMNS.
			ButtonColumn buttonColumn = new ButtonColumn();
			// The select command turns a click on a job name into a grid selection, raising
			// SelectedIndexChanged and so xdgQueue_Selection.
			buttonColumn.CommandName = "select";
			buttonColumn.DataTextField = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
			buttonColumn.HeaderText = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
			buttonColumn.SortExpression = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
			xdgQueue.Columns.Add(buttonColumn);

			AddBoundColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_TYPE));
			AddBoundColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_SCHEDULED));
			AddBoundColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_STATUS));
			AddBoundColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_COMPLETE));
			AddBoundColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_FAILED));
			AddBoundColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_OWNER));
			AddBoundColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_SCHEDULETYPE));

			if (IsPostBack == false) {

				// CREATE THE QUEUE VIEW.
				App.AllocateView("QUEUE", Dtb.cDTB_VIEWTYPE.cVT_QUEUE, 0);
				// First-load defaults are the job column, ascending; they go to ViewState because
				// the postback branch below reads them back, and its bool cast depends on that
				// write.
				SortField = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
				SortAscending = true;

				// SAVE THIS IN VIEW STATE.
				ViewState["sortField"] = SortField;
				ViewState["sortOrder"] = SortAscending;

				// CONFIGURE THE REFRESH BUTTON.
				xbnRefresh.Text = UI.Message(UI.cMSGID.TAB_LOGVIEW_REFRESH);

				// SET COLORS PER THE LOG IN TYPE.
				WebColors wc = new WebColors(App);
				xdgQueue.BorderColor = wc.GetDefaultBorderColor();

				// REDUCE THE HEIGHT IF THE PLATFORM IS SMALL.
				int height = 200;
				double heightMultiplier = 1.0;
				if (Session["heightMultiplier"] != null) 
					heightMultiplier = double.Parse(Session["heightMultiplier"].ToString());
				height = (int)(height * heightMultiplier);
				TD1.Height = height.ToString();

			} else {

				// RESTORE THE MEMBER VARIABLES.
				SortField = ViewState["sortField"].ToString();
				SortAscending = (bool)ViewState["sortOrder"];

			}

			// GET THE QUEUE VIEW.
			hQueueView = App.GetView("QUEUE");

			// BIND THE GRID.
			Bind();
			// Cleared only after Bind has used the old index for QueueBar's visibility; a
			// selection postback sets the new index later, in the event phase after Load.
			xdgQueue.SelectedIndex = -1;
		}

		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.xdgQueue.SortCommand += new DataGridSortCommandEventHandler(this.xdgQueue_Sort);
			this.xdgQueue.SelectedIndexChanged += new System.EventHandler(this.xdgQueue_Selection);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Clicking the current sort column flips direction and any other column starts ascending:
		/// job ascending clicked on job becomes job descending, then status gives status ascending.
		/// Bind runs with the new order before the state is saved.
		/// </summary>
		private void xdgQueue_Sort(Object sender, DataGridSortCommandEventArgs e) {

			// DESELECT THE CURRENTLY SELECTED ITEM.
			xdgQueue.SelectedIndex = -1;

			// DETERMINE THE SORT ORDER.
			if (SortField.Equals(e.SortExpression))
				SortAscending = !SortAscending;
			else
				SortAscending = true;

			// DETERMINE THE SORT FIELD.
			SortField = e.SortExpression;

			// BIND TO THE NEW SOURCE.
			Bind();

			// SAVE THIS IN VIEW STATE.
			ViewState["sortField"] = SortField;
			ViewState["sortOrder"] = SortAscending;
		}

		/// <summary>
		/// Maps the clicked item to a queued object id through position 8 of dv, which lines up
		/// because Page_Load bound dv with the same sort restored from ViewState. The object is
		/// fetched as a check first; when App.Check flags that status, neither bar is loaded.
		/// </summary>
		private void xdgQueue_Selection(Object sender, EventArgs e) {
			uint retVal;
			uint objectId;
			uint viewId;
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();

			retVal = 0;

			// GET THE QUEUE VIEW.
			string viewName = "QUEUE";
			viewId = App.GetView(viewName);

			// GET THE OBJECT ID.
			objectId = UInt32.Parse(dv[xdgQueue.SelectedIndex][8].ToString());
			retVal = Dtb.DtbGetObject(viewId, objectId, 0, obj);
			if (App.Check(retVal)) return;

			// LOAD THE PROPERTY PAGE DATA.
			QueueBar.LoadObject(viewId, objectId);
			QueueBar.Visible = true;

			// LOAD THE TOOLBAR DATA.
			MenuBar tb = (MenuBar)Page.FindControl("MenuBar");
			if (tb != null)
				tb.LoadObject(viewId, objectId);
		}
		
		private void xbnRefresh_Click(object sender, System.EventArgs e) {
		}
	}
}
