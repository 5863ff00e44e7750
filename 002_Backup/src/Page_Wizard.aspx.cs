using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using static Backup.Dtb;
using static Backup.Svc;
using System.Text;
using Backup.wizards;
using Backup.PropertyPages;

namespace Backup
{
	public class Page_Wizard : System.Web.UI.Page
	{
		protected Button XbtBack;
		protected Button XbtNext;
		protected Button XbtCancel;
		protected PlaceHolder WizardPages;
		protected Button XbtHelp;
		protected HtmlGenericControl PageTitle;
		protected Global App;
		protected int wizardId;
		protected string wizardTitle;

		// This enumeration contains the labels for the items in the backup wizard
		public enum WIZARD_ITEM
		{
			/// <summary>
			/// These values must equal what each page control returns from GetItemId, since lookup
			/// and visibility go by that id. GetNextItem and GetPrevItem hard-code the order
			/// between them.
			/// </summary>
			WELCOME_ITEM = 1,
			WHERE_ITEM = 2,
			BKPOPTION_ITEM = 3,
			WRITEOPTION_ITEM = 4,
			VEROPTION_ITEM = 5,
			RUNOPTION_ITEM = 6,
			WHAT_ITEM = 7,
			MEDIA_ITEM = 8,
			CONTENT_ITEM = 9,
			INSTRUCTION_ITEM = 10,
			LOGS_ITEM = 11
		}

		/// <summary>
		/// The values match the WizardId query parameter. Several methods compare against the raw
		/// numbers 5 to 10, so renumbering must be done in all of them.
		/// </summary>
		public enum WIZARD_TYPE : int
		{
			BACKUP_LOCAL_MACHINE = 1,
			BACKUP_WORKSTATIONS = 2,
			BACKUP_SERVERS = 3,
			BACKUP_NETWORK = 4,
			BACKUP_SPECIFIC = 5,
			RESTORE_SPECIFIC = 6,
			VERIFY_SPECIFIC = 7,
			MEDIA_CONTENT = 8,
			LOGS_INSTR = 9,
			REPORTS = 10
		}

		protected uint itemNumber;
		protected string jobName;
		protected uint jobObjectId = 0;
		protected uint jobClassId = 0;
		protected uint deviceId;
		protected uint bkpOption;
		protected uint writeOption;
		protected uint whatOption;
		protected uint verOption;
		protected uint runOption;
		protected uint hContext = 0;
		protected uint hSelectContext;
		// Mapping between the selected schedule type and the property schedule type
		Dtb.cDTB_SCHEDULE_TYPE[] mapScheduleType = new Dtb.cDTB_SCHEDULE_TYPE[]
			{
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 1,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 2,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 3,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 4,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 5,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 6,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 7,
				cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE + 8
			};

		//*****************************************************************
		//	GetItemIndex()
		//
		//*****************************************************************
		/// <summary>
		/// 
        /// Given a item number,will return the index
        /// of the item on the parent control (ex. WizardPages)
		/// </summary>
		private int GetItemIndex(uint ItemNumber)
		{
			Wizard_Item oItem;

			try
			{
				for (int index = 0; index < WizardPages.Controls.Count; index++)
				{
					// Every control in WizardPages must be a Wizard_Item, or this cast throws
					// InvalidCastException.
					oItem = (Wizard_Item)WizardPages.Controls[index];

					if (oItem.GetItemId() == ItemNumber)
						return index;
				}

				// When no control carries the id, index 0 is returned, so callers read the first
				// control instead of failing.
				return 0;
			}
			catch
			{
				throw;
			}
		}

		//*****************************************************************
		//	ViewItem()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Make the given item number visible and
		/// all other items invisible
		/// </summary>
		private void ViewItem(uint ItemNumber)
		{
			Wizard_Item oItem;

			try
			{
				for (int index = 0; index < WizardPages.Controls.Count; index++)
				{
					oItem = (Wizard_Item)WizardPages.Controls[index];

					if (oItem.GetItemId() == ItemNumber)
						WizardPages.Controls[index].Visible = true;
					else
						WizardPages.Controls[index].Visible = false;
				}
			}
			catch
			{
				throw;
			}
		}

