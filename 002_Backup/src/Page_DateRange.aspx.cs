/*
 * Edits one date range of a view filter in a popup reached from Page_Filters.aspx. Page_Load takes
 * the view context, object id and range type from Session, and takes the filter from Session or,
 * if none is stored, from the view. On first load it builds the mode list from a newline-separated
 * message, and the Init methods format the range's bounds into date and time boxes.
 * SetEnabledState greys out boxes the mode does not use. OK parses the boxes back into the filter,
 * stores it in Session and redirects; cancel redirects without storing.
 */
namespace Backup
{
	using System;
	using System.Text;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

  /// <summary>
  ///		Summary description for DateRange.
  /// </summary>
  public class Page_DateRange : Page
  {
    protected System.Web.UI.WebControls.Literal xltRangeType;
    protected System.Web.UI.WebControls.Literal xltStartingDate;
    protected System.Web.UI.WebControls.Literal xltStartingTime;
    protected System.Web.UI.WebControls.Literal xltEndingDate;
    protected System.Web.UI.WebControls.Button xbnOk;
    protected System.Web.UI.WebControls.Button xbnCancel;
    protected System.Web.UI.WebControls.DropDownList xddlRangeType;
    protected System.Web.UI.WebControls.Literal xltEndingTime;
    protected System.Web.UI.WebControls.TextBox xtbStartingDate;
    protected System.Web.UI.WebControls.TextBox xtbStartingTime;
    protected System.Web.UI.WebControls.TextBox xtbEndingDate;
    protected System.Web.UI.WebControls.TextBox xtbEndingTime;
    protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;

    /// <summary>
    /// Selects which range of the filter is edited. Session["rangeType"] must hold a value of this
    /// enum. RT_SIZE and RT_INSTANCES match no case in the switches below, so they leave the boxes
    /// empty and the filter's fields unchanged.
    /// </summary>
    private enum RangeType
    {
      RT_BACKUP, RT_MODIFY, RT_CREATE, RT_DELETE, RT_ACCESS, RT_SIZE, RT_INSTANCES
    }
    /// <summary>
    /// The mode of a range, kept in the filter's Mode fields. The code casts between these values
    /// and the dropdown's SelectedIndex, so the order of the dropdown items must follow this order.
    /// </summary>
    private enum FILTERMODE
    {
      FM_ANY, FM_BETWEEN, FM_NOT_BETWEEN, FM_LESS_THAN, FM_GREATER_THAN
    }

    /// <summary>
    /// The filter under edit. Page_Load sets it again on every request, and it is kept between
    /// pages only through Session.
    /// </summary>
    private Dtb.cDTB_FILTER m_filter;
    public System.DateTime m_startDateTime;
    public System.DateTime m_endDateTime;
    private RangeType m_rangeType;
    private uint twStartTime;
    private uint twEndTime;
    public uint m_hContext;

    protected System.Web.UI.WebControls.Literal xltCaption;

    public uint m_objectId;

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
      this.xddlRangeType.SelectedIndexChanged += new System.EventHandler(this.xddlRangeType_SelectedIndexChanged);
      this.xbnOk.Click += new System.EventHandler(this.xbnOk_Click);
      this.xbnCancel.Click += new System.EventHandler(this.xbnCancel_Click);
      this.Error += new System.EventHandler(this.Page_DateRange_Error);
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

