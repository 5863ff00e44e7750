/*
 * Edits the instance-count part of a view filter in a small form: a drop-down picks the filter
 * mode and two text boxes hold the minimum and maximum counts. Page_Load takes the context handle
 * and object id from session state. It takes the filter from Session["filter"], or fetches it with
 * Dtb.DtbGetViewFilter when nothing is stored there. OK writes the edited values back into that
 * filter object, stores it in Session["filter"] and redirects to Page_Filters.aspx, while Cancel
 * redirects without storing. Changing the mode re-runs SetEnabledState so only the boxes that mode
 * uses stay editable.
 */
namespace Backup
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class Page_InstanceRange : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList	xddlRangeType;
		protected System.Web.UI.WebControls.TextBox			xtbMaxInstances;
		protected System.Web.UI.WebControls.Button			xbnOk;
		protected System.Web.UI.WebControls.Button			xbnCancel;
		protected System.Web.UI.WebControls.TextBox			xtbMinInstances;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;

		public uint							m_hContext;
		public uint							m_objectId;
		public uint							m_rangeType;
		/// <summary>
		/// Values match drop-down positions: instanceMode is used directly as SelectedIndex, and
		/// SelectedIndex is cast back to this enum. The message lines that fill the list must
		/// therefore come in this order.
		/// </summary>
		private enum						FILTERMODE
		{
			FM_ANY,
			FM_BETWEEN,
			FM_NOT_BETWEEN,
			FM_LESS_THAN,
			FM_GREATER_THAN
		}

		private enum						RANGETYPE
		{
			RT_BACKUP,
			RT_MODIFY,
			RT_CREATE,
			RT_DELETE,
			RT_ACCESS,
			RT_SIZE,
			RT_INSTANCES
		}

		protected System.Web.UI.WebControls.Literal xltRangeType;
		protected System.Web.UI.WebControls.Literal xltMaxInstances;
		protected System.Web.UI.WebControls.Literal xltMinInstances;
		protected System.Web.UI.WebControls.Literal xltCaption;


		/// <summary>
		/// Assigned on every request in Page_Load from Session["filter"], or fetched fresh when
		/// that entry is empty, so OK always edits the object obtained on the current request.
		/// </summary>
		public Dtb.cDTB_FILTER		m_filter;

		private void Page_Load(object sender, System.EventArgs e)
		{
			uint cc;
			int	i;

			Global	App = (Global)this.Context.ApplicationInstance;

			if(! App.IsConnected())
				WebUtil.CloseWindow(this.Page);
			else
			{
				string		strRangeTypes;
				string[]	strRanges;

				m_hContext = (uint)Session["hContext"];
				m_objectId = (uint)Session["objectId"];

				if(Session["filter"] == null)
				{
					m_filter = new Dtb.cDTB_FILTER();
					cc = Dtb.DtbGetViewFilter(m_hContext, m_filter);
				}
				else
					m_filter = (Dtb.cDTB_FILTER)Session["filter"];

				if(! this.IsPostBack)
				{
					strRangeTypes = UI.Message(UI.MSGID_FLTTYPE_SPECIFIC_INSTANCES);

					strRanges = new string[10];
					// The message holds one mode name per line, and each line becomes one list
					// item in the order FILTERMODE expects.
					strRanges = strRangeTypes.Split('\n');
					for(i=0;i<strRanges.Length;i++)
						xddlRangeType.Items.Add(strRanges[i]);

					xddlRangeType.SelectedIndex = (int)m_filter.instanceMode;
					SetEnabledState((FILTERMODE)m_filter.instanceMode);
					xtbMinInstances.Text = m_filter.minInstances.ToString();
					xtbMaxInstances.Text = m_filter.maxInstances.ToString();

					xltRangeType.Text = UI.Message(UI.MSGID_FLTSPECID_INSTANCE_RANGE);
					xltMinInstances.Text = UI.Message(UI.MSGID_MINIMUM_INSTANCE);
					xltMaxInstances.Text = UI.Message(UI.MSGID_MAXIMUM_INSTANCE);
					xltCaption.Text = UI.Message(UI.MSGID_SPECIFY_INSTANCE_RANGE);
					PageTitle.InnerText = xltCaption.Text;
					xbnOk.Text = UI.Message(UI.MSGID_OK);
					xbnCancel.Text = UI.Message(UI.MSGID_CANCEL);
				}
			}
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
			this.xddlRangeType.SelectedIndexChanged += new EventHandler(this.RangeTypeIndexChanged);
			this.xbnOk.Click += new EventHandler(this.xbnOk_Click);
			this.xbnCancel.Click += new EventHandler(this.xbnCancel_Click);
			this.Error += new System.EventHandler(this.Page_InstanceRange_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Enables only the boxes a mode uses and greys out the rest. Between and not between use
		/// both boxes, less than uses only the maximum, greater than uses only the minimum, and any
		/// uses neither.
		/// </summary>
		private void SetEnabledState(FILTERMODE filterMode)
		{
			switch(filterMode)
			{
				case FILTERMODE.FM_ANY:
					xtbMinInstances.Enabled = false;
					xtbMinInstances.BackColor = Color.LightGray;
					xtbMaxInstances.Enabled = false;
					xtbMaxInstances.BackColor = Color.LightGray;
					break;
				case FILTERMODE.FM_BETWEEN:
				case FILTERMODE.FM_NOT_BETWEEN:
					xtbMinInstances.Enabled = true;
					xtbMinInstances.BackColor = Color.White;
					xtbMaxInstances.Enabled = true;
					xtbMaxInstances.BackColor = Color.White;
					break;
				case FILTERMODE.FM_LESS_THAN:
					xtbMinInstances.Enabled = false;
					xtbMinInstances.BackColor = Color.LightGray;
					xtbMaxInstances.Enabled = true;
					xtbMaxInstances.BackColor = Color.White;
					break;
				case FILTERMODE.FM_GREATER_THAN:
					xtbMinInstances.Enabled = true;
					xtbMinInstances.BackColor = Color.White;
					xtbMaxInstances.Enabled = false;
					xtbMaxInstances.BackColor = Color.LightGray;
					break;
			}
		}

		/// <summary>
		/// A box whose text is not a valid unsigned 32-bit number (empty, negative, or above
		/// 4294967295) leaves the filter's previous value in place, because each parse failure is
		/// caught and ignored.
		/// </summary>
		private void xbnOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				m_filter.minInstances = UInt32.Parse(xtbMinInstances.Text);
			}
			catch(FormatException) {}
			catch(OverflowException) {}
			catch(ArgumentNullException) {}
			try
			{
				m_filter.maxInstances = UInt32.Parse(xtbMaxInstances.Text);
			}
			catch(FormatException) {}
			catch(OverflowException) {}
			catch(ArgumentNullException) {}
			m_filter.instanceMode = (uint)xddlRangeType.SelectedIndex;
			// Keeps the minimum no greater than the maximum: minimum 10 and maximum 5 is saved as
			// 5 and 5.
			if(m_filter.minInstances > m_filter.maxInstances)
				m_filter.minInstances = m_filter.maxInstances;
			Session["filter"] = m_filter;
			// Passing true ends the response here, so nothing after the redirect runs.
			Response.Redirect("Page_Filters.aspx", true);
		}
			
		private void xbnCancel_Click(object sender, System.EventArgs e)
		{
			m_filter = (Dtb.cDTB_FILTER)Session["filter"];
			Response.Redirect("Page_Filters.aspx", true);
		}

		private void RangeTypeIndexChanged(object sender, System.EventArgs e)
		{
			DropDownList		ddList;

			ddList = (DropDownList)sender;
			SetEnabledState((FILTERMODE)ddList.SelectedIndex);
		}

		private void Page_InstanceRange_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}
	}
}
