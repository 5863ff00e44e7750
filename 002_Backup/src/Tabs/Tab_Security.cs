/*
 * Lists the child objects of object -3 in the SECURITY view in a sortable grid and loads a
 * selected one into SecurityBar and the page's MenuBar. Page_Load sets a default sort on the first
 * load or restores it from ViewState, adds the columns and calls Bind, which walks the child
 * chain, takes class names from the DATABASE view and binds a sorted DataView that the selection
 * handler later indexes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using Backup.Components;
using Backup.Tabs;

namespace Backup.Tabs
{
	public abstract class Tab_Security : UserControl, Tab_Page
	{

		#region Protected Members

		protected HtmlTableCell xtdSecurity;
		protected Toolbar SecurityBar;
		protected DataGrid xdgSecurity;

		#endregion

		private Global App;
		private uint hSecurityView;
		private DataTable table;
		private DataView dv;
		private string SortField;
		private bool SortAscending;

		public string GetTabName() {
			return UI.Message(UI.cMSGID.TAB_SECURITY_NAME);
		}

		public string GetImageUrl() {
			return ImageClass.GetImageUrl(Dtb.cDTB_CLASS.DTB_CLASS_CONFIG, 0, true);
		}

		/// <summary>
		/// Begins at object -3, 4294967293 as a uint, takes its childObjectId and follows
		/// nextObjectId until a DtbGetObject call returns nonzero. A failed start lookup or
		/// DATABASE property lookup returns at once, without binding or setting dv. obj is reused,
		/// so each lookup overwrites the last object's fields.
		/// </summary>
		public void Bind() {
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			Dtb.cDTB_PRPGENERIC prp = new Dtb.cDTB_PRPGENERIC();

			table = new DataTable();
			table.Columns.Add(new DataColumn("ImageLink", System.Type.GetType("System.String")));
			// Reuses the Queue tab's job and type header texts as column names; the columns built
			// in Page_Load bind to the same strings.
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_TYPE), System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn("SecurityObjectId", System.Type.GetType("System.UInt64")));

			// GET THE VIEW OBJECT ID.
			hSecurityView = App.GetView("SECURITY");

			// GET THE DATABASE VIEW.
			uint objId;
			// Class names come through the view allocated as DATABASE, the name Tab_Database gives
			// its view.
			uint hDatabaseView = App.GetView("DATABASE");
			uint retVal = Dtb.DtbGetObject(hSecurityView, unchecked((uint)-3), 0, obj);
			if (retVal != 0) return;
			objId = obj.childObjectId;
			retVal = Dtb.DtbGetObject(hSecurityView, objId, 0, obj);
			string img;
			while (retVal == 0) {
				DataRow dr = table.NewRow();
				img = ImageClass.GetImageUrl(obj.classId, obj.flags, true);
				dr[0] = @"<img runat=""server"" src="""+img+@""">";
				dr[1] = obj.name;
				retVal = Dtb.DtbGetProperty(hDatabaseView, obj.objectId, prp);
				if (retVal != 0) return;
				dr[2] = prp.className;
				// The id this object was fetched by, which xdgSecurity_Selection parses back from
				// position 3.
				dr[3] = objId;
				table.Rows.Add(dr);
				objId = obj.nextObjectId;
				retVal = Dtb.DtbGetObject(hSecurityView, objId, 0, obj);
			}

			// GET THE TABLE.
			dv = table.DefaultView;

			// BIND THE DATA.
			xdgSecurity.DataSource = dv;

			// SORT THE TABLE.
			if (SortAscending) 
				dv.Sort = SortField + " ASC";
			else
				dv.Sort = SortField + " DESC";

			// BIND THE GRID.
			xdgSecurity.DataBind();

			// HIDE THE PROPERTY BAR WHEN NOT IN USE.
			if (xdgSecurity.SelectedIndex == -1)
				SecurityBar.Visible = false;
			else
				SecurityBar.Visible = true;
		}

		private void Page_Load(Object sender, EventArgs e) 
		{

			// INITIALIZE.
			App = (Global)Context.ApplicationInstance;

			if (IsPostBack == false) {

				// CREATE THE SECURITY VIEW.
				App.AllocateView("SECURITY", Dtb.cDTB_VIEWTYPE.cVT_QUEUE, 0);
				// Defaults to the name column ascending; the postback branch reads both values
				// back, and its bool cast needs this write.
				SortField = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
				SortAscending = true;

				// SAVE THIS IN VIEW STATE.
				ViewState["sortField"] = SortField;
				ViewState["sortOrder"] = SortAscending;

				// REDUCE THE HEIGHT IF THE PLATFORM IS SMALL.
				int height = 200;
				double heightMultiplier = 1.0;
				if (Session["heightMultiplier"] != null) 
					heightMultiplier = double.Parse(Session["heightMultiplier"].ToString());
				height = (int)(height * heightMultiplier);
				xtdSecurity.Height = height.ToString();

				// SET COLORS PER THE LOG IN TYPE.
				WebColors wc = new WebColors(App);
				xdgSecurity.BorderColor = wc.GetDefaultBorderColor();

			} else {

				// RESTORE THE MEMBER VARIABLES.
				SortField = ViewState["sortField"].ToString();
				SortAscending = (bool)ViewState["sortOrder"];

			}

			// CREATE THE SECURITY COLUMNS.
			BoundColumn bound = new BoundColumn();
			bound.DataField = "ImageLink";
			// Unit(30) is 30 pixels, keeping the icon column narrow.
			bound.ItemStyle.Width = new Unit(30);
			xdgSecurity.Columns.Add(bound);

			ButtonColumn buttonColumn = new ButtonColumn();
			buttonColumn.CommandName = "select";
			buttonColumn.DataTextField = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
			buttonColumn.HeaderText = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
			buttonColumn.SortExpression = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_JOB);
			xdgSecurity.Columns.Add(buttonColumn);

			bound = new BoundColumn();
			bound.DataField = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_TYPE);
			bound.HeaderText = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_TYPE);
			bound.SortExpression = UI.Message(UI.cMSGID.TAB_QUEUE_GRIDNAME_TYPE);
			xdgSecurity.Columns.Add(bound);

			// CONFIGURE FOR SECURITY VIEWING.
			SecurityBar.ViewName = "SECURITY";

			// BIND THE GRID.
			Bind();
			// Cleared after Bind has used the old index for SecurityBar's visibility; a selection
			// postback sets the new index in the event phase after Load.
			xdgSecurity.SelectedIndex = -1;
		}

		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.xdgSecurity.SortCommand += new DataGridSortCommandEventHandler(this.xdgSecurity_Sort);
			this.xdgSecurity.SelectedIndexChanged += new System.EventHandler(this.xdgSecurity_Selection);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Same column flips direction, a new column starts ascending; the grid is rebound with the
		/// new order before the state goes to ViewState.
		/// </summary>
		private void xdgSecurity_Sort(Object sender, DataGridSortCommandEventArgs e) {

			// DESELECT THE CURRENTLY SELECTED ITEM.
			xdgSecurity.SelectedIndex = -1;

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
		/// Takes position 3 of the dv row at the clicked index, which matches because Page_Load's
		/// Bind sorted dv by the same restored field; both bars are loaded without fetching the
		/// object first.
		/// </summary>
		private void xdgSecurity_Selection(Object sender, EventArgs e) {
			uint objectId, viewId;

			viewId = App.GetView("SECURITY");
			objectId = UInt32.Parse(dv[xdgSecurity.SelectedIndex][3].ToString());
			SecurityBar.LoadObject(viewId, objectId);
			SecurityBar.Visible = true;
			MenuBar tb = (MenuBar)Page.FindControl("MenuBar");
			if (tb != null)
				tb.LoadObject(viewId, objectId);
		}
	}
}
