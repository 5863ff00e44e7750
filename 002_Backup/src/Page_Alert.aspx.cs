namespace Backup {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    ///		Summary description for Page_Alert.
    /// </summary>
    //
    // Contains the list of alerts in scrollable text box so that the end user can look at all the alerts
    //
    public class Page_Alert : System.Web.UI.Page
    {
        /// <summary>
        /// The callback is static, so it reaches the table only through this field. Being
        /// thread-static, each request thread gets its own copy, and Bind must fill it on the
        /// thread that runs the enumeration.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableCell xltAlert;
        protected System.Web.UI.WebControls.Button xbtView;
        protected System.Web.UI.WebControls.DataGrid xdgAlert;
        protected System.Web.UI.WebControls.Button xbtClose;		
		protected HtmlGenericControl PageTitle;
        [ThreadStatic]
        private static DataTable table;
        private DataView dv;
        private string SortField;
        private bool SortAscending;
        private Global App;

        private uint serverContext;
        /// <summary>
        /// Set in Page_Load before Bind, because DelegateFunction reads it to look up each alert's
        /// object.
        /// </summary>
        [ThreadStatic]
        private static uint hContext;

        //
        // This function is the callback for the alert enumeration for populating the data grid.
        // Refer to Bind() to see how this function is passed to the Dtb alert code layer.
        //
		public static uint DelegateFunction(uint hAlert, Dtb.cDTB_ALERT alert, uint other1, uint other2)
		{
			// Relies on Bind having created the table with its five columns before the enumeration
			// starts.
			DataRow dr = table.NewRow();
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();

			//get the alert time and format it to be used in table
			StringBuilder sbTime = new StringBuilder(256);
			Svc.SvcGetDateTimeString(alert.alertTime, Svc.cDATE_TIME_FORMAT.cDATE_TIME_STRING_FORMAT_DEFAULT, sbTime);

			//get the object that is associated with the alert
			uint result = Dtb.DtbGetObject(hContext, alert.objectId1, 0, obj);

			//populate the data table		
			dr[0] = sbTime.ToString(); 
			
			// If the object lookup fails, the row is still added, with an empty name.
			if (result == Dtb.cERROR_SUCCESS)
				dr[1] = HttpUtility.HtmlEncode(obj.name);
			else //object no longer exists, set default value
				dr[1] = "";
			dr[2] = Svc.SvcGetErrorMessagePtr(alert.alertCode);
			// Column 3 holds the alert handle. xbtView_Click reads it back by this index, so the
			// column order must match Bind.
			dr[3] = hAlert;

			string refFile;
			// The info flag is tested before the warning flag, so info wins when both are set.
			// With neither set, the error icon is shown.
			if ((alert.alertFlags & 0x10000u) != 0)
				refFile = "Images\\alert_info.gif";
			else if ((alert.alertFlags & 0x20000u) != 0)
				refFile = "Images\\alert_warning.gif";
			else
				refFile = "Images\\alert_error.gif";
			string imgURL = "<img runat=\"server\" height=\"16\" width=\"16\" src=\"" + refFile + "\">";
			dr[4] = imgURL;
            
			//insert the newly created DataRow into the table
			table.Rows.Add(dr);
			return Dtb.cERROR_SUCCESS;
		}

        //
        // private function that binds the alert items retrived to the list
        // To avoid dup code.
        //
        // Side effect: dv, table are now pointed to table and its default view.
        private void Bind()
        {
            DtbCallBacks.EnumAlertsDelegate loggingDelegate = new DtbCallBacks.EnumAlertsDelegate(Page_Alert.DelegateFunction);
            uint token = 0;

            // A fresh table on every bind replaces the rows of any earlier enumeration.
            table = new DataTable();
            //Set the columns
            table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.MSGID_ALERT_TABLE_DATE_INDEX), Type.GetType("System.String")));
            table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_NAME_INDEX), Type.GetType("System.String")));
            table.Columns.Add(new DataColumn(UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_DETAILS_INDEX), Type.GetType("System.String")));
            table.Columns.Add(new DataColumn("hAlert", Type.GetType("System.UInt64")));
            table.Columns.Add(new DataColumn("ImageLink", Type.GetType("System.String")));

            token = DtbCallBacks.CallDtbEnumAlerts(serverContext, uint.MaxValue, loggingDelegate, 0, 0); //get alerts in the queue
            // The grid binds to the sorted view, so grid row positions match dv row positions.
            dv = table.DefaultView;
            xdgAlert.DataSource = dv;
            if(SortAscending)
                dv.Sort = SortField + " ASC";
            else
                dv.Sort = SortField + " DESC";
            xdgAlert.DataBind();
            // View stays disabled until a row is selected, because xbtView_Click indexes dv with
            // SelectedIndex.
            if(xdgAlert.SelectedIndex == -1)
                xbtView.Enabled = false;
            else
                xbtView.Enabled = true;
        }

        //
        // Page Load
        //
        private void Page_Load(object sender, System.EventArgs e)
        {
                        
            if ( ((Global) Context.ApplicationInstance).IsConnected() == false)
            	        WebUtil.CloseWindow(this.Page);

            App = (Global)Context.ApplicationInstance;
            serverContext = App.GetConn();
            // Must be set before Bind, because the alert callback uses it.
            hContext = App.GetView("DATABASE");

            // These columns are added in code on every request, postbacks included, in the order:
            // icon, date, name, details.
            BoundColumn imageColumn = new BoundColumn();
            imageColumn.DataField = "ImageLink";
            xdgAlert.Columns.Add( imageColumn );

            ButtonColumn imageButtonColumn = new ButtonColumn();
            imageButtonColumn.CommandName = "select";
            imageButtonColumn.DataTextField = UI.Message(UI.cMSGID.MSGID_ALERT_TABLE_DATE_INDEX);
            imageButtonColumn.HeaderText = UI.Message(UI.cMSGID.MSGID_ALERT_TABLE_DATE_INDEX);
            imageButtonColumn.SortExpression = UI.Message(UI.cMSGID.MSGID_ALERT_TABLE_DATE_INDEX);
            xdgAlert.Columns.Add(imageButtonColumn);
            
            BoundColumn bColumn1 = new BoundColumn();
            bColumn1.DataField = UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_NAME_INDEX);
            bColumn1.HeaderText = UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_NAME_INDEX);
            bColumn1.SortExpression = UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_NAME_INDEX);

            xdgAlert.Columns.Add(bColumn1);
            
            BoundColumn bColumn2 = new BoundColumn();
            bColumn2.DataField = UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_DETAILS_INDEX);
            bColumn2.HeaderText = UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_DETAILS_INDEX);
            bColumn2.SortExpression = UI.Message(UI.cMSGID.MSGID_ACTIVITY_TABLE_DETAILS_INDEX);
            xdgAlert.Columns.Add(bColumn2);
            
			if (!IsPostBack)
			{
				xbtClose.Text = UI.Message(UI.cMSGID.MSGID_BUTTON_CLOSE);	
				xbtView.Text = UI.Message(UI.cMSGID.MSGID_BUTTON_VIEW);
				xltAlert.InnerText = UI.Message(UI.cMSGID.MSGID_DURABLE_ALERTS);
				PageTitle.InnerText = UI.Message(UI.cMSGID.MSGID_AUTOMATION_PAGE_ALERTS);
				SortField = UI.Message(UI.cMSGID.MSGID_ALERT_TABLE_DATE_INDEX);

				SortAscending = true;
				// The fields reset with each request, so the sort state travels in ViewState.
				ViewState["sortField"] = SortField;
				ViewState["sortOrder"] = SortAscending;
			}
			else 
			{
				// Assumes the first load stored both values.
				SortField = ViewState["sortField"].ToString();
				SortAscending = (bool)ViewState["sortOrder"];
			}
            Bind();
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        ///	</summary>
        private void InitializeComponent()
        {    
			this.xdgAlert.SortCommand += new DataGridSortCommandEventHandler(this.xdgAlert_Sort);	
            this.xdgAlert.SelectedIndexChanged += new System.EventHandler(this.xdgAlert_Selection);
            this.xbtView.Click += new System.EventHandler(this.xbtView_Click);
            this.xbtClose.Click += new System.EventHandler(this.xbtClose_Click);
            this.Error += new System.EventHandler(this.Page_Alert_Error);
            this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion	

		//
		// The sort function for the data grid.  This is called when the user clicks on one of the header rows for the grid.
		//For instance, if SortField = time currently and the user clicks on Details column, the sortfield becomes details with order = ASC.
		//The rules are that sortfield always is the most recent sort "header" that the user has clicked and the order is toggled between 
		//ascending and discending on each successequal click of the same header row.
        private void xdgAlert_Sort(object sender, DataGridSortCommandEventArgs e)
        {
            // Re-sorting moves the rows, so the old selection would point at a different alert.
            xdgAlert.SelectedIndex = -1;
			// Example: if the grid is sorted by date ascending, clicking date gives date
			// descending, and clicking details gives details ascending.
			if(SortField.Equals(e.SortExpression))
				SortAscending = !SortAscending;
			else
				SortAscending = true;
			SortField = e.SortExpression;

			Bind();
			// Saved after Bind so that the next postback restores this sort.
			ViewState["sortField"] = SortField;
			ViewState["sortOrder"] = SortAscending;
        }
        
        //
        // Enable the view button once an alert is selected
        //
        private void xdgAlert_Selection(object sender, System.EventArgs e)
        {
            xbtView.Enabled = true;
            // Re-binding re-applies the stored sort and updates the View button.
            Bind(); //need to rebind in order for the setting selectedIndex to take affect
        }

        //
        // Close Alert Page
        //
        private void xbtClose_Click(object sender, System.EventArgs e)
        {
            WebUtil.RefreshParentWindow(this.Page, "default.aspx", true);
        }

        //
        // View the alert prompts
        //
        private void xbtView_Click(object sender, System.EventArgs e)
        {
			// SelectedIndex is a position in the sorted view, and column 3 is the alert handle.
			uint hAlert = UInt32.Parse(dv[xdgAlert.SelectedIndex][3].ToString());
			string page = "'Page_AlertPrompt.aspx?hAlert=" + hAlert.ToString() + "','AlertPrompt','height=400, width=650'";
			
			WebUtil.PopupWindow(this.Page,page, false);
			// Disabled again so that the same prompt is not opened twice without a new selection.
			xbtView.Enabled = false;
        }

        //Error occured, remember the failing page for the error page
        private void Page_Alert_Error(object sender, System.EventArgs e)
        {
            Session["ErrorPage"] = this.ToString();
        }
    }
}
