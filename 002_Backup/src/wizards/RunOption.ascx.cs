/*
 * Lets the user choose whether a job runs now, is saved, or is scheduled, and for a scheduled run
 * shows only the inputs that fit the chosen schedule type and frequency. SetOptions stores the
 * wizard id in ViewState. Page_Load fills the labels, the lists and the day tree on the first
 * request, and restores the id on every request. PreRender then sets control visibility from that
 * id and from the list selections. GetOptions returns a run-mode code and, for a scheduled run,
 * copies the date, the time and the list selections into Session keys.
 */
namespace Backup.wizards
{
    using System ;
    using System.Text ;
    using System.Web ;
    using System.Web.Security ;
    using System.Web.UI ;
    using System.Web.UI.WebControls ;
    using System.Web.UI.HtmlControls ;
    using Backup.Components ;
    using Microsoft.Web.UI.WebControls ;

    public abstract class RunOption_Item : System.Web.UI.UserControl, Wizard_Item
    {
	protected System.Web.UI.WebControls.RadioButton 	  XrdNow ;
	protected System.Web.UI.WebControls.RadioButton 	  XrdSave ;
	protected System.Web.UI.WebControls.RadioButton 	  XrdLater ;
	protected System.Web.UI.HtmlControls.HtmlTable 	    XtbLater ;
	protected System.Web.UI.WebControls.DropDownList 	  XdlFreq ;
	protected System.Web.UI.WebControls.DropDownList 	  XdlType ;
	protected System.Web.UI.WebControls.DropDownList 	  XdlEndOfWeek ;
	protected System.Web.UI.HtmlControls.HtmlTableCell 	XltNote ;
	protected System.Web.UI.WebControls.Label 	XlblOn ;
	protected System.Web.UI.WebControls.Label 	XlblEndOfWeek ;
	protected System.Web.UI.WebControls.Label 	XlblType ;
	protected System.Web.UI.WebControls.Label 	XlblFreq ;
	protected Microsoft.Web.UI.WebControls.TreeView 	XtvOn ;
	protected System.Web.UI.WebControls.TextBox 	  XtbOn ;
	/// <summary>
	/// Wizard id from SetOptions, carried across postbacks through ViewState; the values 6 and 7
	/// switch PreRender to a reduced layout and make GetOptions skip the list and day settings.
	/// </summary>
	int wizardId = 0 ;

	/// <summary>
	/// Maps each XdlType index to a schedule type. PreRender indexes it by XdlType.SelectedIndex,
	/// so its order must match the items loaded into XdlType from ID_TYPES. Only the first entry,
	/// daily full, gets the frequency-driven layout.
	/// </summary>
	private Dtb.cDTB_SCHEDULE_TYPE	[]mapScheduleType = {
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_DAILY_FULL,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_DAILY_INCR,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_DAILY_DIFF,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_WEEK_FULL,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_WEEK_INCR,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_WEEK_DIFF,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_MONTH_FULL,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_MONTH_INCR,
	  Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_MONTH_DIFF
	} ;


	/// <summary>
	/// Day names in Sunday-to-Saturday order. AddAttributeCheckBoxes builds one tree node per entry
	/// in this order, and GetOptions reads node n as day n, so both depend on this order and on
	/// seven entries.
	/// </summary>
	UI.cMSGID [] DatesLabels = {
    UI.cMSGID.ID_SUNDAY,
    UI.cMSGID.ID_MONDAY,
    UI.cMSGID.ID_TUESDAY,
    UI.cMSGID.ID_WEDNESDAY,
    UI.cMSGID.ID_THURSDAY,
    UI.cMSGID.ID_FRIDAY,
    UI.cMSGID.ID_SATURDAY
  } ;


  protected System.Web.UI.WebControls.Label XlblAt;
  protected System.Web.UI.WebControls.TextBox XtbAt;
  protected System.Web.UI.WebControls.Label XlblDuring;
  protected System.Web.UI.WebControls.DropDownList XdlDuring;
  protected System.Web.UI.WebControls.Label XlblDaysOfMonth;




	public int GetItemId ()
	    {
		    return (int) Dtb.cDTB_PRPEXCHANGE.DTB_CHANGE_JOB_SCHEDULE ;
	    }

	public string GetJobName()
	{
	  return "";
	}

