/*
 * Lists an object's connections in one grid and shows the details of the selected connection in a
 * second grid. GetProperty stores the context and object ids in ViewState and creates empty tables
 * for both grids. On each later load, Page_Load allocates a connection handle and adds the grid
 * columns. On a postback it refills both tables through enumeration callbacks and binds them.
 * Page_Unload releases the handle. The selection handler and the refresh button only re-run the
 * enumerations against the handle that Page_Load allocated.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

namespace Backup.PropertyPages
{
	public abstract class Property_Connections : System.Web.UI.UserControl, Property_Page
	{
		protected System.Web.UI.WebControls.Button xbnRefresh;


		/// <summary>
		/// The connection rows and the view bound to them. The table travels between requests in
		/// ViewState under "connTable".
		/// </summary>
		protected DataTable m_connectionTable;
		protected DataView m_connectionDataView;

		protected DataTable m_detailTable;
		protected DataView m_detailDataView;

		/// <summary>
		/// Selected grid row index, which ViewState keeps as "m_connIndex". RefreshDetails and
		/// ConnCallback also write connection numbers into this field during a request.
		/// </summary>
		protected uint m_connIndex;
		protected uint m_detailIndex;
		private Global m_App;

		#region Declarations
		public string viewName = null;
		protected uint m_hContext = 0;
		protected uint m_objectId;
		#endregion	

		protected System.Web.UI.WebControls.DataGrid xdgConnections;
		protected System.Web.UI.WebControls.DataGrid xdgDetails;
		protected System.Web.UI.HtmlControls.HtmlTableCell xltDetails;

		/// <summary>
		/// Connection handle used by both enumerations. Page_Load allocates it and Page_Unload
		/// releases it.
		/// </summary>
		protected uint m_hConn;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (ViewState["hContext"] == null || ViewState["objectId"] == null)
				return;
			
			m_hContext = (uint)ViewState["hContext"];
			m_objectId = (uint) ViewState["objectId"];

			viewName = Request["view"];
			m_App = (Global)Context.ApplicationInstance;

			// Without the table that GetProperty created, no handle is allocated and no columns
			// are added.
			if (ViewState["connTable"] == null)
				return;

			m_hConn = uint.MaxValue;
			uint result = Dtb.DtbAllocateConnection(m_hContext, m_objectId, UI.Message(UI.MSG_CONNECTIONS), 0, ref m_hConn);
			if (result != 0)
				return;

			// The columns are added on every load that gets this far. The data fields are the
			// localized column names that MakeConnectionTable and MakeDetailsTable give the
			// tables.
			ButtonColumn buttonColumn = new ButtonColumn();
			buttonColumn.CommandName = "select";
			buttonColumn.DataTextField = "HyperLink";
			buttonColumn.HeaderText = "";
			buttonColumn.SortExpression = "HyperLink";
			xdgConnections.Columns.Add(buttonColumn);
			

			ButtonColumn buttonColumn2 = new ButtonColumn();
			buttonColumn2.CommandName = "select";
			buttonColumn2.DataTextField = UI.Message(UI.MSG_SOURCE);
			buttonColumn2.HeaderText = UI.Message(UI.MSG_SOURCE);
			buttonColumn2.SortExpression = UI.Message(UI.MSG_SOURCE);
			xdgConnections.Columns.Add(buttonColumn2);


			BoundColumn target = new BoundColumn();
			target.DataField = UI.Message(UI.MSG_TARGET);
			target.HeaderText = UI.Message(UI.MSG_TARGET);
			target.SortExpression = UI.Message(UI.MSG_TARGET);
			xdgConnections.Columns.Add(target);

			BoundColumn purpose = new BoundColumn();
			purpose.DataField = UI.Message(UI.MSG_PURPOSE);
			purpose.HeaderText = UI.Message(UI.MSG_PURPOSE);
			purpose.SortExpression = UI.Message(UI.MSG_PURPOSE);
			xdgConnections.Columns.Add(purpose);

			BoundColumn desc = new BoundColumn();
			desc.DataField = UI.Message(UI.MSG_DESCRIPTION);
			desc.HeaderText = UI.Message(UI.MSG_DESCRIPTION);
			desc.SortExpression = UI.Message(UI.MSG_DESCRIPTION);
			xdgDetails.Columns.Add(desc);


			BoundColumn val = new BoundColumn();
			val.DataField = UI.Message(UI.MSG_VALUE);
			val.HeaderText = UI.Message(UI.MSG_VALUE);
			val.SortExpression = UI.Message(UI.MSG_VALUE);
			xdgDetails.Columns.Add(val);

			if (IsPostBack)
			{
				m_connectionTable = (DataTable) ViewState["connTable"];
				m_detailTable = (DataTable) ViewState["detailsTable"];

				// The connection list always resets its selection to row 0, so the details follow
				// the first connection after each postback.
				RefreshConnList();
				result = RefreshDetails();

				// When Check reports a problem with the details result, the load stops before the
				// grids are rebound.
				if(m_App.Check(result, "Property_Connections:153") == true)
					return;



				m_connectionDataView = new DataView(m_connectionTable);
				m_detailDataView = new DataView(m_detailTable);


				xdgConnections.DataSource = m_connectionDataView;
				xdgDetails.DataSource = m_detailDataView;

				xdgConnections.DataBind();
				xdgDetails.DataBind();

				// RefreshConnList has just stored 0 under this key, so the value read back here is
				// that index.
				m_connIndex = (uint)ViewState["m_connIndex"];
			}
			else
			{
				// First load only: both grids get the application's default border colour, and no
				// data is bound yet.
				WebColors webColors = new WebColors(m_App);

				xdgConnections.BorderColor = webColors.GetDefaultBorderColor();
				xdgDetails.BorderColor = webColors.GetDefaultBorderColor();
			}


		}

        private void Page_Unload(object sender, System.EventArgs e) 
        {
			// uint.MaxValue marks a handle that was never allocated.
			if (m_hConn != uint.MaxValue)
				Dtb.DtbReleaseConnection(m_hConn);

			if (ViewState["connTable"] != null)
				ViewState.Remove("connTable");
		}

		protected uint SetupConnectionsTable()
		{
			uint result = 0;
			MakeConnectionTable();

			return result;
		}

		private void RefreshConnList()
		{
			uint result = 0;
			if (m_connectionTable == null)
				return;

			DtbCallBacks.ConnectionsDelegate connectionsCallback = 
				new DtbCallBacks.ConnectionsDelegate(ConnCallback);

			// The rows are cleared first so that the enumeration, which adds one row per
			// connection through ConnCallback, does not duplicate earlier results.
			m_connectionTable.Clear();
			result = DtbCallBacks.CallBasEnumConnections(m_hConn, connectionsCallback);

			ViewState["connTable"] = m_connectionTable;

			
			m_connectionDataView = new DataView(m_connectionTable);
			
			xdgConnections.DataSource = m_connectionDataView;

			xdgConnections.DataBind();
			

			// Firs select row 0
			xdgConnections.SelectedIndex = 0;

			// The grid always restarts on row 0, and that index is kept for the selection handler
			// to compare against.
			ViewState["m_connIndex"] = (uint)xdgConnections.SelectedIndex;
		}

		private void MakeConnectionTable()
		{
			m_connectionTable = new DataTable("Connections");

			m_connectionTable.Columns.Add(new DataColumn("HyperLink", 
				System.Type.GetType("System.String")));
			m_connectionTable.Columns.Add(new DataColumn(UI.Message(UI.MSG_SOURCE), 
				System.Type.GetType("System.String")));
			m_connectionTable.Columns.Add(new DataColumn(UI.Message(UI.MSG_TARGET), 
				System.Type.GetType("System.String")));
			m_connectionTable.Columns.Add(new DataColumn(UI.Message(UI.MSG_PURPOSE), 
				System.Type.GetType("System.String")));
			// Add the target handle for later reference
			m_connectionTable.Columns.Add(new DataColumn("TARGET_HANDLE", 
				System.Type.GetType("System.String")));
	
			
			ViewState["connTable"] = m_connectionTable;
			
		}
		
		protected uint ConnCallback(uint hConn, Svc.cCONNINFO pInfo, uint otherInfo)
		{
			// the hConn in this function is the hConn from EnumConnections
 			
			DataRow row;

			row = m_connectionTable.NewRow();

			m_connIndex = pInfo.srcConnection;
			
			// Column 0 holds image markup, and the first button column shows it as the clickable
			// link.
			row[0] = "<img runat=\"server\" src=\"images/image_15.gif\" border=\"0\">";


			// Bit 2 is tested first, so a state with both bits set reads as local. For example,
			// source 3 and destination 7 give "3 Local" for state 2 or 3, "3<--7" for state 1, and
			// "3-->7" for state 0.
			if((pInfo.connState & 2) != 0)
				row[1] = pInfo.srcConnection  + " Local";
			else if((pInfo.connState & 1) != 0)
				row[1] = pInfo.srcConnection  + "<--" + pInfo.dstConnection;
			else 
				row[1] = pInfo.srcConnection + "-->" + pInfo.dstConnection;
			

			row[2] = pInfo.hostName;
			row[3] = pInfo.purpose;
			// The target handle is used to identify the report
			row[4] = pInfo.srcConnection;

			// The source connection number is also stored as text in TARGET_HANDLE, and
			// RefreshDetails parses it back to ask for that connection's details.
			m_connectionTable.Rows.Add(row);

			return 0;
		}

		protected uint SetupDetailsTable()
		{
			uint result = 0;
			
			result = MakeDetailsTable();

			return result;
			
		}

		protected uint MakeDetailsTable()
		{
			m_detailTable = new DataTable("details");

			m_detailTable.Columns.Add(new DataColumn(UI.Message(UI.MSG_DESCRIPTION), 
				System.Type.GetType("System.String")));
			m_detailTable.Columns.Add(new DataColumn(UI.Message(UI.MSG_VALUE), 
				System.Type.GetType("System.String")));
	
			
			ViewState["detailsTable"] = m_detailTable;

			return 0;
		}
		
		/// <summary>
		/// Adds one details row for each item the enumeration reports. Flag 1 marks the description
		/// for bold display.
		/// </summary>
		private uint DetailsCallback (uint flags, string column1, string column2, uint other)
		{

			DataRow row;

			row = m_detailTable.NewRow();

			if (flags == 1)
				row[0] = "<b>";
			// The new cell starts as DBNull, which concatenates as an empty string. So flag 1
			// gives "<b>text</b>" and any other flag gives just "text".
			row[0] = row[0] + column1;
			if (flags == 1)
				row[0] = row[0] + "</b>";
			row[1] = column2;

			m_detailTable.Rows.Add(row);
			
			return 0;
		}

		 protected uint RefreshDetails()
		{
			uint result = 0;

			// Without a details table, the method returns 24 and makes no enumeration call.
			if (m_detailTable == null)
				return 24;

			DtbCallBacks.ConnDetailDelegate connDetailCallback;

			connDetailCallback = new DtbCallBacks.ConnDetailDelegate(DetailsCallback);

			// The rows are cleared before the empty check, so a list with no connections leaves
			// the details grid with nothing to show.
			m_detailTable.Clear();

			// With no connection listed there is no row to read, and the details stay empty.
			if (m_connectionDataView.Count == 0)
				return result;

			// The grid's selected row picks the row of the view, and that row's TARGET_HANDLE text
			// is the connection number passed to the details enumeration.
			m_connIndex = uint.Parse(m_connectionDataView[xdgConnections.SelectedIndex]["TARGET_HANDLE"].ToString());
			result = DtbCallBacks.CallBasEnumConnDetail(m_hConn, m_connIndex, connDetailCallback);
			// On a failed check, the table is neither saved nor rebound, so the grid keeps
			// whatever it was last bound to.
			if(m_App.Check(result))
				return result;

			
			ViewState["detailsTable"] = m_detailTable;

			m_detailDataView = new DataView(m_detailTable);

			xdgDetails.DataSource = m_detailDataView;

			xdgDetails.DataBind();
			
			// Firs select row 0
			xdgDetails.SelectedIndex = 0;




			return result;
		}

		private void xbnRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshConnList();
			RefreshDetails();
		}

		private void xdgConnections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DataGrid dataGrid = (DataGrid)sender;
			// Don't do anything if the index is the same
			if((int)m_connIndex == dataGrid.SelectedIndex)
				return;
		
			

			// RefreshDetails reads the grid's SelectedIndex itself. Storing the index here only
			// keeps it for the next comparison.
			m_connIndex =(uint)dataGrid.SelectedIndex;
			ViewState["m_connIndex"] = m_connIndex;
			
			RefreshDetails();
		}
		#region Define the Property Page interface
		public void GetProperty (Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
			m_hContext = hContext;
			m_App = app;
			m_objectId = objectId;
			ViewState["hContext"] = m_hContext;
			ViewState["objectId"] = m_objectId;

			string[] refreshString = new string[5];

			string sRefreshButton = UI.Message(UI.MSG_PAGE_AUTO_REFRESH);
			refreshString = sRefreshButton.Split('\t');

			// The refresh caption is the first tab-separated field of the auto-refresh message,
			// with "Refresh" used when that field is empty.
			if(refreshString[0].Length>0)
				xbnRefresh.Text = refreshString[0];
			else
				xbnRefresh.Text="Refresh";


			uint result;

			// Both setup calls return 0, and each stores its new empty table in ViewState. That is
			// what lets the next Page_Load go past its "connTable" check.
			result = SetupConnectionsTable();
			result = SetupDetailsTable();
			return;
		}

		public void PutProperty (Global app, uint hContext, uint objectId, uint other)
		{
			m_hContext = hContext;
			m_App = app;
			m_objectId = objectId;
			ViewState["hContext"] = m_hContext;
			ViewState["objectId"] = m_objectId;
		}

		public void OnCancel (Global pApp, uint hContext, uint objectId)
		{
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.MSG_CONNECTIONS);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
			return (Dtb.cDTB_PID) Dtb.cDTB_PID.cPID_CONNECTIONS;
		}
		#endregion

		#region Web Form stuff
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
			this.xdgConnections.SelectedIndexChanged += new System.EventHandler(this.xdgConnections_SelectedIndexChanged);
			this.xbnRefresh.Click += new System.EventHandler(this.xbnRefresh_Click);
			this.Unload += new System.EventHandler(this.Page_Unload);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
