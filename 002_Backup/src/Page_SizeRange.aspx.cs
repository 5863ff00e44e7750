using System;

using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup
{
	/// <summary>
	/// Summary description for Page_SizeRange.
	/// </summary>
	public class Page_SizeRange : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList xddlRangeType;
		protected System.Web.UI.WebControls.TextBox xtbMinSize;
		protected System.Web.UI.WebControls.TextBox xtbMaxSize;
		protected System.Web.UI.WebControls.Button xbnOk;
		protected System.Web.UI.WebControls.Button xbnCancel;
		public uint m_hContext;
		public uint m_objectId;
		public uint m_rangeType;
		protected System.Web.UI.WebControls.Literal xltRangeType;
		protected System.Web.UI.WebControls.Literal xltMinSize;
		protected System.Web.UI.WebControls.Literal xltMaxSize;
		protected System.Web.UI.WebControls.Literal xltCaption;
		public Dtb.cDTB_FILTER m_filter;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;

		#region Structs and stuff
		/// <summary>
		/// These values equal the dropdown indexes, because sizeMode is stored as the selected
		/// index and cast to FILTERMODE. The lines of STRID_FM_DATERANGES must therefore follow
		/// this order.
		/// </summary>
		private enum FILTERMODE
		{
			FM_ANY			= 0,
			FM_BETWEEN		= 1,
			FM_NOT_BETWEEN	= 2,
			FM_LESS_THAN	= 3,
			FM_GREATER_THAN	= 4
		}

		private enum RANGETYPE
		{
			RT_BACKUP		= 0,
			RT_MODIFY		= 1,
			RT_CREATE		= 2,
			RT_DELETE		= 3,
			RT_ACCESS		= 4,
			RT_SIZE			= 5,
			RT_INSTANCES	= 6
		}
		#endregion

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
		/// </summary>
		private void InitializeComponent()
		{
			this.xddlRangeType.SelectedIndexChanged += new System.EventHandler(this.RangeTypeIndexChanged);
			this.xbnOk.Click += new System.EventHandler(this.xbnOk_Click);
			this.xbnCancel.Click += new System.EventHandler(this.xbnCancel_Click);
			this.Error += new System.EventHandler(this.Page_SizeRange_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			//
			Global App = (Global) this.Context.ApplicationInstance;
			if (App.IsConnected() == false)
				WebUtil.CloseWindow(this.Page);
			else
			{
				string strCustomMessageBuffer;
				string[] strCustomMessages;
				int intIndex;
				uint retVal = 0;
				
				//
				// Get our context Id (the handle to a set view)
				m_hContext = (uint) Session["hContext"];
				// Both hContext and objectId must already be in session as uint. A missing or
				// differently typed value makes the unbox throw.
				m_objectId = (uint) Session["objectId"];
				// A filter already in session wins over the view's stored filter, so edits made on
				// earlier pages carry through. The view is read only when no filter is in session.
				if (Session["filter"] == null)
				{
					m_filter = new Dtb.cDTB_FILTER();
					retVal = Dtb.DtbGetViewFilter(m_hContext, m_filter);
				}
				else
					m_filter = (Dtb.cDTB_FILTER) Session["filter"];
				//
				// Initialize our controls on the first request
				//
				if (IsPostBack == false)
				{
					// Get the collection of range types
					strCustomMessageBuffer = UI.Message(UI.cMSGID.STRID_FM_DATERANGES);
					strCustomMessages = new string[10];
					// Each newline-separated line becomes one dropdown item, in order.
					strCustomMessages = strCustomMessageBuffer.Split(new Char[] {'\n'});
					for (intIndex=0; intIndex<strCustomMessages.Length;intIndex++)
						this.xddlRangeType.Items.Add(strCustomMessages[intIndex]);

					// This throws if sizeMode is not a valid index into the items just added.
					this.xddlRangeType.SelectedIndex = (int) m_filter.sizeMode;

					// Set the enabled state of the items
					SetEnabledState((FILTERMODE) m_filter.sizeMode);
		
					// Set the display values
					xtbMinSize.Text = m_filter.minSize.ToString();
					xtbMaxSize.Text = m_filter.maxSize.ToString();

					// Set the label name and caption
					this.xltRangeType.Text = UI.Message(UI.cMSGID.STRID_SELECTRANGETYPE);
					this.xltMinSize.Text = UI.Message(UI.cMSGID.STRID_MINSIZE);
					this.xltMaxSize.Text = UI.Message(UI.cMSGID.STRID_MAXSIZE);
					this.xltCaption.Text = UI.Message(UI.cMSGID.STRID_PARAMS_SIZE);

					// Set the title of this page
					PageTitle.InnerText = xltCaption.Text;

					// Text for buttons
					xbnOk.Text		= UI.Message(UI.cMSGID.STRID_OK);
					xbnCancel.Text	= UI.Message(UI.cMSGID.STRID_CANCEL);
				}
			}
		}

		/// <summary>
		/// Sets the enabled state of the size text boxes
		/// </summary>
		/// <param name="filterMode"></param>
		private void SetEnabledState(FILTERMODE filterMode)
		{

			// Boxes a mode does not use are disabled and greyed. FM_ANY uses neither bound,
			// FM_LESS_THAN only the max and FM_GREATER_THAN only the min. Any other value leaves
			// the boxes as they are.
			switch (filterMode)
			{
				case FILTERMODE.FM_ANY:
					xtbMinSize.Enabled = false;
					xtbMinSize.BackColor = System.Drawing.Color.LightGray;
					xtbMaxSize.Enabled = false;
					xtbMaxSize.BackColor = System.Drawing.Color.LightGray;
					break;
				case FILTERMODE.FM_BETWEEN:
				case FILTERMODE.FM_NOT_BETWEEN:
					xtbMinSize.Enabled = true;
					xtbMinSize.BackColor = System.Drawing.Color.White;
					xtbMaxSize.Enabled = true;
					xtbMaxSize.BackColor = System.Drawing.Color.White;
					break;
				case FILTERMODE.FM_LESS_THAN:
					xtbMinSize.Enabled = false;
					xtbMinSize.BackColor = System.Drawing.Color.LightGray;
					xtbMaxSize.Enabled = true;
					xtbMaxSize.BackColor = System.Drawing.Color.White;
					break;
				case FILTERMODE.FM_GREATER_THAN:
					xtbMinSize.Enabled = true;
					xtbMinSize.BackColor = System.Drawing.Color.White;
					xtbMaxSize.Enabled = false;
					xtbMaxSize.BackColor = System.Drawing.Color.LightGray;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Ok Button handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void xbnOk_Click(object sender, System.EventArgs e)
		{
			// Initialize the input members where appropriate
			uint size;
			// Text that fails to parse (empty, negative, non-numeric or above uint.MaxValue) keeps
			// the previous bound instead of clearing it.
			if (uint.TryParse(xtbMinSize.Text, out size))
				m_filter.minSize = size;
			if (uint.TryParse(xtbMaxSize.Text, out size))
				m_filter.maxSize = size;
            // The clamp below runs after both bounds are read. For example, min 500 with max 100
            // is saved as 100 and 100.
            m_filter.sizeMode = (uint) xddlRangeType.SelectedIndex;

			// Ensure that min is not greater than max
			if (m_filter.minSize > m_filter.maxSize)
				m_filter.minSize = m_filter.maxSize;

			// Return the new members
			Session["filter"] = m_filter;
			// The edited filter goes back to Page_Filters only through Session["filter"]. Passing
			// true ends this response here.
			Response.Redirect("Page_Filters.aspx", true);
		}

		/// <summary>
		/// Cancel button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void xbnCancel_Click(object sender, System.EventArgs e)
		{
			// Nothing is written to session on cancel, so Page_Filters sees the filter as it was
			// stored before this page.
			m_filter = (Dtb.cDTB_FILTER) Session["filter"];
			Response.Redirect("Page_Filters.aspx", true);
		}

		/// <summary>
		/// Range type changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RangeTypeIndexChanged(object sender, System.EventArgs e)
		{
			DropDownList senderListBox = (DropDownList) sender;
			// This only updates which boxes are enabled. The mode itself is saved from the
			// dropdown index on OK.
			SetEnabledState((FILTERMODE)senderListBox.SelectedIndex);
		}

		private void Page_SizeRange_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}
	}
}