	/// <summary>
	/// If DtbGetProperty returns a nonzero error, the method returns before storing the wizard id,
	/// so later requests leave wizardId at 0.
	/// </summary>
	public void SetOptions  (uint hContext, uint wizardId, uint jobObjectId)
	{
    uint err;

    Dtb.cDTB_PRPJOBOPTIONS prop = new Dtb.cDTB_PRPJOBOPTIONS ();

    err = 0 ;
    err = Dtb.DtbGetProperty (hContext, jobObjectId, prop);

    if (err != 0)
      return ;

	  ViewState ["wizardId"] = wizardId ;
	}

  /// <summary>
  /// Tests the radio buttons in the order now, saved, later, and returns the mode of the first one
  /// checked; with none checked it returns DTB_OPT_NONE.
  /// </summary>
  public uint GetOptions ()
  {

    if ( XrdNow.Checked )
    {
      return (uint) Dtb.cDTB_JOB_OPTIONS.DTB_OPT_RUN_NOW ;
    }

    else if ( XrdSave.Checked )
    {
      return (uint) Dtb.cDTB_JOB_OPTIONS.DTB_OPT_RUN_SAVED ;
    }

    else if ( XrdLater.Checked )
    {

      // Requires SetOptions to have stored the id in ViewState; if the entry is missing, the
      // ToString call throws.
      wizardId = int.Parse(ViewState ["wizardId"].ToString());

      // Date and time text are saved for every scheduled run, ids 6 and 7 included, because their
      // layout shows only these two boxes.
      HttpContext.Current.Session ["WizardSelectedAt"] = XtbAt.Text;
      HttpContext.Current.Session ["WizardSelectedOn"]  = XtbOn.Text;

      if(wizardId != 6 && wizardId != 7)
      {
        HttpContext.Current.Session ["WizardSelectedType"]  = XdlType.SelectedIndex;
        HttpContext.Current.Session ["WizardSelectedFreq"]  = XdlFreq.SelectedIndex;
        HttpContext.Current.Session ["WizardSelectedEndOfWeek"] = XdlEndOfWeek.SelectedIndex;
        HttpContext.Current.Session ["WizardSelectedDuring"] = XdlDuring.SelectedIndex;
        // Holds one flag per weekday, set to 1 when that day's node is checked. With the default
        // tree, Sunday through Saturday gives {0,1,1,1,1,1,0}.
        int [] flags = new Int32 [] {0,0,0,0,0,0,0};
        for (int n = 0 ; n < DatesLabels.Length; n ++)
        {
         // Assumes XtvOn holds at least seven nodes in DatesLabels order, as
         // AddAttributeCheckBoxes builds them.
         if (XtvOn.Nodes[n].Checked)
             flags[n]=1;
        else
             flags[n]=0;
        }

        HttpContext.Current.Session ["WizardSelectedOn_Days"]  = flags;
      }
      return (uint) Dtb.cDTB_JOB_OPTIONS.DTB_OPT_RUN_SCHEDULED ;
    }
     else
      return (uint) Dtb.cDTB_JOB_OPTIONS.DTB_OPT_NONE ;
  }

	/// <summary>
	/// Appends one checkable node per day label and uses the localized name as both its text and
	/// its ID. Weekdays start checked and Saturday and Sunday start unchecked. The tree is not
	/// cleared here, so callers that rebuild it clear Nodes first.
	/// </summary>
	void AddAttributeCheckBoxes (Microsoft.Web.UI.WebControls.TreeView thisTree)
	{
	  Microsoft.Web.UI.WebControls.TreeNode newNode ;

	  foreach (UI.cMSGID label in DatesLabels)
	  {
      newNode =  new Microsoft.Web.UI.WebControls.TreeNode();
		  newNode.Text = UI.Message (label);
		  newNode.ID =  UI.Message (label) ;
		  newNode.CheckBox = true;

      if(label == UI.cMSGID.ID_SATURDAY || label == UI.cMSGID.ID_SUNDAY)
        newNode.Checked = false;
      else
        newNode.Checked = true;

      thisTree.Nodes.Add (newNode);
	  }

	}