    private void Page_Load(object sender, System.EventArgs e)
    {

      Global App = (Global) this.Context.ApplicationInstance;

      if( !App.IsConnected() ) 
      {
        WebUtil.CloseWindow(this.Page);
        return;
      }

      // The page that opens this one must set these Session keys first; a missing key makes the
      // unboxing cast throw.
      m_hContext = (uint) Session["hContext"];
      m_objectId = (uint) Session["objectId"];
      m_rangeType = (RangeType) Session["rangeType"];

      // With no stored filter, the current one is read from the view, so a first visit starts from
      // the view's settings. It is put into Session only when OK is pressed.
      if( Session["filter"] == null )
      {
        m_filter = new Dtb.cDTB_FILTER();
        uint results = Dtb.DtbGetViewFilter(m_hContext, m_filter);
      } else {
        m_filter = (Dtb.cDTB_FILTER) Session["filter"];
      }

      if(!Page.IsPostBack)
      {
        string rangeRadioButtons = UI.Message(UI.cMSGID.MSG_PAGE_FILTERS_STRING_16); // 460352
        
        string[] rangeTypes = new String[10];

        // Split gives one entry per line, and empty entries are skipped. For example, "a\nb\n"
        // gives a, b and an empty third entry that is dropped. Only non-empty lines become items,
        // and their positions must line up with FILTERMODE.
        rangeTypes = rangeRadioButtons.Split(new char[]{'\n'} );
        for(int i = 0;i<rangeTypes.Length; i++)
        {
          if(rangeTypes[i].Length>0)
            this.xddlRangeType.Items.Add( rangeTypes[i] );
        }

        xbnOk.Text = UI.Message(UI.cMSGID.MSG_OK_STRING0); // 459269
        xbnCancel.Text= UI.Message(UI.cMSGID.MSG_CANCEL_STRING0); // 459307

        xltRangeType.Text = UI.Message(UI.cMSGID.MSG_PAGE_FILTERS_STRING_14); // 459662
        xltStartingDate.Text= UI.Message(UI.cMSGID.MSG_PG_DATE_RANGE_STRING_0); // 459664
        xltStartingTime.Text= UI.Message(UI.cMSGID.MSG_PG_DATE_RANGE_STRING_1); // 459665
        xltEndingDate.Text= UI.Message(UI.cMSGID.MSG_PG_DATE_RANGE_STRING_2); // 459666
        xltEndingTime.Text= UI.Message(UI.cMSGID.MSG_PG_DATE_RANGE_STRING_3); // 459667

        xltCaption.Text= UI.Message(UI.cMSGID.MSG_DATE_RANGE_TITLE_STRING0); // 459661

        // These run only on first load. Afterwards the boxes and the dropdown keep their text and
        // enabled state through view state, and xddlRangeType_SelectedIndexChanged updates the
        // enabled state on a later postback.
        InitStartDateTimeDropdowns();
        InitEndDateTimeDropdowns();
        PageTitle.InnerText = this.xltCaption.Text;
      }
    }

