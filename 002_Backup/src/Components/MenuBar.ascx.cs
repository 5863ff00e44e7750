/*
 * Builds the menu bar of a web user control as HTML and script strings: a top bar with File, Edit,
 * an optional third menu that depends on the view, Tools and Help, plus their drop-down tables
 * and, in the database view, a nested device submenu. Each menu is an array of {message id, active
 * flag} rows. LoadObject reads the active view and the selected object, and ActivateMenu raises
 * flags from the object's context menu bits and class. Rendering turns active rows into anchors
 * that PrepareAnchor builds to open a window, and inactive rows into plain divs. MenuBar_PreRender
 * reloads the object from ViewState and then calls MainMenu, so GetMainMenu has a value only after
 * PreRender, and GetMenuItems and GetMenuScript need ViewName to be set already.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

namespace Backup.Components
{
	/// <summary>
	///		Menu bar web user control.
	/// </summary>
	public abstract class MenuBar : System.Web.UI.UserControl
	{
		/// <summary>
		/// Top bar HTML that MainMenu builds and GetMainMenu hands out; it is null until MainMenu
		/// has run on this instance.
		/// </summary>
		private string mainTable;
		/// <summary>
		/// View key such as "BACKUP", "DATABASE" or "WIZARD", set only by GetActiveViewName from
		/// the active tab's name; it selects the third menu, which flags are raised, and several
		/// query values in PrepareAnchor.
		/// </summary>
		private string ViewName;

		/// <summary>
		/// Context handle passed to the Dtb calls; set by LoadObject and restored from ViewState in
		/// MenuBar_PreRender.
		/// </summary>
		private uint m_hContext;
		/// <summary>
		/// Selected object's id, sent as objectId by most anchors. The 460824 case of PrepareAnchor
		/// can overwrite a zero value here, and anchors built after it in the same request then
		/// send the new value.
		/// </summary>
		private uint m_objectId;
		/// <summary>
		/// Filled by Dtb.DtbGetObject in LoadObject; ActivateMenu reads its classId and
		/// instanceCount, so LoadObject must run before ActivateMenu.
		/// </summary>
		private Dtb.cDTB_OBJECT m_obj;
		/// <summary>
		/// Application instance taken from Context in LoadObject and GetMenuItems; PrepareAnchor
		/// calls its GetView for the hContext value of some entries.
		/// </summary>
		public Global m_App;

		
		/// <summary>
		/// Every menu array holds one row per item: column 0 is the id passed to UI.Message for the
		/// label and switched on by PrepareAnchor, and column 1 is 1 when the item is active. A
		/// {0,0} row renders as a separator line. Rows start with the flags shown, and ActivateMenu
		/// can only raise flags to 1, so File rows 5, 9 and 10 are always active.
		/// </summary>
		private uint[,] fileMenu = {{458754, 0},
									   {0,0},
									   {458755,0},
									   {460761,0},
									   {0,0},
									   {458757,1},
									   {0,0},
									   {458759,0},
									   {0,0},
									   {458760,1},
									   {458761,1}
								   };
		/// <summary>
		/// Edit rows all start inactive; ActivateMenu raises them from menu bytes 1 to 4 and from
		/// the view name.
		/// </summary>
		private uint[,] editMenu ={{458763,0},
									 {458764,0},
									 {0,0},
									 {458765,0},
									 {458766,0},
									 {458767,0}
								 };
		/// <summary>
		/// Third menu for the BACKUP, RESTORE and VERIFY views. Row 0 starts active, and its
		/// PrepareAnchor case picks a wizard by view and returns an empty string for any other
		/// view.
		/// </summary>
		private uint[,] jobMenu ={{458802,1},
									 {0,0},
									 {458803,0},
									 {458804,0},
									 {458805,0},
									 {458806,0},
									 {0,0},
									 {458807,0},
									 {0,0},
									 {458808,0}
								 };
		/// <summary>
		/// Device rows serve as the DEVICE view's third menu and as the A100 submenu that
		/// PrepareDeviceSubMenu builds for the database view; ActivateMenu fills them in both views
		/// when the object counts as a device.
		/// </summary>
		private uint[,] deviceMenu ={{458823,0},
									   {458824,0},
									   {0,0},
									   {458825,0},
									   {458826,0},
									   {0,0},
									   {458827,0},
									   {458828,0},
									   {458829,0},
									   {0,0},
									   {458830,0},
									   {458831,0},
									   {458832,0},
									   {458833,0}
								   };
		/// <summary>
		/// QUEUE view menu; it shares ids 458803 to 458806 and 458808 with the job menu, so one
		/// PrepareAnchor case serves each of them in both menus.
		/// </summary>
		private uint[,] queueMenu ={{458803,0},
									  {458804,0},
									  {458805,0},
									  {458806,0},
									  {0,0},
									  {460784,0},
									  {0,0},
									  {458808,0}
								  };
		/// <summary>
		/// One-row SECURITY menu, raised only when the object's class is cOC_USER.
		/// </summary>
		private uint[,] securityMenu ={{458835,0}
									 };
		/// <summary>
		/// DATABASE view menu. GetMenuItems renders the 459734 row as a hover entry that opens the
		/// device submenu instead of a link, and the 460824 row starts active.
		/// </summary>
		private uint[,] databaseMenu ={{458803,0},
									 {458804,0},
									 {458805,0},
									 {458806,0},
									 {0,0},
									 {459734,0},
									{0,0},
									{458835,0},
									  {0,0},
									  {460824,1},
									  {0,0},
									  {458808,0}
								  };
										
       /// <summary>
       /// Tools rows all start active, and ActivateMenu has no case that touches them.
       /// </summary>
       private uint[,] toolsMenu ={{458771,1},
									{458772,1},
									{0,0},
									{458773,1}

								 };
		/// <summary>
		/// Help rows all start active, and ActivateMenu has no case that touches them.
		/// </summary>
		private uint[,] helpMenu ={{458796,1},
									{458799,1},
									{0,0},
									{458800,1}

								 };





		/// <summary>
		/// returns java script to updating menu colors 
		/// </summary>
		/// <returns>Returns JAVA script containing a arrays of menus and highlights</returns>
		public string GetMenuScript()
		{
			// Emits two script blocks that declare all_menus, the drop-down div ids, and
			// all_highlights, the top bar cell ids, for the page's client script. ViewName must be
			// set first, since calling Equals on a null field throws.
			StringBuilder sb;
			// MEDIA and WIZARD leave out A3 because MainMenu renders no third bar cell for them
			// and GetMenuItems puts no rows in their A3_menu.
			if(ViewName.Equals("MEDIA") || ViewName.Equals("WIZARD"))
			{
				sb = new StringBuilder("<script language=\"javascript\">\n");
				sb.Append("var all_menus = new Array(\"A1_menu\",\"A2_menu\",\"A5_menu\",\"A6_menu\");\n");
				sb.Append("</script>\n");

				sb.Append("<script language=\"javascript\">\n");
				sb.Append("var all_highlights = new Array(\"A1\",\"A2\",\"A5\",\"A6\");\n");
				sb.Append("</script>\n");
			}
			else if(ViewName.Equals("DATABASE"))
			{
				// Only the database view lists A100_menu, the device submenu that GetMenuItems
				// appends in that view; it has no bar cell, so it is not in all_highlights.
				sb = new StringBuilder("<script language=\"javascript\">\n");
				sb.Append("var all_menus = new Array(\"A1_menu\",\"A2_menu\",\"A3_menu\",\"A5_menu\",\"A6_menu\",\"A100_menu\");\n");
				sb.Append("</script>\n");

				sb.Append("<script language=\"javascript\">\n");
				sb.Append("var all_highlights = new Array(\"A1\",\"A2\",\"A3\",\"A5\",\"A6\");\n");
				sb.Append("</script>\n");
			}
			else 
			{
				sb = new StringBuilder("<script language=\"javascript\">\n");
				sb.Append("var all_menus = new Array(\"A1_menu\",\"A2_menu\",\"A3_menu\",\"A5_menu\",\"A6_menu\");\n");
				sb.Append("</script>\n");

				sb.Append("<script language=\"javascript\">\n");
				sb.Append("var all_highlights = new Array(\"A1\",\"A2\",\"A3\",\"A5\",\"A6\");\n");
				sb.Append("</script>\n");
			}
			return sb.ToString();
		}


		/// <summary>
		/// Returns only the opening &lt;a&gt; tag for one menu id, and the caller closes it with
		/// &lt;/a&gt;. Most cases set a target page, up to three query pairs and window features,
		/// and the shared tail joins them into a window.open call. Example: id 458759 in view
		/// DEVICE with object 12 gives onclick =
		/// "window.open('Page_Properties.aspx?view=DEVICE&amp;objectId=12','', 'height=525,...');
		/// return false;", where the final return false keeps the anchor itself from navigating.
		/// </summary>
		private string PrepareAnchor(uint msgId)
		{
			string tag1, tag2, tag5, tag6, link;
			string param, param_final;
			
			// Query slots: slot 0 gets a leading '?', each later non-empty slot gets '&', and
			// empty slots are skipped, so any case that fills a later slot must fill slot 0 too.
			string[] param_arry = new string[15];
			string others="";

			for(int i=0; i<15; i++)
				param_arry[i] = "";

			// tag5 closes the URL argument and opens the second window.open argument. Each others
			// value begins with "', '" to close that argument and open the features argument, so
			// when others stays empty the call has only two arguments.
			tag1="<a ";
			tag2=" onclick = \"window.open('";
			tag5="','";
			tag6="'); return false;\">";
			
			switch (msgId)
			{
				case 458754:  // New Object
				{
					link = "Page_NewObject.aspx";
					// In the SECURITY view this entry opens against the DATABASE view and a fixed
					// object id instead of the current view and object.
					if(ViewName == "SECURITY")
					{
						param_arry[0] = "view=DATABASE";
						param_arry[1] = "objectId=" + 4294967293u;
					}
					else 
					{
						param_arry[0] = "view=" + ViewName;
						param_arry[1] = "objectId=" + m_objectId.ToString();
					}

					others = "', 'height=350,width=400,alwaysRaised=yes,resizable=yes";
					break;
				}
				case 458755:  // Instances
				{
					link = "Page_Instances.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					// Sends whatever m_App.GetView returns for the current view as hContext, so
					// m_App must be set before this runs, as LoadObject and GetMenuItems do.
					param_arry[2] = "hContext=" + m_App.GetView(ViewName);
					others = "', 'height=450,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 460761:  // Wizard
				{
					// Fixed wizard id 8; the title text goes into the query as is.
					string title = UI.Message(UI.cMSGID.MSG_ADD_MEDIA_370);
					int id = 8;
					link = "Page_Wizard.aspx";
					param_arry[0] = "WizardId=" + id.ToString();
					param_arry[1] = "WizardTitle=" + title;
					others = "', 'height=480,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes";

					break;
				}
				case 458757:  // Reports
				{
					link = "Page_Reports.aspx";
					others = "', 'height=500,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";

					break;
				}
				case 458759:  // Properties
				{
					link = "Page_Properties.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					others = "', 'height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes";

					break;
				}
				case 458760:  // Read Data
				{
					// messageId is the numeric value of the enum member, and the view is fixed to
					// BACKUP whatever ViewName holds.
					uint msgid = (uint)UI.cMSGID.ARADELEID_PGM_READ_MEDIA_DESC_460238;
					link = "Page_YesNo.aspx";
					param_arry[0] = "view=BACKUP";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "messageId=" + msgid.ToString();
					others = "', 'height=350,width=450,alwaysRaised=yes, resizable=yes";
					break;
				}
				case 458761:
				{
						// Returns a complete tag that replaces the current page with
						// Page_Thanks.aspx instead of opening a window, so the shared tail is
						// skipped.
						return  "<a onclick=\"document.location.href='Page_Thanks.aspx'; return false;\">";
				}
				case 458763:  // Confirm
				{
					link="Page_Confirm.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					// Page_Confirm.aspx serves four entries that differ only in the action text
					// and, for 458766, the window size.
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_CFIRM_RM_460034);
					others = "', 'height=650,width=800,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458764:   // Delete 
				{
					link="Page_Confirm.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_CFIRM_DE_460035);
					others = "', 'height=650,width=800,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458765:  // Free Space
				{
					link="Page_Confirm.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_CFIRM_FREE_460036);
					others = "', 'height=650,width=800,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458766:  // Transfer Items
				{
					link="Page_Confirm.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID__TRANSF_460037);
					others = "', 'height=400,width=480,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458767:  // Compression
				{
					link = "Page_Properties.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					// activeTab sends a fixed numeric tab id, so 458767, 458807 and 460784 all
					// open Page_Properties.aspx on different tabs.
					param_arry[2] = "activeTab=" + 1090519041u;
					others = "', 'height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458802:
				{
					int WizardId;
					string WizardTitle;
					// The wizard id and title follow the view: BACKUP gives 5, RESTORE 6, VERIFY
					// 7. Any other view returns an empty string and skips the shared tail.
					if(ViewName.Equals("BACKUP"))
					{
						WizardId = 5;
						WizardTitle = UI.Message(UI.cMSGID.MSG_BACKUP_WIZARD_370);
					}
					else if(ViewName.Equals("RESTORE"))
					{
						WizardId = 6;
						WizardTitle = UI.Message(UI.cMSGID.MSG_RESTORE_WIZARD_370);
					}
					else if(ViewName.Equals("VERIFY"))
					{
						WizardId = 7;
						WizardTitle = UI.Message(UI.cMSGID.MSG_VERIFY_WIZARD_370);
					}
					else
						return "";

					link = "Page_Wizard.aspx";
					param_arry[0] = "WizardId=" + WizardId.ToString();
					param_arry[1] = "WizardTitle=" + WizardTitle;
					others = "', 'height=480,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458803:  // Run Job
				{
					// Run, activate, hold and cancel all go to Page_YesNo.aspx with the view and
					// object and differ only in the messageId.
					uint msgid = (uint)UI.cMSGID.ARADELEID_PGM_RUN_JOB_NOW_460273;
					link = "Page_YesNo.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "messageId=" + msgid.ToString();
					others = "', 'height=350,width=450,alwaysRaised=yes, resizable=yes";
					break;
				}
				case 458804:  // Activate
				{
					uint msgid = (uint)UI.cMSGID.ARADELEID_PGM_ACTIVATE_460274;
					link = "Page_YesNo.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "messageId=" + msgid.ToString();
					others = "', 'height=350,width=450,alwaysRaised=yes, resizable=yes";
					break;
				}
				case 458805:  // Hold
				{
					uint msgid = (uint)UI.cMSGID.ARADELEID_PGM_HOLD_460300;
					link = "Page_YesNo.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "messageId=" + msgid.ToString();
					others = "', 'height=350,width=450,alwaysRaised=yes, resizable=yes";
					break;
				}
				case 458806:  // Cancel
				{
					uint msgid = (uint)UI.cMSGID.ARADELEID_PGM_CANCEL_460301;

					link = "Page_YesNo.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "messageId=" + msgid.ToString();
					others = "', 'height=350,width=450,alwaysRaised=yes, resizable=yes";
					break;
				}
				case 458807:  // Advanced
				{
					link = "Page_Properties.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "activeTab=" + 16777261u;
					others = "', 'height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458808:  // View Instances
				{
					link = "Page_JobStatus.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID__VIEW_INS_460057);
					others = "', 'height=525,width=625,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458823:  // Load
				{
					link = "Page_Device.aspx";
					// The device action cases fix view=DEVICE, so they send the same view from the
					// DEVICE view and from the database view's device submenu; 458833 sends
					// ViewName instead.
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_LOAD_460046);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458824:  // Unload
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_UNLOAD_460047);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458825:  // Read Label
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_READLABEL_460048);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458826:  // Inventory
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_INVENT_460049);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458827:  // Common
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_COMMON_460050);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458828:  // Format
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_FORMAT_460051);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458829:  // Retrieve
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_RETRIEVE_460052);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458830:  // Rewind
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_REWIND_460053);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458831:  // Reset
				{
					uint msgid = (uint)UI.cMSGID.ARADELEID_PGM_RESET_460252;
					link = "Page_YesNo.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "messageId=" + msgid.ToString();
					others = "', 'height=600,width=600,height=350,width=450,alwaysRaised=yes, resizable=yes";
					break;
				}
				case 458832:  // Retension
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=DEVICE";
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_RETENSION_460055);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458833:  // Mount
				{
					link = "Page_Device.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "action=" + UI.Message(UI.cMSGID.ARADELEID_DEVICE_MOUNT_460056);
					others = "', 'height=600,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 460784:  // Advanced
				{
					link = "Page_Properties.aspx";
					param_arry[0] = "view=" + ViewName;
					param_arry[1] = "objectId=" + m_objectId.ToString();
					param_arry[2] = "activeTab=" + 16777219u;
					others = "', 'height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458835:  // security reset password
				{
					link = "Page_ChangePassword.aspx";
					param_arry[0] = "objectId=" + m_objectId.ToString();
					others = "', 'height=300,width=400,alwaysRaised=yes,resizable=yes";
					break;
				}
				case 460824:  // Job pages filter
				{
					link = "Page_Filters.aspx";

					// This entry passes its values in Session rather than on the query string.
					// queryMode, objectId, hContext and view are written while the menu is being
					// rendered, before any click.
					Session["queryMode"] = true;
					// A zero object id is replaced by a fixed id in the field itself, so every
					// anchor built later in the same request sends that id too.
					if(m_objectId == 0)
						m_objectId = 4294967289u;
					Session["objectId"] = m_objectId;
					Session["hContext"] = m_App.GetView(ViewName);
					Session["view"] = ViewName;
					others = "', 'height=600,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458771:  // JobLogs
				{
					link = "Page_Messages.aspx";
					others = "', 'height=450,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458772:  // Alert
				{
					link = "Page_Alert.aspx";
					others = "', 'height=480,width=600,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458773:  // Instruction Logs
				{
					link = "Page_Instruction_Logs.aspx";
					others = "', 'height=650,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes";
					break;
				}
				case 458796:  // Help content
				{
					link = "Page_Help.aspx";
					param_arry[0] = "helpId=index";
					others = "', 'height=600,width=650,alwaysRaised=yes,resizable=yes";
					break;
				}
				case 458799:   // Website
				{
					string url = UI.Message(UI.cMSGID.MSG_URLCONTENT_462697);
					url = url.Replace("http://", "");
					link = "http://" + url;
					break;
				}
				case 458800:   // About
				{
					link = "Page_About.aspx";
					others = "', 'height=420,width=600,alwaysRaised=yes,resizable=yes";
					break;
				}
				default:
				{
					// An unknown id still yields a working anchor, pointing to Page_Error.aspx
					// with an error title.
					link = "Page_Error.aspx";
					param_arry[0] = "ErrorTitle=Page does not exists";
					break;
				}
			}
			
			// Shared tail: the link, then the query built from the slots, then the window features
			// and the closing of the onclick attribute.
			param = link;
			if(param_arry[0] != "") param += "?" + param_arry[0];
			
			for(int i=1; i<15; i++)
			{		
				if(param_arry[i] != "")
					param += "&" + param_arry[i];
			}

			param_final = param + tag5 + others + tag6;
			return tag1+tag2+param_final;
		}

		/// <summary>
		/// Builds the A100_menu submenu from deviceMenu for the database view's Device entry. Rows
		/// follow the GetMenuItems recipe but use the subMenu class, separator cells of class
		/// seperator, and a hover script that calls showSub. Item div ids are "A" plus (100 * 10 +
		/// row), so row 3 becomes A1003.
		/// </summary>
		public string PrepareDeviceSubMenu()
		{
			string tag1, tag2, tag3, tag4, tag5, tag6, tag7, tag8, tag9, tag10, tag11, tag12, tag13, tag14, tag15;
			string param_final;
			string divStyle1, divStyle2;

			param_final = "";
			tag1 = "<div id=\"A";
			tag2 = "_menu\" class=\"subMenu\">\n" +
				"<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" style=\"BORDER-RIGHT: Gray 1px solid; " +
				"BORDER-TOP: Gray 1px solid; BORDER-LEFT: Gray 1px solid; BORDER-BOTTOM: Gray 1px solid;\">\n";
			
			tag4 = "<tr>";
			tag5 = "<td>";
			tag7 = "<div id=\"A";
			
			// Any browser that does not report "IE" gets the NS class variants. Inactive rows get
			// an onclick that calls clickMenu('true') and are not wrapped in a link.
			if(Request.Browser.Browser != "IE")		// netscape browser
			{
				divStyle1 = "\" class=\"menuitemOffNS\"";
				divStyle2 = "\" onclick=\"clickMenu('true');\" class=\"menuitemDisNS\"";
			}
			else
			{
				divStyle1 = "\" class=\"menuitemOff\"";
				divStyle2 = "\" onclick=\"clickMenu('true');\" class=\"menuitemDis\"";
			}

			tag9 = " onmouseover=\"switchOff(menuLink,'menuitem'); switchOn(this.id,'menuitem'); " +
				"showSub(subMenu);\"";
			tag10 = "onmouseout=\"switchOff(this.id,'menuitem');\"";
			tag11 = ">\n";

			tag13 = "<img runat=\"server\" src=\"";
			tag14 = "\" height=\"15\" width=\"16\" border=\"0\">\n";

			tag15 = "<tr><td class=\"seperator\" height =\"1\" border =\"0\"></td></tr>\n";
			tag12 = "</div>";

			tag6 = "</td>";
			tag8 = "</tr>\n";

			tag3 = "</table></div>\n";

			// Index 100 gives the container id A100_menu, which GetMenuScript lists and the
			// database Device entry's showByMenu call opens.
			int idx = 100;
			param_final = tag1 + idx + tag2;

			for(int i=0; i<deviceMenu.GetLength(0); i++)
			{
				string site, linkEnd;
				string text, imageName;
				string[] textTab;
				string id = "";
				int outsite_link = 0;
				// A zero id marks a separator row and is never passed to UI.Message.
				if(deviceMenu[i,0] == 0)
				{
					site = tag15;
					param_final += site;
				}
				else
				{
					// Only the part of the label before the first tab character is shown; a label
					// without a tab is kept whole.
					text = UI.Message((UI.cMSGID)deviceMenu[i,0]);
					textTab = text.Split((char)9);
					text = textTab[0];

					// Column 1 sets the icon variant, whether PrepareAnchor wraps the div in a
					// link, and which class and handlers the div gets.
					outsite_link = (int)deviceMenu[i,1];
					imageName = tag13 + ImageClass.GetMenuImage(deviceMenu[i,0],(outsite_link==1)) + tag14;
					if((outsite_link == 1))
					{	
                        id = PrepareAnchor(deviceMenu[i,0]);
						linkEnd = "</a>";
					}
					else
					{
						id = "";
						linkEnd = "";
					}
					site = tag4 + tag5 + id + tag7 + (idx*10+i);
				
					if(outsite_link == 1)
						site += divStyle1 + tag9 + tag10 + tag11;
					else
						site += divStyle2 + tag11;

					site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

					site += tag12 + linkEnd + tag6 + tag8;

					param_final += site;
				}
			}
			param_final += tag3;
			return param_final;
		}

		/// <summary>
		/// Returns all the  sub menu items
		/// </summary>
		/// <returns>string containing tabulation of sub menus</returns>
		public string GetMenuItems()
		{
			// Builds the drop-down divs A1_menu, A2_menu, A3_menu, A5_menu and A6_menu in that
			// order, then the device submenu when the database menu renders its Device entry. Each
			// menu uses one row recipe: id 0 gives a separator; any other id gives label, icon and
			// a div id of "A" plus (menu index * 10 + row), wrapped in a PrepareAnchor link only
			// when the row is active.
			string tag1, tag2, tag3, tag4, tag5, tag6, tag7, tag8, tag9, tag10, tag12, tag13, tag14, tag16;
			string file_menu = "", edit_menu = "", view_menu = "", tools_menu = "", help_menu = "";
			string subDeviceMenu = "";
			string param_final;
			string divStyle1, divStyle2;
			string mouseOverEffect, mouseOverEffect1, mouseOverEffect2;

			// PrepareAnchor calls m_App.GetView for some ids, so m_App is taken here before any
			// anchor is built.
			m_App = (Global)Context.ApplicationInstance;

			param_final = "";
			tag1 = "<div id=\"A";
			// The container div calls show on itself on mouseover and clears the bar cells listed
			// in all_highlights on mouseout.
			tag2 = "_menu\" class=\"menu\" onmouseover=\"show(this.id);\" onmouseout=\"switchOff('all_highlights','menuBar');\">\n" +
				"<table cellpadding=\"0\"  cellspacing=\"0\" border=\"0\" style=\"BORDER-RIGHT: Gray 1px solid; " +
				"BORDER-TOP: Gray 1px solid; BORDER-LEFT: Gray 1px solid; BORDER-BOTTOM: Gray 1px solid\">\n";
			
			tag4 = "<tr>";
			tag5 = "<td>";
			tag7 = "<div id=\"A";
			
			if(Request.Browser.Browser != "IE")		// netscape browser
			{
				divStyle1 = "\" class=\"menuitemOffNS\"";
				divStyle2 = "\" onclick=\"clickMenu('true');\" class=\"menuitemDisNS\"";
			}
			else
			{
				divStyle1 = "\" class=\"menuitemOff\"";
				divStyle2 = "\" onclick=\"clickMenu('true');\" class=\"menuitemDis\"";
			}

			// Hover script for active rows: it clears item highlights, calls hideSub(subMenu)
			// twice, highlights this item and keeps the parent drop-down open. The menu index goes
			// between this string and mouseOverEffect2, so the Edit menu's rows get
			// show('A2_menu').
			mouseOverEffect = " onmouseover=\"switchOff(menuLink,'menuitem'); hideSub(subMenu); hideSub(subMenu); " +
				"switchOn(this.id,'menuitem'); show('A";
			mouseOverEffect2 = "_menu');\" onmouseout=\"switchOff(this.id,'menuitem');\"";
			tag10 = ">";

			// Hover script used only by the database Device row: besides keeping A3_menu open it
			// calls showByMenu('A100_menu', this.id), and its onclick sets event.cancelBubble so
			// the click is not passed up to enclosing elements.
			mouseOverEffect1 = "onmouseover=\"switchOff(" +
				"menuLink,'menuitem'); hideSub(subMenu); switchOn(this.id,'menuitem'); show('A";
			tag9 = "_menu'); showByMenu('A100_menu', this.id);\" " +
				"onmouseout=\"switchOff(this.id,'menuitem');\" onclick=\"event.cancelBubble = true;\"";
			
			tag13 = "<img runat=\"server\" src=\"";
			tag14 = "\" height=\"15\" width=\"16\" border=\"0\">";

			tag16 = "<tr><td height =\"1\" border =\"0\" bgcolor=\"Gray\"></td></tr>\n";
			tag12 = "</div>";
			tag6 = "</td>";
			tag8 = "</tr>\n";
			tag3 = "</table></div>\n";

			// Menu index 1 gives the container id A1_menu and item ids A10, A11 and so on, so File
			// row 3 becomes A13.
			int idx = 1;
			file_menu = tag1+idx+tag2;
			for(int i=0; i<fileMenu.GetLength(0); i++)
			{
				string site, linkEnd;
				string text, imageName;
				string[] textTab;
				string id = "";

				if(fileMenu[i,0] == 0)
				{
					site = tag16;
					file_menu += site;
				}
				else
				{
					text = UI.Message((UI.cMSGID)fileMenu[i,0]);
					textTab = text.Split((char)9);
					text = textTab[0];

					bool outsite_link = (fileMenu[i,1]==1) ? true : false;
					
					imageName = tag13 + ImageClass.GetMenuImage(fileMenu[i,0],outsite_link) + tag14;

					if(outsite_link)
					{	
						
						id = PrepareAnchor(fileMenu[i,0]);
						linkEnd = "</a>";

					}
					else
					{
						id = "";
						linkEnd = "";
					}

					// The anchor from PrepareAnchor comes before the item div and is closed after
					// it, so the whole div is the clickable link.
					site = tag4 + tag5 + id + tag7 + (idx*10+i);

					if(outsite_link)
						site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
					else
						site += divStyle2 + tag10;

					
					site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

					site += tag12 + linkEnd + tag6 + tag8;

					file_menu += site;
				}
			}
			file_menu += tag3;

			idx = 2;
			edit_menu = tag1+idx+tag2;
			for(int i=0; i<editMenu.GetLength(0); i++)
			{
				string site, linkEnd;
				string text, imageName;
				string[] textTab;
				string id = "";

				if(editMenu[i,0] == 0)
				{
					site = tag16;
					edit_menu += site;
				}
				else
				{
					text = UI.Message((UI.cMSGID)editMenu[i,0]);
					textTab = text.Split((char)9);
					text = textTab[0];

					bool outsite_link = (editMenu[i,1]==1) ? true : false;
					

					imageName = tag13 + ImageClass.GetMenuImage(editMenu[i,0],outsite_link) + tag14;

					if(outsite_link)
					{	
						id = PrepareAnchor(editMenu[i,0]);

						linkEnd = "</a>";

					}
					else
					{
						id = "";
						linkEnd = "";
					}

					site = tag4 + tag5 + id + tag7 + (idx*10+i);
					if(outsite_link)
						site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
					else
						site += divStyle2 + tag10;

					
					site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

					site += tag12 + linkEnd + tag6 + tag8;

					edit_menu += site;
				}
			}
			edit_menu += tag3;


			// Index 3 is the menu that depends on the view; views without a case here, such as
			// MEDIA and WIZARD, get an A3_menu container with no rows.
			idx = 3;
			view_menu = tag1+idx+tag2;

			switch(ViewName)
			{
				case "BACKUP":
				case "RESTORE":
				case "VERIFY":
				{
					for(int i=0; i<jobMenu.GetLength(0); i++)
					{
						string site, linkEnd;
						string text, imageName;
						string[] textTab;
						string id = "";

						if(jobMenu[i,0] == 0)
						{
							site = tag16;
							view_menu += site;
						}
						else
						{
							text = UI.Message((UI.cMSGID)jobMenu[i,0]);
							textTab = text.Split((char)9);
							text = textTab[0];

							bool outsite_link = (jobMenu[i,1]==1) ? true : false;
						
							imageName = tag13 + ImageClass.GetMenuImage(jobMenu[i,0],outsite_link) + tag14;

							if(outsite_link)
							{
								id = PrepareAnchor(jobMenu[i,0]);

								linkEnd = "</a>";

							}
							else
							{
								id = "";
								linkEnd = "";
							}
							site = tag4 + tag5 + id + tag7 + (idx*10+i);

							if(outsite_link)
							{
								site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
							}
							else
							{
								site += divStyle2 + tag10;
							}

						
							site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

							site += tag12 + linkEnd + tag6 + tag8;

							view_menu += site;

						}
					}
					break;
				}
				case "DEVICE":
				{
					for(int i=0; i<deviceMenu.GetLength(0); i++)
					{
						string site, linkEnd;
						string text, imageName;
						string[] textTab;
						string id = "";

						if(deviceMenu[i,0] == 0)
						{
							site = tag16;
							view_menu += site;
						}
						else
						{
							text = UI.Message((UI.cMSGID)deviceMenu[i,0]);
							textTab = text.Split((char)9);
							text = textTab[0];

							bool outsite_link = (deviceMenu[i,1]==1) ? true : false;
						
							imageName = tag13 + ImageClass.GetMenuImage(deviceMenu[i,0],outsite_link) + tag14;

							if(outsite_link)
							{
								id = PrepareAnchor(deviceMenu[i,0]);

								linkEnd = "</a>";

							}
							else
							{
								id = "";
								linkEnd = "";
							}
							site = tag4 + tag5 + id + tag7 + (idx*10+i);

							if(outsite_link)
							{
								site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
							}
							else
							{
								site += divStyle2 + tag10;
							}

						
							site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

							site += tag12 + linkEnd + tag6 + tag8;

							view_menu += site;

						}
					}
					break;
				}
				case "QUEUE":
				{
					// Same row recipe over queueMenu for the QUEUE view.
					for(int i=0; i<queueMenu.GetLength(0); i++)
					{
						string site, linkEnd;
						string text, imageName;
						string[] textTab;
						string id = "";
						bool outsite_link=false ;
						text = UI.Message((UI.cMSGID)queueMenu[i,0]);
						textTab = text.Split((char)9);
						text = textTab[0];
						outsite_link = (queueMenu[i,1]==1) ? true : false;
					
						imageName = tag13 + ImageClass.GetMenuImage(queueMenu[i,0],outsite_link) + tag14;
						if(queueMenu[i,0] == 0)
						{
							site = tag16;
							view_menu += site;
						}
						else
						{
							if(outsite_link)
							{
								id = PrepareAnchor(queueMenu[i,0]);

								linkEnd = "</a>";

							}
							else
							{
								id = "";
								linkEnd = "";
							}
							site = tag4 + tag5 + id + tag7 + (idx*10+i);

							if(outsite_link)
							{
								site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
							}
							else
							{
								site += divStyle2 + tag10;
							}

						
							site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

							site += tag12 + linkEnd + tag6 + tag8;

							view_menu += site;

						}
					}
					break;
				}
				case "SECURITY":
				{
					for(int i=0; i<securityMenu.GetLength(0); i++)
					{
						string site, linkEnd;
						string text, imageName;
						string[] textTab;
						string id = "";
						bool outsite_link=false ;
					
						outsite_link = (securityMenu[i,1]==1) ? true : false;
						if(securityMenu[i,0] == 0)
						{
							site = tag16;
							view_menu += site;
						}
						else
						{
							text = UI.Message((UI.cMSGID)securityMenu[i,0]);
							textTab = text.Split((char)9);
							text = textTab[0];

							imageName = tag13 + ImageClass.GetMenuImage(securityMenu[i,0],outsite_link) + tag14;

							if(outsite_link)
							{
								id = PrepareAnchor(securityMenu[i,0]);

								linkEnd = "</a>";

							}
							else
							{
								id = "";
								linkEnd = "";
							}
							site = tag4 + tag5 + id + tag7 + (idx*10+i);

							if(outsite_link)
							{
								site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
							}
							else
							{
								site += divStyle2 + tag10;
							}

						
							site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

							site += tag12 + linkEnd + tag6 + tag8;

							view_menu += site;

						}
					}
					break;
				}
				case "DATABASE":
				{
					// Same row recipe over databaseMenu, except the Device entry below.
					for(int i=0; i<databaseMenu.GetLength(0); i++)
					{
						string site, linkEnd = "";
						string text, imageName;
						string[] textTab;
						string id = "";
						bool outsite_link=false ;
					
						outsite_link = (databaseMenu[i,1]==1) ? true : false;
						if(databaseMenu[i,0] == 0)
						{
							site = tag16;
							view_menu += site;
						}
						else
						{
							text = UI.Message((UI.cMSGID)databaseMenu[i,0]);
							textTab = text.Split((char)9);
							text = textTab[0];

							imageName = tag13 + ImageClass.GetMenuImage(databaseMenu[i,0],outsite_link) + tag14;

							// The Device row is never wrapped in an anchor and always gets the
							// active class and the submenu hover, whatever its flag says.
							// Rendering it also builds the device submenu, which is appended after
							// the Help menu.
							if(databaseMenu[i,0] == 459734) // Device
							{
								site = tag4 + tag5 + tag7 + (idx*10+i);

								site += divStyle1 + mouseOverEffect1 + idx + tag9 + tag10;

								site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

								site += tag12 + linkEnd + tag6 + tag8;
								view_menu += site;
								// The submenu is built at row 5, before the 460824 row at row 9
								// can change m_objectId, so device anchors carry the object id
								// that was current when rendering started.
								subDeviceMenu = PrepareDeviceSubMenu();
							}
							else
							{
								if(outsite_link)
								{
									id = PrepareAnchor(databaseMenu[i,0]);

									linkEnd = "</a>";

								}
								else
								{
									id = "";
									linkEnd = "";
								}
								site = tag4 + tag5 + id + tag7 + (idx*10+i);

								if(outsite_link)
								{
									site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
								}
								else
								{
									site += divStyle2 + tag10;
								}

						
								site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";

								site += tag12 + linkEnd + tag6 + tag8;

								view_menu += site;
							}
						}
					}
					break;
				}
			}
			view_menu += tag3;

			// Index 4 is skipped; Tools and Help take 5 and 6, matching the A5 and A6 bar cells
			// that MainMenu renders.
			idx = 5;
			tools_menu = tag1 + idx + tag2;
			
			for(int i=0; i<toolsMenu.GetLength(0); i++)
			{
				string site, linkEnd;
				string text, imageName;
				string [] textTab;
				string id = "";

				if(toolsMenu[i,0] == 0)
				{
					site = tag16;
					tools_menu += site;
				}
				else
				{
					text = UI.Message((UI.cMSGID)toolsMenu[i,0]);
					textTab = text.Split((char)9);
					text = textTab[0];

					bool outsite_link = (toolsMenu[i,1]==1) ? true : false;
					imageName = tag13 + ImageClass.GetMenuImage(toolsMenu[i,0],outsite_link) + tag14;

					if(outsite_link)
					{	
						id = PrepareAnchor(toolsMenu[i,0]);
						linkEnd = "</a>";
					}
					else
					{
						id = "";
						linkEnd = "";
					}
					site = tag4 + tag5 + id + tag7 + (idx*10+i);
					if(outsite_link)
						site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
					else
						site += divStyle2 + tag10;


					site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";
					site += tag12 + linkEnd + tag6 + tag8;
					tools_menu += site;
				}
			}
			tools_menu += tag3;

			idx = 6;
			help_menu = tag1 + idx + tag2;
			for(int i=0; i<helpMenu.GetLength(0); i++)
			{
				string site, linkEnd;
				string text, imageName;
				string [] textTab;
				string id = "";

				if(helpMenu[i,0] == 0)
				{
					site = tag16;
					help_menu += site;
				}
				else
				{
					text = UI.Message((UI.cMSGID)helpMenu[i,0]);
					textTab = text.Split((char)9);
					text = textTab[0];

					bool outsite_link = (helpMenu[i,1]==1) ? true : false;
					

					imageName = tag13 + ImageClass.GetMenuImage(helpMenu[i,0],outsite_link) + tag14;

					if(outsite_link)
					{	
						id = PrepareAnchor(helpMenu[i,0]);
						linkEnd = "</a>";
					}
					else
					{
						id = "";
						linkEnd = "";
					}

					site = tag4 + tag5 + id + tag7 + (idx*10+i);
					if(outsite_link)
						site += divStyle1 + mouseOverEffect + idx + mouseOverEffect2 + tag10;
					else
						site += divStyle2 + tag10;


					site += imageName + "&nbsp;&nbsp;" + text + "&nbsp;&nbsp;";
					site += tag12 + linkEnd + tag6 + tag8;
					help_menu += site;
				}
			}
			help_menu += tag3;

			// The containers are joined in menu index order; subDeviceMenu stays empty unless the
			// DATABASE case rendered the Device row.
			param_final = file_menu + edit_menu + view_menu + tools_menu + help_menu;
			param_final += subDeviceMenu;
			return param_final;
		}

		/// <summary>
		/// Returns the main menu as Script. 
		/// </summary>
		public string GetMainMenu()
		{
			// Returns the string stored by the last MainMenu call, or null if MainMenu has not run
			// yet.
			return mainTable;
		}

		/// <summary>
		/// Sets the view name from the active window or tab
		/// </summary>
		private void GetActiveViewName()
		{
			string msg;
			// Session["ActiveViewTab"] must hold an int index into the PageContainer placeholder's
			// controls, and that control must be a Tabs.Tab_Page, or the casts throw.
			PlaceHolder html_panel = (PlaceHolder)Page.FindControl("PageContainer");
			Tabs.Tab_Page activeTab = (Tabs.Tab_Page)html_panel.Controls[(int)Session["ActiveViewTab"]];
			msg = activeTab.GetTabName();
			// The tab name is compared with each view's message text using a culture-sensitive,
			// case-sensitive comparison. Each match overwrites ViewName, and if nothing matches,
			// ViewName keeps its previous value, which is null on a new control.
			if(String.Compare(UI.Message(UI.cMSGID.MSG_BACKUP_459730), msg) == 0) ViewName = "BACKUP";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_DATABASE_459737), msg) == 0) ViewName = "DATABASE";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_DEVICE_459734), msg) == 0) ViewName = "DEVICE";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_MEDIA_459733), msg) == 0) ViewName = "MEDIA";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_QUEUE_459735), msg) == 0) ViewName = "QUEUE";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_RESTORE_459731), msg) == 0) ViewName = "RESTORE";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_SECURITY_459736), msg) == 0) ViewName = "SECURITY";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_VERIFY_459732), msg) == 0) ViewName = "VERIFY";
			if(String.Compare(UI.Message(UI.cMSGID.MSG_WIZARD_460733), msg) == 0) ViewName = "WIZARD";
		}
		/// <summary>
		/// Chooses which array ActivateMenu updates; the values are used only as case labels there.
		/// </summary>
		private enum MenuType {FileMenu=1, EditMenu=2, JobMenu=3, DeviceMenu=4, 
								  QueueMenu=5, SecurityMenu=6, DatabaseMenu=7, ToolsMenu=8, HelpMenu=9}
		/// <summary>
		/// Raises the active flag of rows in one menu array from the current object's context menu
		/// bytes, its class and ViewName. It never lowers a flag, so a row raised by an earlier
		/// call on the same instance stays active. It returns the status of the bits call.
		/// </summary>
		private uint ActivateMenu(MenuType mn)
		{
			uint status;
			// 128 bytes are given to the bits call; the highest index read below is 28.
			byte[] menuBits = new byte[128];
			bool inJob, inDevice = false, inGlobal;
			
			// A non-zero status returns at once, and no flag is changed.
			status = Dtb.DtbGetContextMenuBits(m_hContext, m_objectId, menuBits);
			if(status != 0)
				return status;

			// inJob, inDevice and inGlobal depend only on m_obj.classId, so m_obj must already be
			// loaded.
			inJob = ((m_obj.classId == Dtb.cDTB_CLASS.cOC_JOB_BACKUP) || 
				(m_obj.classId == Dtb.cDTB_CLASS.cOC_JOB_RESTORE) || 
				(m_obj.classId == Dtb.cDTB_CLASS.cOC_JOB_VERIFY )) ? true : false;
			inDevice = ((m_obj.classId == Dtb.cDTB_CLASS.cOC_DRIVER_DEVICE) || 
						(m_obj.classId == Dtb.cDTB_CLASS.cOC_DRIVER_AUTOLOADER)) ? true : false;
			inGlobal = ((m_obj.classId == Dtb.cDTB_CLASS.cOC_MEDIA)) ? true : false;
			switch(mn)
			{
				case MenuType.FileMenu:
				{
					// File row 2 (458755) becomes active when the object has at least one
					// instance; row 7 (458759) becomes active whenever the object id is not 0.
					if(m_obj.instanceCount > 0)
						fileMenu[2, 1] = 1;

					if(m_objectId != 0)  // not root 
						fileMenu[7, 1] = 1;

					// File row 0 (458754) needs byte 5 in the job and media views, while SECURITY
					// raises it without a check; row 3 (460761) needs a cOC_MEDIA object in the
					// database or media view.
					if((ViewName.Equals("BACKUP") || ViewName.Equals("RESTORE") || ViewName.Equals("VERIFY") || ViewName.Equals("MEDIA")))
						if(menuBits[5] != 0)
							fileMenu[0, 1] = 1;
					if((ViewName.Equals("DATABASE") || ViewName.Equals("MEDIA")))
						if(inGlobal)
							fileMenu[3, 1] = 1;
					if(ViewName.Equals("SECURITY"))
						fileMenu[0, 1] = 1;
                    
					break;
				}
				case MenuType.EditMenu:
				{
					// Edit rows follow bytes: row 0 byte 1, row 3 byte 4, row 4 byte 2, row 5 byte
					// 3. Row 1 is active in every view except WIZARD.
					if(menuBits[1] != 0)
						editMenu[0, 1] = 1;
					if(!ViewName.Equals("WIZARD"))
						editMenu[1, 1] = 1;
					if(menuBits[4] != 0)
						editMenu[3, 1] = 1;
					if(menuBits[2] != 0)
						editMenu[4, 1] = 1;
					if(menuBits[3] != 0)
						editMenu[5, 1] = 1;

					// SECURITY raises rows 0, 1, 4 and 5 whatever the bytes say, while row 3 still
					// follows byte 4.
					if(ViewName.Equals("SECURITY"))
					{
						editMenu[0, 1] = 1;
						editMenu[1, 1] = 1;
						editMenu[4, 1] = 1;
						editMenu[5, 1] = 1;
					}

					break;
				}
				case MenuType.JobMenu:
				{
					// Job rows are raised only for backup, restore or verify job objects: rows 2,
					// 3, 4 and 5 from bytes 14, 7, 13 and 15, row 7 always, and row 9 from byte
					// 16.
					if(inJob)
					{
						if(menuBits[14] != 0)
							jobMenu[2, 1] = 1;

						if(menuBits[7] != 0)
							jobMenu[3, 1] = 1; 

						if(menuBits[13] != 0)
							jobMenu[4, 1] = 1; 
                        
						if(menuBits[15] != 0)
							jobMenu[5, 1] = 1; 
                        
						jobMenu[7, 1] = 1; 

						if(menuBits[16] != 0)
							jobMenu[9, 1] = 1; 
					}
					break;
				}
				case MenuType.DeviceMenu:
				{
					// Device rows are raised only when inDevice is true, each from its own byte
					// between 17 and 28; byte 23 is not read.
					if(inDevice)
					{
						if(menuBits[17] != 0)
							deviceMenu[0, 1] = 1; 

						if(menuBits[18] != 0)
							deviceMenu[1, 1] = 1; 
                        
						if(menuBits[19] != 0)
							deviceMenu[3, 1] = 1; 
                        
						if(menuBits[20] != 0)
							deviceMenu[4, 1] = 1; 
                        
						if(menuBits[21] != 0)
							deviceMenu[6, 1] = 1; 
                        
						if(menuBits[22] != 0)
							deviceMenu[7, 1] = 1; 

						if(menuBits[25] != 0)
							deviceMenu[8, 1] = 1; 
                        
						if(menuBits[26] != 0)
							deviceMenu[10, 1] = 1; 
                        
						if(menuBits[27] != 0)
							deviceMenu[11, 1] = 1; 

						if(menuBits[28] != 0)
							deviceMenu[12, 1] = 1; 
                        
						if(menuBits[24] != 0)
							deviceMenu[13, 1] = 1; 

					}
					break;
				}
				case MenuType.QueueMenu:
				{
					// Queue rows use the same bytes as the job rows but skip the job class check;
					// row 5 (460784) is always raised.
					if(menuBits[14] != 0)
						queueMenu[0, 1] = 1; 

					if(menuBits[7] != 0)
						queueMenu[1, 1] = 1; 
                        
					if(menuBits[13] != 0)
						queueMenu[2, 1] = 1; 
                        
					if(menuBits[15] != 0)
						queueMenu[3, 1] = 1; 
                        
					queueMenu[5, 1] = 1;

					if(menuBits[16] != 0)
						queueMenu[7, 1] = 1; 

					break;
				}
				case MenuType.SecurityMenu:
				{
					if(m_obj.classId == Dtb.cDTB_CLASS.cOC_USER)
						securityMenu[0, 1] = 1; 

					break;
				}
				case MenuType.DatabaseMenu:
				{
					// In the database view, rows 0 to 3 and 11 follow the job bytes for job
					// objects.
					if(inJob)
					{
						if(menuBits[14] != 0)
							databaseMenu[0, 1] = 1; 

						if(menuBits[7] != 0)
							databaseMenu[1, 1] = 1; 
                        
						if(menuBits[13] != 0)
							databaseMenu[2, 1] = 1; 
                        
						if(menuBits[15] != 0)
							databaseMenu[3, 1] = 1; 
                        
						if(menuBits[16] != 0)
							databaseMenu[11, 1] = 1; 
					}
					// The database view also raises deviceMenu rows, because its Device entry
					// shows deviceMenu as the A100 submenu; the byte-to-row mapping matches the
					// DeviceMenu case.
					if(inDevice)
					{
						if(menuBits[17] != 0)
							deviceMenu[0, 1] = 1; 

						if(menuBits[18] != 0)
							deviceMenu[1, 1] = 1; 

						if(menuBits[19] != 0)
							deviceMenu[3, 1] = 1; 
                        
						if(menuBits[20] != 0)
							deviceMenu[4, 1] = 1; 
                        
						if(menuBits[21] != 0)
							deviceMenu[6, 1] = 1; 
                        
						if(menuBits[22] != 0)
							deviceMenu[7, 1] = 1; 

						if(menuBits[25] != 0)
							deviceMenu[8, 1] = 1; 
                        
						if(menuBits[26] != 0)
							deviceMenu[10, 1] = 1; 
                        
						if(menuBits[27] != 0)
							deviceMenu[11, 1] = 1; 

						if(menuBits[28] != 0)
							deviceMenu[12, 1] = 1; 
                        
						if(menuBits[24] != 0)
							deviceMenu[13, 1] = 1; 

					}
					// Database row 7 (458835) is raised for cOC_USER objects.
					if(m_obj.classId == Dtb.cDTB_CLASS.cOC_USER)
						databaseMenu[7, 1] = 1;

					break;
				}
			}
			return status;
		}

		/// <summary>
		/// Load Object with specified hContext and Object ID
		/// </summary>
		public void LoadObject(uint hContext, uint objectId)
		{
			// Stores the handle and id in fields and in ViewState, reads the view, loads the
			// object and raises the File, Edit and view-specific flags. MenuBar_PreRender reads
			// the ViewState values back to repeat this when the view has not changed.
			m_hContext = hContext;
			m_objectId = objectId;
			// A new object is created before DtbGetObject fills it, so ActivateMenu always has a
			// non-null m_obj to read.
			m_obj = new Dtb.cDTB_OBJECT();
			this.ViewState["hContext"] = hContext;
			this.ViewState["objectId"] = objectId;
			m_App = (Global)Context.ApplicationInstance;

			// GetActiveViewName must run before the ActivateMenu calls and the switch below, since
			// both branch on ViewName.
			GetActiveViewName();
			this.ViewState["view"] = ViewName;

			uint status = Dtb.DtbGetObject(m_hContext, m_objectId, 0, m_obj);
			// Activate common menus
			ActivateMenu(MenuType.FileMenu);
			ActivateMenu(MenuType.EditMenu);
			// MEDIA, WIZARD and any unmatched view have no case, so only File and Edit are
			// activated for them.
			switch(ViewName)
			{
				case "BACKUP":
				case "RESTORE":
				case "VERIFY":
				{
					ActivateMenu(MenuType.JobMenu);
					break;
				}
				case "DEVICE":
				{
					ActivateMenu(MenuType.DeviceMenu);
					break;
				}
				case "QUEUE":
				{
					ActivateMenu(MenuType.QueueMenu);
					break;
				}
				case "SECURITY":
				{
					ActivateMenu(MenuType.SecurityMenu);
					break;
				}
				case "DATABASE":
				{
					ActivateMenu(MenuType.DatabaseMenu);
					break;
				}
			}
		}

		/// <summary>
		/// create main menu table to insert into webpage
		/// </summary>
		public void MainMenu()
		{
			// Builds the top bar table with cells A1, A2, an optional A3 whose label depends on
			// the view, A5 and A6, and stores it in mainTable. Each cell's onclick calls
			// showByLink with its own drop-down id.
			string tem1, tag1, tag2, tag3;
			string newMM = "";
			string divStyle;
			
			// Any browser that does not report "IE" gets the NS bar class.
			if(Request.Browser.Browser != "IE")	divStyle = "menuBarOffNS";
			else divStyle = "menuBarOff";
			
			tag1 = "\n<table cellpadding=\"0\" cellspacing=\"0\" width=\"100%\" style=\"BORDER-RIGHT: Gray 1px solid; BORDER-TOP: Gray 1px solid; " +
				"BORDER-LEFT: Gray 1px solid; BORDER-BOTTOM: Gray 1px solid; FONT-SIZE: 10pt\">\n" +
				"<tr><td class=\"menuCell\">\n" +
				"<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\">\n" +
				"<tr>";
			
			tag3 = "</tr>\n</table>\n</td></tr>\n</table>\n";

			string text = UI.Message(UI.cMSGID.MSG_FILE_458753);
			tem1 = "<td nowrap><div id=\"A1\" class=\"" + divStyle + 
				"\" onclick=\"clickMenu('true');showByLink('A1_menu',this.id,'menubar')\" " +
				"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
				"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
				text + "&nbsp;&nbsp;</div></td>";
			newMM += tem1;
		
			text = UI.Message(UI.cMSGID.MSG_EDIT_458762);
			tem1 = "<td nowrap><div id=\"A2\" class=\"" + divStyle + 
				"\" onclick=\"clickMenu('true');showByLink('A2_menu',this.id,'menubar')\" " +
				"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
				"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
				text + "&nbsp;&nbsp;</div></td>";
			newMM += tem1;
		
			// ViewName is read again here, so the A3 cell follows the tab that is active now.
			GetActiveViewName();
			switch(ViewName)
			{
				case "BACKUP":
				case "RESTORE":
				case "VERIFY":
				{
					text = UI.Message(UI.cMSGID.MSG_BACKUP_458801);
					tem1 = "<td nowrap><div id=\"A3\" class=\"" + divStyle + 
						"\" onclick=\"clickMenu('true');showByLink('A3_menu',this.id,'menubar')\" " +
						"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
						"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
						text + "&nbsp;&nbsp;</div></td>";
					break;
				}
				case "DATABASE":
				{
					text = UI.Message(UI.cMSGID.MSG_DATABASE_458821);
					tem1 = "<td nowrap><div id=\"A3\" class=\"" + divStyle + 
						"\" onclick=\"clickMenu('true');showByLink('A3_menu',this.id,'menubar')\" " +
						"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
						"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
						text + "&nbsp;&nbsp;</div></td>";
					break;
				}
				case "DEVICE":
				{
					text = UI.Message(UI.cMSGID.MSG_DEVICE_458822);
					tem1 = "<td nowrap><div id=\"A3\" class=\"" + divStyle + 
						"\" onclick=\"clickMenu('true');showByLink('A3_menu',this.id,'menubar')\" " +
						"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
						"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
						text + "&nbsp;&nbsp;</div></td>";
					break;
				}
				case "QUEUE":
				{
					text = UI.Message(UI.cMSGID.MSG_JOBS_458820);
					tem1 = "<td nowrap><div id=\"A3\" class=\"" + divStyle + 
						"\" onclick=\"clickMenu('true');showByLink('A3_menu',this.id,'menubar')\" " +
						"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
						"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
						text + "&nbsp;&nbsp;</div></td>";
					break;
				}
				case "SECURITY":
				{
					text = UI.Message(UI.cMSGID.MSG_GLOBAL_458834);
					tem1 = "<td nowrap><div id=\"A3\" class=\"" + divStyle + 
						"\" onclick=\"clickMenu('true');showByLink('A3_menu',this.id,'menubar')\" " +
						"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
						"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
						text + "&nbsp;&nbsp;</div></td>";
					break;				
				}

				// MEDIA, WIZARD and any unmatched view, including a null ViewName, get no A3 cell,
				// which matches the arrays GetMenuScript emits for them.
				default:
				{
					tem1 = "";
					break;
				}
			}
			newMM += tem1;

			text = UI.Message(UI.cMSGID.MSG_TOOLS_458770);
			tem1 = "<td nowrap><div id=\"A5\" class=\"" + divStyle + 
				"\" onclick=\"clickMenu('true');showByLink('A5_menu',this.id,'menubar')\" " +
				"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
				"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
				text + "&nbsp;&nbsp;</div></td>";
			
			newMM += tem1;

			text = UI.Message(UI.cMSGID.MSG_HELP_458795);
			tem1 = "<td nowrap><div id=\"A6\" class=\"" + divStyle + 
				"\" onclick=\"clickMenu('true');showByLink('A6_menu',this.id,'menubar')\" " +
				"onmouseover=\"menuHighlight(this.id,'menubar')\" " +
				"onmouseout=\"clickMenu('false');menuHighlight(this.id,'menubar')\">&nbsp;&nbsp;" +
				text + "&nbsp;&nbsp;</div></td>";
			
			newMM += tem1;

			mainTable = tag1 + newMM + tag3;
		}

		/// <summary>
		/// Attached to Load but has no body; menu state is built in LoadObject and
		/// MenuBar_PreRender.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// InitializeComponent attaches Page_Load and MenuBar_PreRender before the base
		/// initialisation runs.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.MenuBar_PreRender);

		}

		/// <summary>
		/// Runs before rendering: it refreshes ViewName, reloads the object from ViewState when it
		/// was saved for the same view, and then builds the bar.
		/// </summary>
		private void MenuBar_PreRender(object sender, System.EventArgs e)
		{
			GetActiveViewName();
			// Equals is true only when the stored value is a string equal to ViewName; when the
			// tab has changed, no object is loaded and the menu arrays keep the flags they already
			// have.
			if(this.ViewState["view"] != null && ViewName.Equals(this.ViewState["view"]))
			{
				if(this.ViewState["objectId"] != null && this.ViewState["hContext"] != null)
				{
					// The ids were stored as uint and are parsed back from their text form before
					// LoadObject writes them again.
					m_objectId = uint.Parse(this.ViewState["objectId"].ToString());
					m_hContext = uint.Parse(this.ViewState["hContext"].ToString());
					LoadObject(m_hContext, m_objectId);
				}
			}
			// MainMenu runs whether or not an object was loaded, so mainTable is set on every
			// PreRender.
			MainMenu();
		}

	}
}