	private void Page_Load(object sender, System.EventArgs e)
	{

	  // On the first request only, this sets the localized texts, fills the lists, builds the day
	  // tree and prefills the date and time; on postbacks the controls keep their own state.
	  if (!IsPostBack)
	  {
		  XltNote.InnerText = UI.Message (UI.cMSGID.ID_WORK_ENV_NOTE);
		  XrdNow.Text = UI.Message (UI.cMSGID.ID_RUN_NOW);
		  XrdSave.Text = UI.Message (UI.cMSGID.ID_SAVED_FOR_LATER);
		  XrdLater.Text = UI.Message (UI.cMSGID.ID_OPTION_LATER);
		  // The scheduling table stays hidden until XrdLater is checked.
		  XtbLater.Visible = false;
		  XlblAt.Text = UI.Message (UI.cMSGID.ID_OPTION_LATER_AT);
		  XlblFreq.Text = UI.Message (UI.cMSGID.ID_OPTION_FREQUENCY);
		  XlblOn.Text = UI.Message (UI.cMSGID.ID_OPTION_LATER_ON);
      XlblDuring.Text = UI.Message (UI.cMSGID.HELP_SCHEDULE_MONTHLY_DAY);
      XlblEndOfWeek.Text = UI.Message (UI.cMSGID.ID_END_OF_WEEK);
		  XlblType.Text = UI.Message (UI.cMSGID.ID_SCHEDULE_TYPE);
		  XlblDaysOfMonth.Text = UI.Message (UI.cMSGID.ID_OPTION_LATER_ON_MDAY);

		  WebUtil.AddListItems (XdlType, UI.cMSGID.ID_TYPES) ;
		  WebUtil.AddListItems (XdlFreq, UI.cMSGID.ID_FREQUENCIES) ;
      WebUtil.AddListItems (XdlEndOfWeek, UI.cMSGID.ID_DAYSOFWEEK) ;

		  // The day-of-month list holds 1 through 28 followed by a last-day entry, so index 28
		  // selects the last day.
		  for(uint item=1; item <= 28; item++)
        XdlDuring.Items.Add(item.ToString());

      XdlDuring.Items.Add(UI.Message(UI.cMSGID.ID_DAY_LAST));

		  AddAttributeCheckBoxes (XtvOn) ;

		  uint currentTime = 0;
		  StringBuilder date = new StringBuilder();
		  StringBuilder time = new StringBuilder();

		  Svc.SvcGetLocalSystemTime (ref currentTime);
		  // Adds 1200 to the value from SvcGetLocalSystemTime, so the prefilled date and time lie
		  // that far after now, in that value's units.
		  currentTime += 1200;

		  Svc.SvcGetDateTimeString (currentTime, Svc.cDATE_TIME_FORMAT.SVC_DATE_SHORT, date);
		  Svc.SvcGetDateTimeString (currentTime, Svc.cDATE_TIME_FORMAT.SVC_TIME_SHORT, time);

		  XtbOn.Text = date.ToString ();
		  XtbAt.Text = time.ToString ();
	  }

	  // Runs on every request, so PreRender sees the stored id on postbacks too.
	  if (ViewState ["wizardId"] != null )
		  wizardId = int.Parse(ViewState ["wizardId"].ToString());
	}

	override protected void OnInit(EventArgs e)
	{
	  //
	  // CODEGEN: This call is required by the ASP.NET Web Form Designer.
	  //
	  InitializeComponent();
	  base.OnInit(e);
	}

	private void InitializeComponent()
	{
	  XrdNow.CheckedChanged += new System.EventHandler(this.XrdNow_CheckedChanged);
	  XrdSave.CheckedChanged += new System.EventHandler(this.XrdSave_CheckedChanged);
	  XrdLater.CheckedChanged += new System.EventHandler(this.XrdLater_CheckedChanged);
	  XdlType.SelectedIndexChanged += new System.EventHandler(this.XdlType_SelectedIndexChanged);
	  XdlFreq.SelectedIndexChanged += new System.EventHandler(this.XdlFreq_SelectedIndexChanged);
	  Load += new System.EventHandler(this.Page_Load);
	  PreRender += new System.EventHandler(this.RunOption_Item_PreRender);
	}

	private void XrdLater_CheckedChanged(object sender, System.EventArgs e)
	{
	  if ( XrdLater.Checked )
		  XtbLater.Visible = true ;
	  else
		  XtbLater.Visible = false ;
	}

	private void XrdNow_CheckedChanged(object sender, System.EventArgs e)
	{
	  if ( XrdNow.Checked )
		  XtbLater.Visible = false ;
	  else
		  XtbLater.Visible = true ;
	}