		//*****************************************************************
		//	GetNextItem()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Get the next item number that should be viewed
		/// </summary>
		private uint GetNextItem(int wizardId, uint itemNumber)
		{
			try
			{
				// Wizards 1 to 4 walk the items in numeric order: 0 → 1 (WELCOME) → 2 … → 6
				// (RUNOPTION) → 99. The first call, from Page_Load, starts with itemNumber 0.
				if (wizardId < 5)
				{
					if (itemNumber == (uint)WIZARD_ITEM.RUNOPTION_ITEM)
						return 99;
					else
						return (++itemNumber);
				}

				else if (wizardId == 5) // Backup a specific File/Directory
				{
					// Wizard 5 inserts WHAT after WELCOME: 0 → 1 → 7 → 2 → 3 → 4 → 5 → 6 → 99.
					// Item 0 reaches WELCOME through the increment.
					if (itemNumber == (uint)WIZARD_ITEM.RUNOPTION_ITEM)
						return 99;
					else if (itemNumber == (uint)WIZARD_ITEM.WELCOME_ITEM)
						return (uint)WIZARD_ITEM.WHAT_ITEM;
					else if (itemNumber == (uint)WIZARD_ITEM.WHAT_ITEM)
						return (uint)WIZARD_ITEM.WHERE_ITEM;
					else
						return (++itemNumber);
				}

				else if (wizardId == 6) // Restore a specific File/Directory
				{
					if (itemNumber == 0)
						return (uint)WIZARD_ITEM.WELCOME_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WELCOME_ITEM)
						return (uint)WIZARD_ITEM.WHAT_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WHAT_ITEM)
						return (uint)WIZARD_ITEM.WHERE_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WHERE_ITEM)
						return (uint)WIZARD_ITEM.RUNOPTION_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.RUNOPTION_ITEM)
						return 99;
				}

				else if (wizardId == 7) // Verify a specific File/Directory
				{
					if (itemNumber == 0)
						return (uint)WIZARD_ITEM.WELCOME_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WELCOME_ITEM)
						return (uint)WIZARD_ITEM.WHAT_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WHAT_ITEM)
						return (uint)WIZARD_ITEM.WHERE_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WHERE_ITEM)
						return (uint)WIZARD_ITEM.VEROPTION_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.VEROPTION_ITEM)
						return (uint)WIZARD_ITEM.RUNOPTION_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.RUNOPTION_ITEM)
						return 99;
				}

				else if (wizardId == 8) // Media content
				{
					if (itemNumber == 0)
						return (uint)WIZARD_ITEM.MEDIA_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.MEDIA_ITEM)
						return (uint)WIZARD_ITEM.CONTENT_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.CONTENT_ITEM)
						return 99;
				}
				else if (wizardId == 9)
				{
					if (itemNumber == 0)
						return (uint)WIZARD_ITEM.INSTRUCTION_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.INSTRUCTION_ITEM)
						return 99;
				}
				else if (wizardId == 10)
				{
					if (itemNumber == 0)
						return (uint)WIZARD_ITEM.LOGS_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.LOGS_ITEM)
						return 99;
				}
				// 100 is returned for wizard ids outside 1 to 10 and for an item the wizard does
				// not use. It is neither the finish value (99) nor the start value (0).
				return 100; // For unknown wizardId's
			}
			catch
			{
				throw;

			}
		}

		//*****************************************************************
		//	GetPrevItem()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Get the previousl item number that should be viewed
		/// </summary>
		private uint GetPrevItem(int wizardId, uint itemNumber)
		{
			try
			{
				// For wizards 1 to 4 the previous item is one less, so these item ids must stay
				// consecutive from 1 to 6.
				if (wizardId < 5)
					return (--itemNumber);

				else if (wizardId == 5) // Item numbers are different for wizard 5
				{
					// This mirrors GetNextItem for wizard 5: 2 → 7 → 1 → 0. Items 3 to 6 step back
					// by one.
					if (itemNumber == (uint)WIZARD_ITEM.WHERE_ITEM)
						return (uint)WIZARD_ITEM.WHAT_ITEM;
					else if (itemNumber == (uint)WIZARD_ITEM.WHAT_ITEM)
						return (uint)WIZARD_ITEM.WELCOME_ITEM;
	                else if (itemNumber == (uint)WIZARD_ITEM.WELCOME_ITEM)
						return 0;
					else
						return (--itemNumber);
				}

				else if (wizardId == 6) // Item numbers are different for wizard 6
				{
					if (itemNumber == (uint)WIZARD_ITEM.RUNOPTION_ITEM)
						return (uint)WIZARD_ITEM.WHERE_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WHERE_ITEM)
						return (uint)WIZARD_ITEM.WHAT_ITEM;
						
					else if (itemNumber == (uint)WIZARD_ITEM.WHAT_ITEM)
						return (uint)WIZARD_ITEM.WELCOME_ITEM;
						
					else if (itemNumber == (uint)WIZARD_ITEM.WELCOME_ITEM)
						return 0;
						
				}

				else if (wizardId == 7) // Item numbers are different for wizard 7
				{
					if (itemNumber == (uint)WIZARD_ITEM.RUNOPTION_ITEM)
						return (uint)WIZARD_ITEM.VEROPTION_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.VEROPTION_ITEM)
						return (uint)WIZARD_ITEM.WHERE_ITEM;
						
					else if (itemNumber == (uint)WIZARD_ITEM.WHERE_ITEM)
						return (uint)WIZARD_ITEM.WHAT_ITEM;
						
					else if (itemNumber == (uint)WIZARD_ITEM.WHAT_ITEM)
						return (uint)WIZARD_ITEM.WELCOME_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.WELCOME_ITEM)
						return 0;
						
				}
				else if (wizardId == 8) // Item numbers are different for wizard 8
				{
					if (itemNumber == (uint)WIZARD_ITEM.CONTENT_ITEM)
					    return (uint)WIZARD_ITEM.MEDIA_ITEM;

					else if (itemNumber == (uint)WIZARD_ITEM.MEDIA_ITEM)
						return 0;
				}

				else if (wizardId == 9) // Item numbers are different for wizard 9
				{
					if (itemNumber == (uint)WIZARD_ITEM.INSTRUCTION_ITEM) 
						return 0;
				}
				else if (wizardId == 10) // Item numbers are different for wizard 10
				{
					if (itemNumber == (uint)WIZARD_ITEM.LOGS_ITEM) 
						return 0;
				}

				return 100; // For unknown wizardId's
			}
			catch
			{
				throw;

			}
		}

		//*****************************************************************
		//	EnableDisableButtons()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Make (in)active the "back" and "next" buttons if the back or
		/// already at the beginning or end, respectively
		/// </summary>
		private void EnableDisableButtons(int wizardId, uint itemNumber)
		{
			try
			{
				// GetPrevItem returns 0 for the first item of each wizard. For wizards 1 to 4 this
				// comes from decrementing WELCOME_ITEM (1).
				if (GetPrevItem(wizardId, itemNumber) == 0) //There is no previous item, so disable the button
					XbtBack.Enabled = false;

				else
					XbtBack.Enabled = true;

				// 99 is the value GetNextItem returns after the last item of every known wizard.
				// It is what turns Next into the finish button.
				if (GetNextItem(wizardId, itemNumber) == 99)// There is no next item, so change the text label
					XbtNext.Text = UI.Message(UI.cMSGID.REPORT);//"Finish";

				else
					XbtNext.Text = UI.Message(UI.cMSGID.NEXT);
			}
			catch
			{
				throw;
			}
		}

		//*****************************************************************
		//	Page_Load()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Raised when the page is loaded
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			cDTB_OBJECT Database = new cDTB_OBJECT();
			uint res = 0;
			// This local shadows the field and only feeds the initial backup selection. The field
			// is filled at finish from the backup option item.
			uint bkpOption = 0;

			try
			{
				App = (Global)(this.Context.ApplicationInstance);

				// If the application is not connected, the window is closed and no state is saved.
				if (!App.IsConnected())
					WebUtil.CloseWindow(this.Page);

				else if (!IsPostBack)
				{
					// Set labels on buttons
					XbtBack.Text = UI.Message(UI.cMSGID.BACK);
					XbtNext.Text = UI.Message(UI.cMSGID.NEXT);
					XbtCancel.Text = UI.Message(UI.cMSGID.CANCEL_BUTTON);
					XbtHelp.Text = UI.Message(UI.cMSGID.HELP_BUTTON);

					// Get database view context
					hContext = App.GetView("DATABASE");

					// If we did not get the database view context, there is nothing to do
					if (hContext == 0)
						return;

					// If the wizard Id was not passed, there is nothing to do
					if (Request["WizardId"] == null)
						return;

					// Set the wizard ID
					wizardId = Int32.Parse(Request["WizardId"]);

					// Set the wizard Title
					if (Request["WizardTitle"] == null)
						wizardTitle = "Wizard";
					else
						wizardTitle = (string)Request["WizardTitle"];

					PageTitle.InnerText = wizardTitle;

					if (wizardId <= 5)
					{
						jobClassId = (uint)cDTB_CLASS.cOC_JOB_BACKUP;

						if (wizardId == 1)
							bkpOption = (uint)cDTB_WIZTYPE.cBKPWIZ_LOCAL;
						if (wizardId == 2)
							bkpOption = (uint)cDTB_WIZTYPE.cBKPWIZ_ALL_WORKSTATIONS;
						if (wizardId == 3)
							bkpOption = (uint)cDTB_WIZTYPE.cBKPWIZ_ALL_SERVERS;
						if (wizardId == 4)
							bkpOption = (uint)cDTB_WIZTYPE.cBKPWIZ_NETWORK;
						if (wizardId == 5)
							bkpOption = 0; // No special option for a specific file/directory
					}

					// Set the Job Class Id for the other wizards
					if (wizardId == 6)
						jobClassId = (uint)cDTB_CLASS.cOC_JOB_RESTORE;

					if (wizardId == 7)
						jobClassId = (uint)cDTB_CLASS.cOC_JOB_VERIFY;

					// The job is created when the page first opens, with no name, so each item's
					// SetOptions receives a real jobObjectId. The name is written at finish, and
					// Cancel deletes the job.
					if (wizardId <= 7) // Backup, restore and verify wizards create a job
					{
						res = Dtb.DtbGetObject(hContext,
											   cOBJID_DATABASE,
											   0,
											   Database);

						if (App.Check(res)) 
							return;

						// Jobs are owned by the database object, the same owner ValidateItem
						// searches for duplicate names.
						uint jobOwnerObjectId = Database.objectId;

						res = Dtb.DtbAddSimpleObject(hContext,
													  jobOwnerObjectId,
													  (uint)cDTB_ADD_PHASES.DTB_ADD_ADD,
													  jobClassId,	
													  "",			    // JOB NAME
													  ref jobObjectId);
						// A failed add may still have assigned an id, so the partial object is
						// deleted before returning.
						if (res != 0)
						{
							if (jobObjectId != 0)
								Dtb.DtbDeleteObject(hContext, jobObjectId, 0);
							return;
						}
						res = Dtb.DtbOpenJob(hContext, jobObjectId, ref hSelectContext);
						if (res != 0)
						{
							if (jobObjectId != 0)
								Dtb.DtbDeleteObject(hContext, jobObjectId, 0);
							return;
						}

						// Initialize the selection for the backup job
						if (jobObjectId != 0 && hSelectContext != 0 && wizardId < 5)
							Dtb.DtbSelectBackupWizard(hContext, hSelectContext, jobObjectId, bkpOption);

						// save job
						if (hSelectContext != 0)
						{
							if (res == 0)
								Dtb.DtbSaveJob(hSelectContext);

							Dtb.DtbCloseJob(hSelectContext);
						}
					}

					// Loop through each wizard item and initialize using the SetOptions method
					Wizard_Item oItem; for (int index = 0; index < WizardPages.Controls.Count; index++)
					{
						oItem = (Wizard_Item)WizardPages.Controls[index];
						// SetOptions runs for every item, including ones this wizard never shows.
						// Wizards 8 to 10 pass jobObjectId 0.
						oItem.SetOptions(hContext, (uint)wizardId, jobObjectId);
					}

					// Get the first item to view
					itemNumber = GetNextItem(wizardId, itemNumber);

					// Save state variables
					this.ViewState["Context"] = hContext;
					// Page fields are reset on every request. Everything needed on later postbacks
					// must be stored in view state here.
					this.ViewState["WizardId"] = wizardId;
					this.ViewState["ItemNumber"] = itemNumber;
					this.ViewState["JobObjectId"] = jobObjectId;
					this.ViewState["SelectContext"] = hSelectContext;

					// Make appropriate visible/invisible
					ViewItem(itemNumber);
					EnableDisableButtons(wizardId, itemNumber);
				}
				else // A PostBack has occurred
				{
					// Retrieve state variables
					wizardId = (int)this.ViewState["WizardId"];
					// These unboxing casts need the values stored at the end of the first request.
					itemNumber = (uint)this.ViewState["ItemNumber"];
					hContext = (uint)this.ViewState["Context"];
					jobObjectId = (uint)this.ViewState["JobObjectId"];
					hSelectContext = (uint)this.ViewState["SelectContext"];
				}
			}
			catch
			{
				throw;
			}
		}

		//*****************************************************************
		//	ValidateItem()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Determine if the current item (State I Item, etc) has been 
		/// filled out in a reasonable way
		/// </summary>
		private uint ValidateItem()
		{
			Wizard_Item oItem;
			uint index;
			uint jobOwnerId;
			uint jobClassId;
			uint check;
			cDTB_OBJECT Database = new cDTB_OBJECT();

			uint res = 0;

			check = 0;
			jobClassId = 0;

			// Wizards 1 to 5 are backup jobs. Ids above 7 skip the name check and always return 0.
			if (wizardId < 6)
				jobClassId = (uint)cDTB_CLASS.cOC_JOB_BACKUP;

			if (wizardId == 6)
				jobClassId = (uint)cDTB_CLASS.cOC_JOB_RESTORE;

			if (wizardId == 7)
				jobClassId = (uint)cDTB_CLASS.cOC_JOB_VERIFY;

			// Backup, restore and verify jobs
			if (wizardId <= 7)
			{
				index = (uint)GetItemIndex((uint)WIZARD_ITEM.WELCOME_ITEM);
				oItem = (Wizard_Item)WizardPages.Controls[(int)index];

				// Get the new job name
				jobName = oItem.GetJobName();

				res = Dtb.DtbGetObject(hContext,
											cOBJID_DATABASE,
											0,
											Database);

				if (App.Check(res)) 
					return res;

				jobOwnerId = Database.objectId;

				// Search for an object with the same job name
				res = Dtb.DtbFindObject(hContext,			// the database view handle
										jobOwnerId,			// owner of the objects 
										jobClassId,		// the job type class ID 
										jobName,			// the object name to find 
										0,                      // where to start the search (not used)
										ref check);			// the ID of an existing object with the same name (if any)


				// if found, then display a message
				if (res == 0)
				{
					// DtbFindObject returning 0 means a job of the same class with this name
					// already exists under the database object. Returning the error keeps the user
					// on the welcome item.
					App.Check(cTWERR_DUPLICATE_OBJECT, UI.Message(UI.cMSGID.JOB_EXISTS));
					return Svc.cTWERR_DUPLICATE_OBJECT;
				}
			}

			return 0;
		}

		//*****************************************************************
		//	SetOnceSchedule()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// once schedule
		/// </summary>
		private void SetOnceSchedule(cDTB_PRPSCHEDULE[] prop, uint startTime)
		{
			uint i;

			// unset all weekday flags
			for (i = 0; i < 7; i++)
				ScheduleUtil.DtbSetDayOfWeekMask(ref prop, i, 0);

			// set start day status
			cLOCALTIME lt = new cLOCALTIME();
			// The start time is converted to local time, so the day marked is the local calendar
			// day.
			Svc.SvcConvertToLocalTime(startTime, lt);
			ScheduleUtil.DtbSetDayStatus(ref prop, lt.year, lt.month, lt.day, (uint)cDTB_SCHEDULE_STATUS.DTB_SCHEDULE_STATUS_START);
		}

		//*****************************************************************
		//	SetDailySchedule()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// daily schedule
		/// </summary>
		private void SetDailySchedule(cDTB_PRPSCHEDULE[] prop)
		{
		}

		//*****************************************************************
		//	SetWeeklySchedule()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// weekly schedule
		/// </summary>
		private void SetWeeklySchedule(cDTB_PRPSCHEDULE[] prop, int[] onDays)
		{
			// set the weekday flags of the selected days
			for (uint i = 0; i < 7; i++)
				if (onDays[i] == 1)
					ScheduleUtil.DtbSetDayOfWeekMask(ref prop, i, 1);
				else
					ScheduleUtil.DtbSetDayOfWeekMask(ref prop, i, 0);
		}

		//*****************************************************************
		//	SetMonthlySchedule()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// monthly schedule
		/// </summary>
		private void SetMonthlySchedule(cDTB_PRPSCHEDULE[] prop, int during)
		{
			uint i;
			uint y;
			uint m;
			uint numberOfDays = 0;

			// unset all weekday flags
			for (i = 0; i < 7; i++)
				ScheduleUtil.DtbSetDayOfWeekMask(ref prop, i, 0);

			// set start day status in each month
			for (y = 1999; y <= 2018; y++)
				for (m = 1; m < 13; m++)
				{
					// When during is 28, the day marked is the month's length, e.g. 30 for month 4
					// or 31 for month 12.
					if (during == 28)
						Svc.SvcGetNumberOfDaysInMonth(y, m, ref numberOfDays);
					else
						numberOfDays = (uint)during + 1;

					ScheduleUtil.DtbSetDayStatus(ref prop, y, m, numberOfDays, (uint)cDTB_SCHEDULE_STATUS.DTB_SCHEDULE_STATUS_START);
				}
		}

		//*****************************************************************
		//	ShowJobStatusScreen()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Bring up the desired job status window depending on what wizard
		/// the user came from
		/// </summary>
		private  void ShowJobStatusScreen(uint hContext, uint jobObjectId, int wizardId)
		{
			string view;

			// Only backup, restore and verify open a status window. Other wizards return without
			// one.
			if (wizardId == (int)WIZARD_TYPE.BACKUP_LOCAL_MACHINE ||
				wizardId == (int)WIZARD_TYPE.BACKUP_WORKSTATIONS ||
				wizardId == (int)WIZARD_TYPE.BACKUP_SERVERS ||
				wizardId == (int)WIZARD_TYPE.BACKUP_NETWORK ||
				wizardId == (int)WIZARD_TYPE.BACKUP_SPECIFIC)
				view = "BACKUP";

			else if (wizardId == (int)WIZARD_TYPE.RESTORE_SPECIFIC)
				view = "RESTORE";

			else if (wizardId == (int)WIZARD_TYPE.VERIFY_SPECIFIC)
				view = "VERIFY";

			// Unknown page
			else
				return;

			// The following Parameters will be passed to the Page_Jobstatus page
			string path = "'page_jobstatus.aspx?view=" + view + "&" + "objectId=" + jobObjectId
						  + "&" + "action=" + UI.Message(UI.cMSGID.RUN) + "','','scrollbars=yes,alwayRaised=yes,resizeable=yes,height=550,width=625'";

			// path is the argument list for a script window-open call, with the URL and the window
			// features already quoted.
			WebUtil.PopupWindow(this.Page, path, false);
		}

		//*****************************************************************
		//	ProcessAllItems()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Process all of the items that the user has entered.  This
		/// is called when the "Finish" button is clicked.
		/// </summary>
		private uint ProcessAllItems()
		{
			Wizard_Item oItem;
			int index;
			cDTB_PRPJOBOPTIONS prop = new cDTB_PRPJOBOPTIONS();
			cDTB_PRPGENERIC propGeneric = new cDTB_PRPGENERIC();
			uint propId = 0;
			cDTB_OBJECT Database = new cDTB_OBJECT();
			cDTB_SCHEDULE_TYPE schedType = cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ANYTIME;
			int schedFreq = 0;
			int schedEOW = 0;
			int schedDuring = 0;
			int[] schedOn_Days = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
			uint res = 0;

			// Backup jobs
			if (wizardId <= (int)WIZARD_TYPE.BACKUP_SPECIFIC)
				propId = (uint)cDTB_PID.cPID_BKP_JOB_OPTIONS;

			if (wizardId == (int)WIZARD_TYPE.RESTORE_SPECIFIC)
				propId = (uint)cDTB_PID.cPID_RST_JOB_OPTIONS;

			if (wizardId == (int)WIZARD_TYPE.VERIFY_SPECIFIC)
				propId = (uint)cDTB_PID.cPID_VER_JOB_OPTIONS;

			if (wizardId <= (int)WIZARD_TYPE.VERIFY_SPECIFIC)
			{
				// Get the job name
				index = GetItemIndex((uint)WIZARD_ITEM.WELCOME_ITEM);
				oItem = (Wizard_Item)WizardPages.Controls[index];
				jobName = oItem.GetJobName();

				// Get the Device Object Id
				index = GetItemIndex((uint)WIZARD_ITEM.WHERE_ITEM);
				oItem = (Wizard_Item)WizardPages.Controls[index];
				deviceId = oItem.GetOptions();

				if (wizardId != (int)WIZARD_TYPE.RESTORE_SPECIFIC && wizardId != (int)WIZARD_TYPE.VERIFY_SPECIFIC)
				{
					// Get the backup option
					index = GetItemIndex((uint)WIZARD_ITEM.BKPOPTION_ITEM);
					oItem = (Wizard_Item)WizardPages.Controls[index];
					bkpOption = oItem.GetOptions();

					// Get the write options
					index = GetItemIndex((uint)WIZARD_ITEM.WRITEOPTION_ITEM);
					oItem = (Wizard_Item)WizardPages.Controls[index];
					writeOption = oItem.GetOptions();
				}

				if (wizardId != (int)WIZARD_TYPE.RESTORE_SPECIFIC)
				{
					// Get the verify option
					index = GetItemIndex((uint)WIZARD_ITEM.VEROPTION_ITEM);
					oItem = (Wizard_Item)WizardPages.Controls[index];
					verOption = oItem.GetOptions();
				}

				// Get the when to run job when done
				index = GetItemIndex((uint)WIZARD_ITEM.RUNOPTION_ITEM);
				oItem = (Wizard_Item)WizardPages.Controls[index];
				runOption = oItem.GetOptions();

				// Get the backup/restore/verify selection
				index = GetItemIndex((uint)WIZARD_ITEM.WHAT_ITEM);
				oItem = (Wizard_Item)WizardPages.Controls[index];
				whatOption = oItem.GetOptions();

                // Write the options back to the database.
				// Lock the job first
				res = Dtb.DtbLockObject(hContext, jobObjectId);

				// A true result from App.Check ends processing. From here on, the lock is released
				// either before running now or at the end of this block.
				if (App.Check(res)) 
					return res;

				res = Dtb.DtbGetProperty(hContext, jobObjectId, prop);
				if (res != 0) return res;
				res = Dtb.DtbGetProperty(hContext, jobObjectId, propGeneric);
				if (res != 0) return res;

				// Update the name
				propGeneric.name = jobName;

				// update the job option.
				if (wizardId != (int)WIZARD_TYPE.RESTORE_SPECIFIC && wizardId != (int)WIZARD_TYPE.VERIFY_SPECIFIC)
				{
					// clear the backup option bits
					prop.jobOptions &= 0xfffc7fff;
					// 0xfffc7fff clears bits 15 to 17 (0x00038000) before bkpOption is OR-ed in.
					// bkpOption must therefore lie within those bits.
					prop.jobOptions |= bkpOption;

					// clear the write option bits
					prop.jobOptions &= 0xffffffe7;
					// 0xffffffe7 clears bits 3 and 4 (0x18) for the write option.
					prop.jobOptions |= writeOption;
				}

				if (wizardId != (int)WIZARD_TYPE.RESTORE_SPECIFIC)
				{
					// clear the verify option bits
					prop.jobOptions &= 0xffffff9f;
					// 0xffffff9f clears bits 5 and 6 (0x60) for the verify option.
					prop.jobOptions |= verOption;
				}

				// update the media/device
				prop.deviceObjectId[0] = deviceId;

				// update the property object
				res = Dtb.DtbPutProperty(hContext, jobObjectId, propId, prop);

				// If the options cannot be written, the job created at page load is deleted.
				if (App.Check(res)) 
				{
					if (jobObjectId != 0)
						Dtb.DtbDeleteObject(hContext, jobObjectId, 0);

					return res;
				}

				// update the generic properties
				res = Dtb.DtbPutProperty(hContext, jobObjectId, propGeneric);

				if (App.Check(res)) 
				{
					if (jobObjectId != 0)
						Dtb.DtbDeleteObject(hContext, jobObjectId, 0);

					return res;
				}

				// Run-now unlocks first and returns here. The unlock at the end of this block is
				// therefore reached only for the other run options.
				if (runOption == (uint)cWIZARD_WHEN_TO_RUN_JOB.WIZARD_RUNOPTION_NOW)
				{
					// unlock the job object
					res = Dtb.DtbUnlockObject(hContext, jobObjectId);

					if (App.Check(res)) 
						return res;

					// Run job now
					res = Dtb.DtbRunObject(hContext, jobObjectId, 0);

					if (App.Check(res)) 
						return res;

					// bring up the job status screen
					ShowJobStatusScreen(hContext, jobObjectId, wizardId);

					return res;
				}
				else if (runOption == (uint)cWIZARD_WHEN_TO_RUN_JOB.WIZARD_RUNOPTION_SCHEDULE)
				{
					// 0 means no date and time were parsed. The start time already stored on the
					// job is then left as it is.
					uint scheduleTimeT = 0;
					string schedTime;
					string schedDate;

					//Read the schedule information from the session variables
					schedTime = Session["WizardSelectedAt"] == null ? null : Session["WizardSelectedAt"].ToString();
					schedDate = Session["WizardSelectedOn"] == null ? null : Session["WizardSelectedOn"].ToString();

					if (schedDate != null && schedTime != null)
					{
						res = Svc.SvcParseDateTimeString(0, schedDate, schedTime, ref scheduleTimeT);
						App.Check(res);
					}

					// The stored type is an index 0 to 8 into mapScheduleType, where index n maps
					// to ONCE + n. Any other number throws IndexOutOfRangeException. Without a
					// stored type, index 0 is used.
					if (Session["WizardSelectedType"] != null)
						schedType = mapScheduleType[Int32.Parse(Session["WizardSelectedType"].ToString())];
					else
						schedType = mapScheduleType[0];

					// Session values are unboxed with (int), so they must have been stored as
					// boxed ints.
					if (Session["WizardSelectedFreq"] != null)
						schedFreq = (int)Session["WizardSelectedFreq"];

					if (Session["WizardSelectedEndOfWeek"] != null)
						schedEOW = (int)Session["WizardSelectedEndOfWeek"];

					if (Session["WizardSelectedDuring"] != null)
						schedDuring = (int)Session["WizardSelectedDuring"];

					if (Session["WizardSelectedOn_Days"] != null)
						schedOn_Days = (int[])Session["WizardSelectedOn_Days"];

					// The keys are removed after reading so the next wizard run in this session
					// starts without the previous schedule.
					Session.Remove("WizardSelectedAt");
					Session.Remove("WizardSelectedOn");
					Session.Remove("WizardSelectedType");
					Session.Remove("WizardSelectedFreq");
					Session.Remove("WizardSelectedEndOfWeek");
					Session.Remove("WizardSelectedDuring");
					Session.Remove("WizardSelectedOn_Days");

					// The schedule spans two properties, JOBSCHEDULE0 and the id after it. Both
					// are read, changed together through ScheduleUtil, and written back.
					cDTB_PRPSCHEDULE[] schedProp = new cDTB_PRPSCHEDULE[2];

					//Allocate memory for the arrays
					for (int j = 0; j < 2; j++)
					{
						schedProp[j] = new Dtb.cDTB_PRPSCHEDULE();

						//**********************************************************
						// Read the schedule property from the database
						//**********************************************************
						res = Dtb.DtbGetProperty(hContext,
													jobObjectId,
													   (uint)cDTB_PID.cPID_SCHEDULE_START + (uint)j,
													   schedProp[j]);

						if (App.Check(res)) 
							return res;
					}

					//**********************************************************
					// Set the schedule property
					// For each of the two arrays of schedule properties,
					// Fill out the time and daily statuses and then set
					// the property
					//**********************************************************

					// set the time the job runs
					if (scheduleTimeT != 0)
						ScheduleUtil.DtbSetStartTime(ref schedProp, scheduleTimeT);

					ScheduleUtil.DtbSetScheduleType(ref schedProp, (uint)schedType);

					//**********************************************************
					// Determine the proper schedule based on how often
					// Set the daily status array appropriately
					//**********************************************************
					if (wizardId != (int)WIZARD_TYPE.RESTORE_SPECIFIC &&
						wizardId != (int)WIZARD_TYPE.VERIFY_SPECIFIC)
					{
						// Only the once type uses the frequency: 0 once, 1 daily, 2 weekly, 3
						// monthly. Any other value leaves the day statuses as read.
						if (schedType == cDTB_SCHEDULE_TYPE.DTB_SCHEDULE_TYPE_ONCE)
						{
							switch (schedFreq)
							{
								case 0:
									SetOnceSchedule(schedProp, scheduleTimeT);
									break;
								case 1:
									SetDailySchedule(schedProp);
									break;
								case 2:
									SetWeeklySchedule(schedProp, schedOn_Days);
									break;
								case 3:
									SetMonthlySchedule(schedProp, schedDuring);
									break;
							}
						}
						else // time intervals
						{
							// Interval types use the weekday mask and the end-of-week processing
							// day.
							SetWeeklySchedule(schedProp, schedOn_Days);

							ScheduleUtil.DtbSetEndOfWeekProcessingDay(ref schedProp, (uint)schedEOW);
						}
					}
					else // Restore and Verify
					{
						// Restore and verify always get a once schedule, whatever type was picked.
						SetOnceSchedule(schedProp, scheduleTimeT);
					}

					for (int j = 0; j < 2; j++)
					{
						//**********************************************************
						// Set the schedule property to the database
						//**********************************************************
						res = Dtb.DtbPutProperty(hContext,
												   jobObjectId, (uint)cDTB_PID.cPID_SCHEDULE_START + (uint)j,
												   schedProp[j]);

						if (App.Check(res)) return res;
					}
				}

				// unlock the job object
				res = Dtb.DtbUnlockObject(hContext, jobObjectId);

				if (App.Check(res)) return res;
			}

			else if (wizardId == (int)WIZARD_TYPE.MEDIA_CONTENT)
			{
				// Get the options for the media item
				index = GetItemIndex((uint)WIZARD_ITEM.MEDIA_ITEM);
				oItem = (Wizard_Item)WizardPages.Controls[index];
				whatOption = oItem.GetOptions();

				// Get the options for the content item
				index = GetItemIndex((uint)WIZARD_ITEM.CONTENT_ITEM);
				oItem = (Wizard_Item)WizardPages.Controls[index];
				whatOption = oItem.GetOptions();
			}

			return res;
		}

		//*****************************************************************
		//	XbtNext_Click()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Raised when the "Next" button is clicked
		/// </summary>
		private void XbtNext_Click(object sender, System.EventArgs e)
		{
			// A nonzero res from validation leaves itemNumber unchanged, so the same item is shown
			// again.
			uint res = 0;

			// If the Wizard is finished, close down the wizard after executing the backup
			if (XbtNext.Text == UI.Message(UI.cMSGID.REPORT))
			{
				// Process all of the data
				ProcessAllItems();

				// Close the wizard
				WebUtil.CloseWindow(this.Page);
			}

			// else keep it running and go to the next item
			else
			{
				// If the current item is the "WELCOME STATE 1 ITEM", then validate the info entered
				if (itemNumber == (uint)WIZARD_ITEM.WELCOME_ITEM)
					res = ValidateItem();

				// Get the next Item number (if no errors were detected when validating)
				if (res == 0)
					itemNumber = GetNextItem(wizardId, itemNumber);
					
				// Make appropriate visible/invisible
				ViewItem(itemNumber);
				EnableDisableButtons(wizardId, itemNumber);
			}

			// Save state variables
			this.ViewState["ItemNumber"] = itemNumber;

		}

		//*****************************************************************
		//	XbtBack_Click()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Raised when the "Back" button is clicked
		/// </summary>
		private void XbtBack_Click(object sender, System.EventArgs e)
		{
			// Get the previous item
			itemNumber = GetPrevItem(wizardId, itemNumber);

			// Make appropriate visible/invisible
			EnableDisableButtons(wizardId, itemNumber);
			ViewItem(itemNumber);

			// Save state variables
			this.ViewState["ItemNumber"] = itemNumber;
		}

		//*****************************************************************
		//	XbtCancel_Click()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Raised when the "Cancel" button is clicked
		/// </summary>
		private void XbtCancel_Click(object sender, System.EventArgs e)
		{
			// Delete the job object created by this wizard
			if ((wizardId <= (int)WIZARD_TYPE.VERIFY_SPECIFIC) && jobObjectId != 0)
				Dtb.DtbDeleteObject(hContext, jobObjectId, 0);

			if (wizardId == (int)WIZARD_TYPE.MEDIA_CONTENT)
			{
				Wizard_Item oItem = (Wizard_Item)WizardPages.Controls[GetItemIndex((uint)WIZARD_ITEM.CONTENT_ITEM)];
				if (oItem != null)
				{
					oItem.GetOptions();
				}
			}

			// Close the window
			WebUtil.CloseWindow(this.Page);
		}

		//*****************************************************************
		//	XbtHelp_Click()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Called when the "Help" button is clicked
		/// </summary>
		private void XbtHelp_Click(object sender, System.EventArgs e)
		{
			string strpath;
			string strsize = "";
			string strURL;
			strURL = "";

			switch ((WIZARD_ITEM)itemNumber)
			{
				case WIZARD_ITEM.WELCOME_ITEM:  strURL = "01613"; break;
				case WIZARD_ITEM.WHERE_ITEM: strURL = "01615"; break;
				case WIZARD_ITEM.BKPOPTION_ITEM: strURL = "01614"; break;
				case WIZARD_ITEM.WRITEOPTION_ITEM: strURL = "01617"; break;
				case WIZARD_ITEM.VEROPTION_ITEM: strURL = "01616"; break;
                case WIZARD_ITEM.RUNOPTION_ITEM: strURL = "01618.htm"; break;
                case WIZARD_ITEM.WHAT_ITEM: strURL = "01619"; break;
				case WIZARD_ITEM.MEDIA_ITEM: strURL = "01498"; break;
				case WIZARD_ITEM.CONTENT_ITEM: strURL = "01497"; break;
				case WIZARD_ITEM.INSTRUCTION_ITEM: strURL = "01654"; break;
				case WIZARD_ITEM.LOGS_ITEM: strURL = "01655"; break;
				default: strURL = "index"; break;
			}

			// Instruction and log items get a larger help window than the other items.
			if (itemNumber == (uint)WIZARD_ITEM.INSTRUCTION_ITEM || itemNumber == (uint)WIZARD_ITEM.LOGS_ITEM)
				strsize = ",'height=450,width=300,scrollbars=true,resizable=yes'";
			else
				strsize = ",'height=200,width=250,scrollbars=true,resizable=yes'";

			strpath = "'Page_Help.aspx?helpId=" + strURL + "','Help'" + strsize;
			WebUtil.PopupWindow(this.Page, strpath, false);
		}

		//*****************************************************************
		//	Page_PreRender()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Raised just before rendering the page
		/// </summary>
		private void Page_PreRender(object sender, System.EventArgs e)
		{

			StringBuilder pass = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			pass.Append("<!--\n");
			pass.Append("function FocusHere()\n");
			pass.Append("\t{\n");
			pass.Append("\tfocus();\n");
			pass.Append("\t}\n");
			pass.Append("//-->\n");
			pass.Append("</script>");

			// A client script block is registered once per key, so a second "Startup" block on
			// this page would be ignored.
			this.Page.RegisterClientScriptBlock("Startup", pass.ToString());		
		}

		#region Web Form Designer generated code
		//*****************************************************************
		//	OnInit()
		//
		//*****************************************************************
		/// <summary>
		/// 
		/// Hook up event handlers
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Designer-supported method required for event handlers
		///		Do not modify the contents of this method.
		/// </summary>
		private void InitializeComponent()
		{    
			{ XbtBack.Click += new System.EventHandler(this.XbtBack_Click); }
			{ XbtNext.Click += new System.EventHandler(this.XbtNext_Click); }
			{ XbtCancel.Click += new System.EventHandler(this.XbtCancel_Click); }
			{ XbtHelp.Click += new System.EventHandler(this.XbtHelp_Click); }
			this.Error += new System.EventHandler(this.Page_Wizard_Error);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);

		}
		#endregion

		private void Page_Wizard_Error(Object sender, EventArgs e)
		{
			// Stores the page's type name in session under ErrorPage.
			Session["ErrorPage"] = this.ToString();
		}

	}
}