    /// <summary>
    /// Formats the range's lower OnOrAfter bound twice, as date-time and as short time, into the
    /// starting boxes. It then selects the stored mode in the dropdown and applies that mode's
    /// enabled state. Only the RT_BACKUP case also records both raw bounds in twStartTime and
    /// twEndTime. A range type with no case leaves both boxes with empty text and the dropdown at
    /// its default selection.
    /// </summary>
    private void InitStartDateTimeDropdowns()
    {
      StringBuilder sbDate;
      StringBuilder sbTime;
      uint nResult = 0;
      string[] times = new String[10];

      sbDate = new StringBuilder(1024);
      sbTime = new StringBuilder(1024);
   
      switch(m_rangeType)
      {
        case RangeType.RT_BACKUP:
          nResult = Svc.SvcGetDateTimeString(m_filter.backupTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.backupTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          twStartTime = m_filter.backupTimeOnOrAfter;
          twEndTime = m_filter.backupTimeOnOrBefore;
          xddlRangeType.SelectedIndex = (int) m_filter.backupMode;  
          SetEnabledState((FILTERMODE)m_filter.backupMode);
          break;

        case RangeType.RT_MODIFY:
          nResult = Svc.SvcGetDateTimeString(m_filter.modifyTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.modifyTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          xddlRangeType.SelectedIndex = (int) m_filter.modifyMode;
          SetEnabledState((FILTERMODE)m_filter.modifyMode);
          break;

        case RangeType.RT_CREATE:
          nResult = Svc.SvcGetDateTimeString(m_filter.createTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.createTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          xddlRangeType.SelectedIndex = (int) m_filter.createMode;
          SetEnabledState((FILTERMODE)m_filter.createMode);
          break;

        case RangeType.RT_DELETE:
          nResult = Svc.SvcGetDateTimeString(m_filter.deleteTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.deleteTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          xddlRangeType.SelectedIndex = (int) m_filter.deleteMode;
          SetEnabledState((FILTERMODE)m_filter.deleteMode);
          break;

        case RangeType.RT_ACCESS:
          nResult = Svc.SvcGetDateTimeString(m_filter.accessTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.accessTimeOnOrAfter,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          xddlRangeType.SelectedIndex = (int) m_filter.accessMode;
          SetEnabledState((FILTERMODE)m_filter.accessMode);
          break;
      }
 
      xtbStartingDate.Text = sbDate.ToString();
      xtbStartingTime.Text = sbTime.ToString() ;

    }

    /// <summary>
    /// Does the same as InitStartDateTimeDropdowns for the upper OnOrBefore bound, filling the
    /// ending boxes, but leaves the dropdown and the enabled state alone.
    /// </summary>
    private void InitEndDateTimeDropdowns()
    {
      StringBuilder sbDate;
      StringBuilder sbTime;
      uint nResult = 0;

      sbDate = new StringBuilder(1024);
      sbTime = new StringBuilder(1024);
   
      switch(m_rangeType)
      {
        case RangeType.RT_BACKUP:
          nResult = Svc.SvcGetDateTimeString(m_filter.backupTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.backupTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          break;

        case RangeType.RT_MODIFY:
          nResult = Svc.SvcGetDateTimeString(m_filter.modifyTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.modifyTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          break;

        case RangeType.RT_CREATE:
          nResult = Svc.SvcGetDateTimeString(m_filter.createTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.createTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          break;

        case RangeType.RT_DELETE:
          nResult = Svc.SvcGetDateTimeString(m_filter.deleteTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.deleteTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          break;

        case RangeType.RT_ACCESS:
          nResult = Svc.SvcGetDateTimeString(m_filter.accessTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_DATE_TIME, sbDate);
          nResult = Svc.SvcGetDateTimeString(m_filter.accessTimeOnOrBefore,Svc.cDATE_TIME_FORMAT.DF_SHORT_TIME, sbTime);
          break;
      }

      xtbEndingDate.Text = sbDate.ToString();
      xtbEndingTime.Text = sbTime.ToString();
    }

    /// <summary>
    /// Maps the new list position directly to FILTERMODE, relying on the item order lining up with
    /// the enum.
    /// </summary>
    private void xddlRangeType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      DropDownList ddlreference;
      ddlreference = (DropDownList)sender;
      SetEnabledState((FILTERMODE)ddlreference.SelectedIndex);
    }

    /// <summary>
    /// Enables the boxes a mode uses and sets them white; disables the rest and greys them. FM_ANY
    /// uses none, between and not between use both bounds, FM_LESS_THAN uses only the ending bound
    /// and FM_GREATER_THAN only the starting one. A value outside the enum matches no case and
    /// leaves the boxes as they were.
    /// </summary>
    private void SetEnabledState(FILTERMODE filterMode)
    {
      switch(filterMode)
      {
         case FILTERMODE.FM_ANY: 
                    xtbStartingDate.Enabled = false;
                    xtbStartingDate.BackColor = System.Drawing.Color.LightGray;
                    xtbStartingTime.Enabled = false;
                    xtbStartingTime.BackColor = System.Drawing.Color.LightGray;
                    xtbEndingDate.Enabled = false;
                    xtbEndingDate.BackColor = System.Drawing.Color.LightGray;
                    xtbEndingTime.Enabled = false;
                    xtbEndingTime.BackColor = System.Drawing.Color.LightGray;
                    break;

         case FILTERMODE.FM_BETWEEN: 
                      case FILTERMODE.FM_NOT_BETWEEN:
                    xtbStartingDate.Enabled = true;
                    xtbStartingDate.BackColor = System.Drawing.Color.White;
                    xtbStartingTime.Enabled = true;
                    xtbStartingTime.BackColor = System.Drawing.Color.White;
                    xtbEndingDate.Enabled = true;
                    xtbEndingDate.BackColor = System.Drawing.Color.White;
                    xtbEndingTime.Enabled = true;
                    xtbEndingTime.BackColor = System.Drawing.Color.White;
                    break;

         case FILTERMODE.FM_LESS_THAN:
                    xtbStartingDate.Enabled = false;
                    xtbStartingDate.BackColor = System.Drawing.Color.LightGray;
                    xtbStartingTime.Enabled = false;
                    xtbStartingTime.BackColor = System.Drawing.Color.LightGray;
                    xtbEndingDate.Enabled = true;
                    xtbEndingDate.BackColor = System.Drawing.Color.White;
                    xtbEndingTime.Enabled = true;
                    xtbEndingTime.BackColor = System.Drawing.Color.White;
                    break;

                  case FILTERMODE.FM_GREATER_THAN:
                    xtbStartingDate.Enabled = true;
                    xtbStartingDate.BackColor = System.Drawing.Color.White;
                    xtbStartingTime.Enabled = true;
                    xtbStartingTime.BackColor = System.Drawing.Color.White;
                    xtbEndingDate.Enabled = false;
                    xtbEndingDate.BackColor = System.Drawing.Color.LightGray;
                    xtbEndingTime.Enabled = false;
                    xtbEndingTime.BackColor = System.Drawing.Color.LightGray;
                    break;
      }
    }

    /// <summary>
    /// Parses both bounds, writes them with the selected mode into the range named by
    /// Session["rangeType"], then stores the filter and returns to Page_Filters.aspx. Both bounds
    /// are always parsed. A parse result counts only when its box is enabled; a disabled box's
    /// result is written either way.
    /// </summary>
    private void xbnOk_Click(object sender, System.EventArgs e)
    {
      Global App = (Global) this.Context.ApplicationInstance;
      RangeType rangeType;
      uint nResult,start,end,dummy;
      nResult = 0;
      
      rangeType = (RangeType) Session["rangeType"];

      dummy = 0;
      start = 0;
      end = 0;
      // A bound the mode uses that cannot be read is shown as an error, and the page stays open
      // with nothing saved.
      nResult = Svc.SvcParseDateTimeString(dummy,xtbStartingDate.Text,xtbStartingTime.Text,ref start);
      if(xtbStartingDate.Enabled && App.Check(nResult)) return;
      nResult = Svc.SvcParseDateTimeString(dummy,xtbEndingDate.Text,xtbEndingTime.Text,ref end);
      if(xtbEndingDate.Enabled && App.Check(nResult)) return;

      // Keeps start no later than end for every mode except FM_GREATER_THAN, which ignores the
      // ending bound. For example, start 500 and end 300 under FM_BETWEEN both become 300.
      if(start>end && (FILTERMODE)xddlRangeType.SelectedIndex != FILTERMODE.FM_GREATER_THAN)
        start = end;
      
      switch(rangeType)
      {
        case RangeType.RT_ACCESS:
          m_filter.accessTimeOnOrBefore = end;
          m_filter.accessTimeOnOrAfter = start;
          m_filter.accessMode= (uint) xddlRangeType.SelectedIndex;
          break;

        case RangeType.RT_BACKUP:
          m_filter.backupTimeOnOrBefore = end;
          m_filter.backupTimeOnOrAfter = start;
          m_filter.backupMode= (uint) xddlRangeType.SelectedIndex;
          break;
    
        case RangeType.RT_CREATE:
          m_filter.createTimeOnOrBefore = end;
          m_filter.createTimeOnOrAfter = start;
          m_filter.createMode = (uint) xddlRangeType.SelectedIndex;
          break;

        case RangeType.RT_DELETE:
          m_filter.deleteTimeOnOrBefore = end;
          m_filter.deleteTimeOnOrAfter = start;
          m_filter.deleteMode = (uint) xddlRangeType.SelectedIndex;
          break;

        case RangeType.RT_MODIFY:
          m_filter.modifyTimeOnOrBefore = end;
          m_filter.modifyTimeOnOrAfter = start;
          m_filter.modifyMode = (uint) xddlRangeType.SelectedIndex;
          break;
      }
      // Storing the edited filter in Session lets Page_Filters.aspx, and any later visit to this
      // page, pick it up. Redirect with true ends this response immediately.
      Session["filter"] = m_filter;
      Response.Redirect("Page_Filters.aspx", true);
    }

    /// <summary>
    /// Leaves Session["filter"] as it was, so edits made on this page are dropped before returning
    /// to Page_Filters.aspx.
    /// </summary>
    private void xbnCancel_Click(object sender, System.EventArgs e)
    {
      m_filter = (Dtb.cDTB_FILTER) Session["filter"];
      Response.Redirect("Page_Filters.aspx", true);
    }
    /// <summary>
    /// Records this page's ToString result in Session under ErrorPage when an unhandled error
    /// reaches the page.
    /// </summary>
    private void Page_DateRange_Error(object sender, System.EventArgs e)
    {
    	Session["ErrorPage"] = this.ToString();
    }

  }
}