	private void XrdSave_CheckedChanged(object sender, System.EventArgs e)
	{
	  if ( XrdSave.Checked )
		  XtbLater.Visible = false ;
	  else
		  XtbLater.Visible = true ;
	}

	/// <summary>
	/// Changing the schedule type throws away the user's day checks and rebuilds the tree with the
	/// weekday default; the frequency handler below does the same.
	/// </summary>
	private void XdlType_SelectedIndexChanged(object sender, System.EventArgs e)
	{
	  XtvOn.Nodes.Clear();
	  AddAttributeCheckBoxes (XtvOn);
	}

	private void XdlFreq_SelectedIndexChanged(object sender, System.EventArgs e)
	{
	  XtvOn.Nodes.Clear();
	  AddAttributeCheckBoxes (XtvOn);
	}

	/// <summary>
	/// Runs after all events, so visibility follows the final selections. Ids 6 and 7 show only the
	/// date and time. Daily full shows the frequency list and adjusts the rest by frequency index.
	/// Every other schedule type shows the end-of-week list and the day tree and hides the date.
	/// </summary>
	private void RunOption_Item_PreRender(object sender, System.EventArgs e)
	{
	  if (wizardId == 6 || wizardId == 7)
	  {
		  XdlType.Visible = false ;
		  XlblType.Visible = false ;
		  XdlEndOfWeek.Visible = false ;
		  XlblEndOfWeek.Visible = false ;
		  XlblFreq.Visible = false ;
		  XdlFreq.Visible = false ;
		  XlblOn.Visible = true ;
		  XtvOn.Visible = false ;
		  XtbOn.Visible = true ;
		  XlblDaysOfMonth.Visible = false;
		  XdlDuring.Visible = false;
		  XlblDuring.Visible = false;

	  }

	  else if (mapScheduleType [XdlType.SelectedIndex] == Dtb.cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_DAILY_FULL )
	  {
		  XdlEndOfWeek.Visible = false ;
		  XlblEndOfWeek.Visible = false ;
		  XlblFreq.Visible = true ;
		  XdlFreq.Visible = true ;
		  XlblOn.Visible = true ;
		  XtvOn.Visible = true ;
		  XtbOn.Visible = true ;
		  XlblDaysOfMonth.Visible = true;
		  XdlDuring.Visible = true;
		  XlblDuring.Visible = true;

		  // Frequency index 0 hides the day tree and the day-of-month inputs. Index 1 leaves only
		  // type, frequency and time. Index 2 keeps the day tree but hides the date and day of
		  // month. Index 3 keeps the day of month but hides the date and the day tree.
		  if (XdlFreq.SelectedIndex == 0)
		  {
			  XtvOn.Visible = false ;
			  XlblDaysOfMonth.Visible = false;
			  XdlDuring.Visible = false;
			  XlblDuring.Visible = false;
		  }
		  if (XdlFreq.SelectedIndex == 1)
		  {
			  XtbOn.Visible = false ;
			  XlblOn.Visible = false ;
			  XtvOn.Visible = false ;
			  XlblDaysOfMonth.Visible = false;
			  XdlDuring.Visible = false;
			  XlblDuring.Visible = false;
		  }
		  if (XdlFreq.SelectedIndex == 2)
		  {
			  XtbOn.Visible = false ;
			  XlblDaysOfMonth.Visible = false;
			  XdlDuring.Visible = false;
			  XlblDuring.Visible = false;
		  }
		  if (XdlFreq.SelectedIndex == 3)
		  {
			  XtbOn.Visible = false ;
			  XlblOn.Visible = false ;
			  XtvOn.Visible = false ;
		  }

	  }

	  else
	  {
		  // Covers every schedule type other than daily full, as mapped through mapScheduleType.
		  XdlEndOfWeek.Visible = true ;
		  XlblEndOfWeek.Visible = true ;
		  XlblOn.Visible = true ;
		  XtvOn.Visible = true ;
		  XtbOn.Visible = false ;
		  XlblFreq.Visible = false ;
		  XdlFreq.Visible = false ;
		  XlblDaysOfMonth.Visible = false;
		  XdlDuring.Visible = false;
		  XlblDuring.Visible = false;
	  }

	}
    }
}
