/*
 * Builds a server-side toolbar for one object in a named view and turns toolbar clicks into
 * actions. On the first request Page_Load resolves ViewName to a context handle through the Global
 * application object and calls LoadObject. LoadObject fetches the object, adds a name label, adds
 * button sections chosen by ViewName, and saves the object id and name in ViewState.
 * AddToolbarSection enables each button from the object's class id and from the context-menu bytes
 * returned by Dtb. ToolBar_ButtonClick reads the object id back from ViewState, then either calls
 * Dtb directly or builds a popup-window argument string, and finally calls LoadObject again so the
 * toolbar is rebuilt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
namespace Backup.Components
{
	/// <summary>
	/// Abstract user control. LoadObject must run before AddToolbarSection, because the sections
	/// read m_obj, m_hContext and m_objectId, which LoadObject sets.
	/// </summary>
	public  abstract class Toolbar : System.Web.UI.UserControl
	{
		/// <summary>
		/// Set in Page_Load from the current application instance. The click handler also uses it,
		/// so it relies on Page_Load having run earlier in the same request.
		/// </summary>
		Global App;
		/// <summary>
		/// Receives every button, separator and label. LoadObject clears it before each rebuild,
		/// and its ButtonClick event is wired in InitializeComponent.
		/// </summary>
		protected Microsoft.Web.UI.WebControls.Toolbar ToolbarControl;
		public ComboView ComboView;
		/// <summary>
		/// Object loaded on the first, non-postback request; the click handler takes the object id
		/// from ViewState instead.
		/// </summary>
		public uint ViewRootObjectId=0;
		/// <summary>
		/// Selects the Dtb context through App.GetView and decides which sections LoadObject adds.
		/// It also decides which wizard and help page apply, and supplies the view parameter of
		/// most popup URLs.
		/// </summary>
		public string ViewName;
		/// <summary>
		/// Context handle and object id from the last LoadObject call; AddToolbarSection queries
		/// the menu bytes with them. They are plain fields, so on a postback they hold their
		/// initial zero until LoadObject runs again.
		/// </summary>
		protected uint m_hContext=0;
		protected uint m_objectId=0;
		/// <summary>
		/// Copied into ViewState on the first request; the filter button falls back to it when the
		/// request carries no objectId.
		/// </summary>
		public uint               m_jobObjectId;
		/// <summary>
		/// Filled by LoadObject. Its classId, name and instanceCount drive button enabling, the
		/// label text and the instance button.
		/// </summary>
		public     Dtb.cDTB_OBJECT m_obj;
		/// <summary>
		/// Button ids. AddButton turns each id into the button's ID string, and the click handler
		/// parses it back with int.Parse. Ids 1 to 28 also index ToolTips and ToolBarIcons at id-1.
		/// Ids from 50 up have no table entry, so their callers always pass the image and tooltip
		/// explicitly.
		/// </summary>
		const int                 TB_COPY=1;
		const int                 TB_INSERT = 2;
    const int                 TB_DELETE = 3;
    const int                 TB_PROPERTIES = 4;
    const int                 TB_RENAME = 5;
    const int                 TB_MOVE = 6;
    const int                 TB_CONTINUE = 7;
    const int                 TB_START = 8;
    const int                 TB_RESET = 9;
    const int                 TB_UNLOAD = 10;
    const int                 TB_PAUSE = 11;
    const int                 TB_RUN = 12;
    const int                 TB_STOP = 13;
    const int                 TB_STATUS = 14;
    const int                 TB_REWIND = 15;
    const int                 TB_ERASE_SHORT = 16;
    const int                 TB_FORMAT = 17;
    const int                 TB_IDENTIFY = 18;
    const int                 TB_EJECT_MEDIA = 19;
    const int                 TB_EJECT_MAG = 20;
    const int                 TB_RETENSION = 21;
    const int                 TB_ERASE_LONG = 22;
    const int                 TB_INLOADER = 23;
    const int                 TB_IMPORT = 24;
    const int                 TB_RSTDB = 25;
    const int                 TB_CLEAN = 26;
    const int                 TB_PASSWORD = 27;
    const int                 TB_INSTANCE = 28;
    const int                 TB_OBDR = 29;
    const int                 TB_UNCHECK = 30;
    const int                 TB_MEDIA_CONTENT = 31;
    const int                 TB_FILTER = 50;
    const int                 TB_FIND = 51;
    const int                 TB_LARGE = 52;
    const int                 TB_SMALL = 53;
    const int                 TB_LIST = 54;
    const int                 TB_DETAILS = 55;
    const int                 TB_SCHEDULE = 56;
    const int                 TB_VIEW_LOG = 57;
    const int                 TB_VIEW_INST = 58;
    const int                 TB_PRINT_INST = 59;
    const int                 TB_WIZARD = 60;
    const int                 TB_HELP = 61;
    const int                 TB_QUERY = 62;

    const int                 TWERR_MEDIA_NOT_FOUND = 54;  // media not found

		/// <summary>
		/// Tooltip per button id, read at index id-1 (TB_COPY is index 0). There are 28 entries, so
		/// only ids 1 to 28 are valid here.
		/// </summary>
		string   [] ToolTips = {
      UI.Message( (UI.cMSGID)460034 ),
      UI.Message( (UI.cMSGID)459524 ),
      UI.Message( (UI.cMSGID)460037 ),
      UI.Message( (UI.cMSGID)460060 ),
      UI.Message( (UI.cMSGID)460038 ),
      UI.Message( (UI.cMSGID)460036 ),
      UI.Message( (UI.cMSGID)460043 ),
      UI.Message( (UI.cMSGID)460040 ),
      UI.Message( (UI.cMSGID)460044 ),
      UI.Message( (UI.cMSGID)460045 ),
      UI.Message( (UI.cMSGID)460042 ),
      UI.Message( (UI.cMSGID)460039 ),
      UI.Message( (UI.cMSGID)460041 ),
      UI.Message( (UI.cMSGID)460057 ),
      UI.Message( (UI.cMSGID)460048 ),
      UI.Message( (UI.cMSGID)458827 ),
      UI.Message( (UI.cMSGID)458829 ),
      UI.Message( (UI.cMSGID)458833 ),
      UI.Message( (UI.cMSGID)460046 ),
      UI.Message( (UI.cMSGID)460047 ),
      UI.Message( (UI.cMSGID)460049 ),
      UI.Message( (UI.cMSGID)460051 ),
      UI.Message( (UI.cMSGID)460053 ),
      UI.Message( (UI.cMSGID)460053 ),
      UI.Message( (UI.cMSGID)460054 ),
      UI.Message( (UI.cMSGID)460055 ),
      UI.Message( (UI.cMSGID)460058 ),
      UI.Message( (UI.cMSGID)460059 )
		};

		/// <summary>
		/// Icon per button id, with the same id-1 indexing and 28 entries as ToolTips. Only
		/// CheckAddButton reads it; AddButton callers pass their own image.
		/// </summary>
		string [] ToolBarIcons = {
			"Images/button_1.gif", 
			"Images/button_1.gif", 
			"Images/button_3.gif", 
			"Images/button_4.gif", 
			"Images/button_1.gif", 
			"Images/button_18.gif", 
			"Images/button_18.gif", 
			"Images/button_18.gif", 
			"Images/button_18.gif", 
			"Images/button_18.gif", 
			"Images/button_18.gif", 
			"Images/button_11.gif",
			"Images/button_12.gif",
			"Images/button_18.gif",
			"Images/button_14.gif",
			"Images/button_15.gif",
			"Images/button_16.gif",
			"Images/button_17.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/button_18.gif",
			"Images/Instance.gif"
		};

		/// <summary>
		/// Adds an enabled-by-default button whose icon and tooltip both come from the tables at
		/// buttonId-1. An id above 28 or below 1 throws IndexOutOfRangeException.
		/// </summary>
		private void CheckAddButton(byte[] menuBits, int buttonId, uint bit)
    {
        Microsoft.Web.UI.WebControls.ToolbarButton button = new Microsoft.Web.UI.WebControls.ToolbarButton();
			  button.ImageUrl = ToolBarIcons[buttonId-1];
			  button.ID       = buttonId.ToString();
			  button.ToolTip  = ToolTips[buttonId-1];

        ToolbarControl.Items.Add(button);
    }

		/// <summary>
		/// Appends one button, so the order of AddButton calls is the left-to-right order on the
		/// toolbar. A disabled button is still added, only with Enabled false.
		/// </summary>
		private void AddButton(string imageUrl,int buttonId, string toolTip, bool enabled)
		{
			Microsoft.Web.UI.WebControls.ToolbarButton button = new Microsoft.Web.UI.WebControls.ToolbarButton();
			button.ImageUrl = imageUrl;
			button.ID       = buttonId.ToString();
			button.ToolTip  = toolTip;
			button.Enabled  = enabled;
			ToolbarControl.Items.Add(button);
		}

		/// <summary>
		/// Rebuilds the toolbar from scratch for one object. Items are cleared first, so repeated
		/// calls (from Page_Load, then after each click) don't stack duplicate buttons.
		/// </summary>
		public void LoadObject(uint hContext, uint objectId)
		{
			ToolbarControl.Items.Clear();
			m_hContext = hContext;
			m_objectId = objectId;
			m_obj   = new Dtb.cDTB_OBJECT();
			// Must come before AddLabel and AddToolbarSection, which read m_obj fields.
			uint rc = Dtb.DtbGetObject(m_hContext,m_objectId,0,m_obj);

			AddLabel( hContext, objectId );

			// Each view gets a fixed mix of sections. A view not listed here, such as WIZARD, gets
			// only the label and the Help section added below.
			switch (ViewName)
			{
				case "BACKUP":
				case "RESTORE":
				case "VERIFY":
					AddToolbarSection(ToolbarType.ObjectOptions);
					AddToolbarSection(ToolbarType.JobOptions);
					AddToolbarSection(ToolbarType.Wizard);
					break;
				case "SELECT_BACKUP":
				case "SELECT_RESTORE":
				case "SELECT_VERIFY":
					AddToolbarSection(ToolbarType.Selection);
					break;
				case "MEDIA":
					AddToolbarSection(ToolbarType.ObjectOptions);
					break;
				// DEVICE and QUEUE add their own separator and an always-enabled Properties button
				// first. Their section buttons follow after the separator that AddToolbarSection
				// adds.
				case "DEVICE":
					AddSeparator();
					AddButton("Images/button_4.gif",TB_PROPERTIES, ToolTips[TB_PROPERTIES-1],true);
					AddToolbarSection(ToolbarType.DeviceOptions);
					break;
				case "QUEUE":
					AddSeparator();
					AddButton("Images/button_4.gif",TB_PROPERTIES, ToolTips[TB_PROPERTIES-1],true);
					AddToolbarSection(ToolbarType.LogOptions);
					AddToolbarSection(ToolbarType.JobOptions);
					break;
				// SECURITY adds Insert, Delete and Properties directly, always enabled, without
				// consulting the menu bytes or the class id.
				case "SECURITY":
					AddSeparator();
					AddButton("Images/newobject.gif",TB_INSERT,      ToolTips[TB_INSERT-1],true);
					AddButton("Images/button_3.gif", TB_DELETE,      ToolTips[TB_DELETE-1],true);
					AddButton("Images/button_4.gif", TB_PROPERTIES,  ToolTips[TB_PROPERTIES-1],true);
					break;
				case "DATABASE":
					AddToolbarSection(ToolbarType.ObjectOptions);
					string tmpString = UI.Message( (UI.cMSGID)460824 );

					// Only the text before the first tab of the message becomes the Query tooltip.
					string [] toks  = tmpString.Split('\t');
					AddButton("Images/button_6.gif",TB_QUERY,toks[0],true);

					AddToolbarSection(ToolbarType.JobOptions);
					AddToolbarSection(ToolbarType.DeviceOptions);
					break;
			}

			// Help is added for every view, always as the last section.
			AddToolbarSection(ToolbarType.Help);
			// Saved for the click handler, which runs on a postback where m_objectId has not been
			// set.
			this.ViewState["objectId"] = objectId;
			this.ViewState["objectName"] = m_obj.name;
		}

		/// <summary>
		/// Runs on every request but builds the toolbar only on the first one; on postbacks the
		/// click handler rebuilds it. When ViewName has no context (handle 0), nothing is built and
		/// jobObjectId is not saved.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			uint           hContext = 0;

			App = (Global)Context.ApplicationInstance;
			hContext = App.GetView(ViewName);

			if (hContext==0) return;

			if (!IsPostBack) 
			{
				this.ViewState["jobObjectId"] = m_jobObjectId;
				LoadObject(hContext, ViewRootObjectId );
			}
		}

		// handle the toolbar click
		private void ToolBar_ButtonClick(object sender, System.EventArgs e)
		{
			Microsoft.Web.UI.WebControls.ToolbarButton button = (Microsoft.Web.UI.WebControls.ToolbarButton)sender;
			// Only the first two slots are used, for the view and objectId query parameters of the
			// insert popup.
			string [] parms = new string[TB_UNLOAD];
			string    file = "", rest = "";
			string    popupWindow = "";
			// Button IDs are the decimal TB_ constants set by AddButton, so int.Parse recovers the
			// constant.
			int       id = int.Parse( button.ID );
			uint      objectId = 0;
			uint      hContext = 0;
			uint      rc = 0;

			// Unboxed as uint, which matches the uint that LoadObject stored.
			objectId = (uint)ViewState["objectId"];
			hContext  = App.GetView( ViewName );

			// Without a context, no action runs and the toolbar is not rebuilt.
			if (hContext==0) return;

			// The checks below are independent ifs, and each id matches at most one of them. Most
			// popup strings are three single-quoted arguments: URL, window name and window
			// features.
			if (id == TB_PROPERTIES) 
			{
				// The window name includes the object id, so properties of different objects get
				// different window names.
				popupWindow = "'Page_Properties.aspx?view=" + ViewName +
					"&objectId="+objectId + "','Properties_" + objectId +
					"','height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes'"; 
			}

			if (id == TB_DELETE) 
			{
				popupWindow = "'Page_Confirm.aspx?view=" + ViewName +
					"&objectId=" + objectId +
					"&action=" + UI.Message((UI.cMSGID)460037) + 
					"', 'DELETE', 'height=400,width=450,alwaysRaised=yes,scrollbars=yes,resizable=yes'"; 
			}

			if (id == TB_COPY)
			{
				popupWindow = "Page_Confirm.aspx?view=" + ViewName +
					"&objectId=" + objectId +
					"&action=" + UI.Message((UI.cMSGID)460034) + 
					"', 'COPY', 'height=400,width=450,alwaysRaised=yes,scrollbars=yes,resizable=yes'";
			}

			if (id == TB_INSERT)
			{
				file    = "Page_NewObject.aspx";

				// From SECURITY, new objects are created under the DATABASE view with a fixed
				// object id instead of the current one.
				if (ViewName == "SECURITY" )
				{
                     parms[0] = "view=DATABASE";
                     parms[1] = "objectId="+4294967293u;
				}
				else
				{
                     parms[0] = "view="   +ViewName;
                     parms[1] = "objectId="+objectId;
				}
				rest    = "','NEWOBJECT', 'height=350,width=400,alwaysRaised=yes,resizable=yes";
				// For example, view BACKUP and object 12 give
				// 'Page_NewObject.aspx?view=BACKUP&objectId=12','NEWOBJECT',
				// 'height=350,width=400,alwaysRaised=yes,resizable=yes'.
				popupWindow = "'"+file+"?"+parms[0]+"&"+parms[1]+rest+"'";
			}

			if (id == TB_RENAME)
			{
				// Response.Redirect with true ends the response, so nothing after it runs for a
				// rename, including the toolbar rebuild.
				Response.Redirect("Page_Device.aspx?view=" + ViewName + "&objectId=" + objectId + "&action=" + UI.Message( (UI.cMSGID)460038 ), true);
			}

			if (id == TB_MOVE) 
			{
				popupWindow = "'Page_Confirm.aspx?view=" + ViewName +
					"&objectId=" + objectId +
					"&action=" + UI.Message((UI.cMSGID)460036) + 
					"', 'MOVE', 'height=400,width=450,alwaysRaised=yes,scrollbars=yes,resizable=yes'"; 
			}

			if (id == TB_CONTINUE)
			{
				rc = Dtb.DtbContinueObject(hContext,objectId);
			}

			if (id == TB_PAUSE)
			{
				// Pause and Stop act on the object directly and pass the return code to App.Check.
				// No popup opens for them, but the rebuild at the end reads fresh menu bytes.
				rc = Dtb.DtbPauseObject(hContext,objectId);
				App.Check(rc);
			}

			if (id == TB_START || id == TB_RUN)
			{
				// Start and Run do not run anything here. They open a yes/no page and pass it
				// message id 460295.
				popupWindow = "'Page_YesNo.aspx?view=" + ViewName +
					"&objectId=" + objectId + 
					"&messageId=" + ((uint)460295).ToString()   +
					"','Run','scrollbars=yes,alwaysRaised=yes,height=300,width=400,resizable=yes'";
			}

			if (id == TB_STOP)
			{
				rc = Dtb.DtbStopObject(hContext,objectId,0);
				App.Check(rc);
			}

			if (id == TB_STATUS)
			{
				popupWindow = "'Page_JobStatus.aspx?view="+ ViewName + "&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460057 ) +
					"','Rewind','scrollbars=yes,alwaysRaised=yes,height=525,width=625,resizable=yes'";
			}

			if (id == TB_REWIND)
			{
				// These device actions all open Page_Device.aspx with view DEVICE, whatever
				// ViewName is. The localized action text goes into the query string.
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460048 )  +
					"','Rewind','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_ERASE_SHORT)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460050 )  +
					"','EraseShort','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_FORMAT)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460052 )  +
					"','Format','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_IDENTIFY)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460056 )  +
					"','Identify" + objectId + "','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_EJECT_MEDIA)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460046 ) +
					"','EjectMedia','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_EJECT_MAG)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460047 ) +
					"','EjectMag','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_RETENSION)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460049 )  +
					"','Retension','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_ERASE_LONG)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460051 ) +
					"','EraseLong','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
			}

			if (id == TB_IMPORT)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460053 )  +
					"','Import','scrollbars=yes,alwaysRaised=yes, resizable=yes,height=525,width=550'";
			}

			if (id == TB_RSTDB)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + m_objectId +
					"&action=" + UI.Message( (UI.cMSGID)460054 ) +
					"','Properties','scrollbars=yes,alwaysRaised=yes,height=525,width=550,resizable=yes'";
			}

			if (id == TB_CLEAN)
			{
				popupWindow = "'Page_Device.aspx?view=DEVICE&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460055 )  +
					"','Properties','scrollbars=yes,alwaysRaised=yes,height=525,width=550'";
			}

			if (id == TB_PASSWORD)
			{
				// Unlike the device actions above, the password page keeps the current ViewName.
				popupWindow = "'Page_Device.aspx?view=" + ViewName + "&objectId=" + objectId +
					"&action=" + UI.Message( (UI.cMSGID)460058 ) +
					"','Properties','scrollbars=yes,alwaysRaised=yes,height=525,width=550'";
			}

			if (id == TB_INSTANCE)
			{
				// Defaults to the view's context. If Session holds a selection context, the object
				// is looked up there instead, and browseOnly becomes true when either of the two
				// tested flag bits is set on it.
				uint hTmpContext = hContext;
				bool	 browse = false;
				if (Session["SelectContext"]!=null) 
				{
					hTmpContext = (uint)Session["SelectContext"];
					Dtb.cDTB_OBJECT theSelection = new Dtb.cDTB_OBJECT();
					rc = Dtb.DtbGetObject(hTmpContext,objectId,0,theSelection);
					if ((theSelection.flags & 16777216u)!=0 ||
						(theSelection.flags & 33554432u)!=0)
						browse = true;
				}
				// Bring up the image select page
				popupWindow = "'Page_Instances.aspx?view="+ViewName+"&objectId=" + objectId + "&hContext=" + hTmpContext +
					"&browseOnly=" + browse +
					"','Properties','scrollbars=yes,alwaysRaised=yes,height=400,width=600,resizable=yes'";
			}

			if (id == TB_MEDIA_CONTENT)
			{
				string action      = UI.Message( (UI.cMSGID)460761 ); 
				// Media contents uses wizard 8, and the localized title is appended to the URL as
				// it stands.
				int wizardId = 8;
				popupWindow = "'Page_Wizard.aspx?WizardId=" + wizardId.ToString() + "&WizardTitle=" + action + "','','height=520, width=650, scrollbars=yes, resizable=yes'";
			}
    
			if (id == TB_FILTER )
			{
				// The object id comes from the request's objectId when present, otherwise from the
				// jobObjectId saved on the first load. With neither, the handler returns before
				// any popup or rebuild. A non-numeric request value makes uint.Parse throw.
				if (Request["objectId"]!=null) 			      Session["objectId"] = uint.Parse(Request["objectId"]);
				else  if (ViewState["jobObjectId"]!=null)   Session["objectId"] = (uint)ViewState["jobObjectId"];
				else   return;
    
				// The filter popup URL carries no parameters; the object, context and view are
				// handed over in Session instead.
				Session["hContext"] = hContext;

				Session["view"]     = ViewName;
				popupWindow = "'Page_Filters.aspx','FILTERS'," +
					"'height=600,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes'";
			}

			if (id == TB_SCHEDULE)
			{
				// The schedule and log buttons both open the properties page, each passing its own
				// fixed activeTab value.
				popupWindow = "'Page_Properties.aspx?view="+ViewName+"&objectId=" + objectId + 
					"&activeTab=" + 16777261u + 
					"','Properties','height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes'";
			}

			if (id == TB_VIEW_LOG)
			{
				popupWindow = "'Page_Properties.aspx?view="+ViewName+"&objectId=" + objectId + 
					"&activeTab=" + 16777219u + 
					"','Properties','height=525,width=750,alwaysRaised=yes,scrollbars=yes,resizable=yes'";
			}

			if (id == TB_VIEW_INST)
			{
				popupWindow = "'Page_Instruction_Logs.aspx'," +
					"'Instructions','height=650,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes'";
			}

			if (id == TB_WIZARD)
			{
				// Only BACKUP, RESTORE and VERIFY map to a wizard (5, 6 and 7). Any other view
				// leaves wizardId at 0, so no popup opens.
				int wizardId = 0;
				string  action = "";

				if (ViewName.Equals("BACKUP"))
				{
					wizardId = 5;
					action   = UI.Message( (UI.cMSGID)460758 );
				}
				else if (ViewName.Equals("RESTORE"))
				{
					wizardId = 6;
					action   = UI.Message( (UI.cMSGID)460759 );
				}
				else if (ViewName.Equals("VERIFY"))
				{
					wizardId = 7;
					action   = UI.Message( (UI.cMSGID)460760 );
				}

				if (wizardId != 0)
					popupWindow = "'Page_Wizard.aspx?WizardId=" + wizardId.ToString() + "&WizardTitle=" + action + "','','height=480,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes'";
			}

			if (id == TB_HELP)
			{
        string helpId = "";
				// Maps the view to a help page id. Views not listed, such as SELECT_BACKUP, fall
				// through to "index".
				switch (ViewName)
				{
				  case "WIZARD":   helpId = "01496"; break;
					case "BACKUP":   helpId = "01078"; break;
					case "RESTORE":  helpId = "01080"; break;
					case "VERIFY":   helpId = "01081"; break;
					case "MEDIA":    helpId = "01082"; break;
					case "DEVICE":   helpId = "01079"; break;
					case "QUEUE":    helpId = "01084"; break;
					case "SECURITY": helpId = "01085"; break;
					case "DATABASE": helpId = "01083"; break;
					default: helpId = "index"; break;
				}
				popupWindow = "'Page_Help.aspx?helpId=" + helpId + 
					"','Help','width=600,height=650,scrollbars=true,alwaysRaised=yes,resizable=yes'";
			}
			if (id == TB_QUERY)
			{
				// Query reuses the filter popup, flagged by queryMode in Session. It uses the
				// current object rather than the job object used by the filter button.
				Session["queryMode"] = true;
				Session["objectId"]  = objectId;
				Session["hContext"]  = hContext;
				Session["view"]      = ViewName;
				popupWindow = "'Page_Filters.aspx','FILTERS'," +
					"'height=600,width=650,alwaysRaised=yes,scrollbars=yes,resizable=yes'"; 
			}
			// An empty popupWindow means the action needed no window.
			if (popupWindow.Length>1) WebUtil.PopupWindow(this.Page,popupWindow,false);
			// Rebuilds the toolbar after every click that reaches this point, since Page_Load does
			// not build it on a postback.
			LoadObject(hContext,objectId);
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the Load and ButtonClick handlers are attached
			// before Load fires.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ToolbarControl.ButtonClick += new System.EventHandler(this.ToolBar_ButtonClick);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Sections that AddToolbarSection can draw; each one it draws starts with a separator.
		/// </summary>
		private enum ToolbarType
		{
			  ObjectOptions
			, LayoutOptions
			, JobOptions
			, DeviceOptions
			, LogOptions
			, Wizard
			, Selection
			, Help
		}

		// Draw the toolbar objects for the specified context & object
		private uint AddToolbarSection(ToolbarType toolbarSection)
		{
			string [] toks;
			string    imageUrl;
			bool      enabled = false;
			uint      rc = 0;
			// Sized 128 for DtbGetContextMenuBits. A nonzero byte at a given index enables the
			// matching button below.
			byte[]    menuBits = new byte[128];

      // devices and changers
      bool deviceIfApplicable  = ((int)m_obj.classId == 770) ||
      					                   ((int)m_obj.classId == 772);

      // objects that hold media contents
      bool contentIfApplicable = ((int)m_obj.classId == 1280);

      // objects that can be edited and run
			bool editIfApplicable   = (((int)m_obj.classId & 1281) != 0) |
				(((int)m_obj.classId & 1282) != 0) |
				(((int)m_obj.classId & 1283) != 0);


			// editIfApplicable is true whenever classId shares any bit with 1283, because 1283
			// contains every bit of 1281 and 1282. For example, 1280 & 1283 = 1280 and 770 & 1283
			// = 2, so both of those classes count.
			rc = Dtb.DtbGetContextMenuBits(m_hContext,m_objectId,menuBits);

			// On failure the section adds nothing, not even its separator. LoadObject ignores the
			// returned code.
			if (rc!=0) return rc;

			AddSeparator();
			
			switch (toolbarSection)
			{
				case ToolbarType.ObjectOptions:

					// Each button needs both the class test and its own menu byte. A button that
					// fails either test is still added, with its _dis image and disabled.
					enabled = editIfApplicable && (menuBits[5]!=0);
					imageUrl = enabled ? "Images/newobject.gif" : "Images/newobject_dis.gif";
					AddButton(imageUrl,TB_INSERT, ToolTips[TB_INSERT-1],enabled); // Insert an object

					enabled = editIfApplicable && (menuBits[2]!=0);
					imageUrl = enabled ? "Images/button_3.gif" : "Images/button_3_dis.gif";
					AddButton(imageUrl,TB_DELETE, ToolTips[TB_DELETE-1],enabled);   // Delete the object

					enabled = editIfApplicable && (menuBits[6]!=0);
					imageUrl = enabled ? "Images/button_4.gif" : "Images/button_4_dis.gif";
					AddButton(imageUrl,TB_PROPERTIES, ToolTips[TB_PROPERTIES-1],enabled); // Show properties dialog

					// Media contents appears only for class 1280 objects in the MEDIA or DATABASE
					// view, and it is always enabled.
					if (contentIfApplicable  && (ViewName=="MEDIA" || ViewName=="DATABASE"))
						AddButton("Images/button_20.gif",TB_MEDIA_CONTENT, UI.Message((UI.cMSGID)460761), true); // Show Media Contents
					break;

				case ToolbarType.LayoutOptions: 
					AddButton("Images/button_7.gif",TB_LARGE, UI.Message((UI.cMSGID)458779),true);   // Large Icons
					AddButton("Images/button_8.gif",TB_SMALL, UI.Message((UI.cMSGID)458780),true);   // Small Icons
					AddButton("Images/button_9.gif",TB_LIST,  UI.Message((UI.cMSGID)458781),true);          // List
					AddButton("Images/button_10.gif",TB_DETAILS, UI.Message((UI.cMSGID)458782),true);   // Details
					break;

				case ToolbarType.JobOptions:
					// The tooltips in this section are the text before the first tab of each
					// message.
					enabled           = editIfApplicable && (menuBits[14]!=0);
					String str = UI.Message( (UI.cMSGID)458803);
					toks  = str.Split('\t');
					imageUrl = enabled ? "Images/button_11.gif" : "Images/button_11_dis.gif";
					AddButton(imageUrl,TB_RUN, toks[0],enabled);          // Run a job

					enabled           = editIfApplicable && (menuBits[7]!=0);
					str = UI.Message( (UI.cMSGID)458804);
					toks  = str.Split('\t');
					imageUrl = enabled ? "Images/button_12.gif" : "Images/button_12_dis.gif";
					AddButton(imageUrl,TB_STOP, toks[0],enabled);         // Stop a job

					// Schedule is enabled when either the run byte (14) or the stop byte (7) is
					// set. For example, a job with only byte 7 set gets Stop, Schedule and Status
					// enabled but not Run.
					enabled           = editIfApplicable && (menuBits[7]!=0 || menuBits[14]!=0);
					str = UI.Message( (UI.cMSGID)458807);
					toks  = str.Split('\t');
					imageUrl = enabled ? "Images/button_13.gif" : "Images/button_13_dis.gif";
					AddButton(imageUrl,TB_SCHEDULE, toks[0],enabled);     // Schedule

					enabled           = editIfApplicable && (menuBits[7]!=0);
					str = UI.Message( (UI.cMSGID)458808 );
					toks = str.Split('\t');
					imageUrl = enabled ? "Images/status.gif" : "Images/status_dis.gif";
					AddButton(imageUrl,TB_STATUS,toks[0],enabled);        // Job status
					break;

				case ToolbarType.DeviceOptions:  

					// Device buttons require class 770 or 772, and each reads its own menu byte;
					// for example, Rewind reads byte 19 and Format reads byte 25.
					enabled = deviceIfApplicable && (menuBits[20]!=0);
					imageUrl = enabled ? "Images/retension.gif" : "Images/retension_dis.gif";
					AddButton(imageUrl,TB_RETENSION, UI.Message((UI.cMSGID)458826),enabled);  // Retension

					enabled = deviceIfApplicable && (menuBits[19]!=0);
					imageUrl = enabled ? "Images/button_14.gif" : "Images/button_14_dis.gif";
					AddButton(imageUrl,TB_REWIND, UI.Message((UI.cMSGID)458825),enabled);  // Rewind

					enabled = deviceIfApplicable && (menuBits[21]!=0);
					imageUrl = enabled ? "Images/button_15.gif" : "Images/button_15_dis.gif";
					AddButton(imageUrl,TB_ERASE_SHORT, UI.Message((UI.cMSGID)458827),enabled);         // Short Erase

					enabled = deviceIfApplicable && (menuBits[22]!=0);
					imageUrl = enabled ? "Images/secureerase.gif" : "Images/secureerase_dis.gif";
					AddButton(imageUrl,TB_ERASE_LONG, UI.Message((UI.cMSGID)458828),enabled);          // Long Erase
  												
					enabled = deviceIfApplicable && (menuBits[25]!=0);
					imageUrl = enabled ? "Images/button_16.gif" : "Images/button_16_dis.gif";
					AddButton(imageUrl,TB_FORMAT, UI.Message((UI.cMSGID)458829),enabled);           // Format

					enabled = deviceIfApplicable && (menuBits[24]!=0);
					imageUrl = enabled ? "Images/button_17.gif" : "Images/button_17_dis.gif";
					AddButton(imageUrl,TB_IDENTIFY, UI.Message((UI.cMSGID)458833),enabled);          // Identify
					break;

				case ToolbarType.LogOptions:
					AddButton("Images/button_19.gif",TB_VIEW_LOG,UI.Message((UI.cMSGID)460784),true);  // log
					// Uses the second line of the message. A message without a newline would make
					// toks[1] throw.
					toks  = (UI.Message( (UI.cMSGID)460383 )).Split('\n');
					AddButton("Images/instructions.gif",TB_VIEW_INST,toks[1],true);  // instructions
					break;

				case ToolbarType.Wizard:
					toks  = (UI.Message( (UI.cMSGID)458802 )).Split('\t');
					AddButton("Images/tab_wizard.gif",TB_WIZARD,toks[0],true); // Run the Wizard
					break;

				case ToolbarType.Selection:
					AddButton("Images/button_4.gif",TB_PROPERTIES,ToolTips[TB_PROPERTIES-1],true); // Properties
					toks  = UI.Message( (UI.cMSGID)460417 ).Split('\n');
					AddButton("Images/button_6.gif",TB_FILTER,toks[1],true);          // Filter
					// The instance button needs a SELECT_RESTORE or SELECT_VERIFY view and at
					// least one instance on the object.
					if (ViewName=="SELECT_RESTORE" || ViewName=="SELECT_VERIFY") 
						if (m_obj.instanceCount>0)
							AddButton("Images/Instance.gif", TB_INSTANCE, UI.Message((UI.cMSGID)459511), true); // Image (instance)
					break;

				case ToolbarType.Help:
					AddButton("Images/help.gif",TB_HELP,UI.Message((UI.cMSGID)458795),true);              // help
					break;
			}
			return rc;
		}

		// Build a context menu from the object information
		private uint AddContextButtons(uint hContext, uint objectId)
		{
			byte[]    menuBits = new byte[128];
			uint      rc = 0;

			rc = Dtb.DtbGetContextMenuBits(hContext,objectId,menuBits);
			
			if (rc!=0) return rc;

			CheckAddButton( menuBits , 1 ,  1 );
			CheckAddButton( menuBits , 5 ,  3 );
			CheckAddButton( menuBits , 6 ,  4 );
			CheckAddButton( menuBits , 9 ,  9 );
			CheckAddButton( menuBits , 10,  10 );
			CheckAddButton( menuBits , 11,  13 );
			CheckAddButton( menuBits , 7 ,  15 );
			CheckAddButton( menuBits , 19,  17 );
			CheckAddButton( menuBits , 20,  18 );
			CheckAddButton( menuBits , 23,  23 );
			CheckAddButton( menuBits , 24,  26 );
			CheckAddButton( menuBits , 25,  27 );
			CheckAddButton( menuBits , 26,  28 );
			CheckAddButton( menuBits , 27,  11 );
			CheckAddButton( menuBits , 28,  12 );

			return rc;
		}

		/// <summary>
		/// Separators mark the start of each section and of the DEVICE, QUEUE and SECURITY extra
		/// buttons.
		/// </summary>
		private void AddSeparator()
		{
			Microsoft.Web.UI.WebControls.ToolbarSeparator separator = new Microsoft.Web.UI.WebControls.ToolbarSeparator();
			ToolbarControl.Items.Add( separator );
		}

		/// <summary>
		/// Names longer than TB_UNCHECK (30) characters are cut to 30 plus "..."; a 42-character
		/// name shows its first 30 characters followed by "...". Browsers not reported as IE get an
		/// explicit sans-serif 10pt style. The method always returns 0.
		/// </summary>
		private uint AddLabel(uint hContext, uint objectId)
		{
			string str="";
			uint   rc=0;
			Microsoft.Web.UI.WebControls.ToolbarLabel label = new Microsoft.Web.UI.WebControls.ToolbarLabel();

			str = m_obj.name;
			if (str.Length>TB_UNCHECK) str = str.Substring(0,TB_UNCHECK) + "...";
			label.Text = str.ToString();

			if (Request.Browser.Browser!="IE") 
			{	
				label.DefaultStyle.Add("font-family","sans-serif");
				label.DefaultStyle.Add("font-size","10pt");
			}
			ToolbarControl.Items.Add(label);

			return rc;
		}
	}
}
