/*
 * Builds and runs a toolbar of device and loader commands for one selected object, as a web user
 * control. On the first request, the host's context handle and object id are saved in view state.
 * LoadObject then fills the toolbar, enabling each button from the context menu bits returned by
 * the Dtb layer. On a postback, the ids are read back from view state instead. A click copies the
 * checked rows of the parent Property_Status loader grid into the session through
 * ExportElementArray, then opens a popup page for the chosen action. TOOLBAR_ID values, button ids
 * and positions in the three parallel arrays must all line up.
 */
namespace Backup.Components
{
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using System.Text;
using Backup.PropertyPages;



 public abstract class Ldr_tool : System.Web.UI.UserControl
{
    protected Microsoft.Web.UI.WebControls.Toolbar ToolbarControl;

    /// <summary>
    /// Set only in Page_Load after its validity check, and used in OnButtonClick to look up the
    /// view's context handle by name.
    /// </summary>
    protected Global m_App;

    public string ViewName;              // View Name with which the page was created
    /// <summary>
    /// The host must set this and m_objectId before Load on the first request; if either is 0,
    /// Page_Load does nothing.
    /// </summary>
    public uint m_hContext = 0;           // context handle of the current view
    public uint m_objectId = 0;           // current selected object id
    public Dtb.cDTB_OBJECT m_obj;           // object class  
    /// <summary>
    /// When true, LoadObject draws every button disabled, including change status.
    /// </summary>
    public bool PropertyLocked = false;    // If property page is active shoud be true
    public bool isDevice;			//if the Page being Viewed is for Device
    public uint ViewRootObjectId = 0;      //Object Id of the Root Node in this View

    /// <summary>
    /// These values are the button ids and also the indexes into ToolTips, ToolbarIcons and
    /// ToolbarCompare. A new button therefore needs an entry at the matching position in each
    /// array.
    /// </summary>
    private enum TOOLBAR_ID
    {
        TB_IDENTIFY=0,         
        TB_RETENSION=1,
        TB_REWIND=2,
        TB_FORMAT=3,
        TB_IMPORT=4,
        TB_ERASE_SHORT=5,         
        TB_ERASE_LONG=6,
        TB_REBUILD_MED_LIB=7,   
        TB_INSERT=8,
        TB_MOVE=9, 
        TB_SORT=10, 
        TB_REMOVE=11, 
        TB_CLEAN=12, 
        TB_RSTDB=13, 
        TB_CHANGE_STATUS=14                                                                             
    }

    /// <summary>
    /// Holds one tooltip per TOOLBAR_ID value, 15 in all, which LoadObject reads by position.
    /// </summary>
    private string[] ToolTips = 
    { 
        UI.Message(UI.cMSGID.STR_MENU_REBUILD_MED_LIB_DETAIL),             
        UI.Message(UI.cMSGID.STR_MENU_RETENSION), 
        UI.Message(UI.cMSGID.STR_MENU_REWIND), 
        UI.Message(UI.cMSGID.STR_MENU_SCAN_FILES),
        UI.Message(UI.cMSGID.STR_MENU_IMPORT),
        UI.Message(UI.cMSGID.STR_MENU_SCAN_ALL),
        UI.Message(UI.cMSGID.STR_MENU_ERASE_LONG),
        UI.Message(UI.cMSGID.STR_MENU_REBUILD_MED_LIB),
        UI.Message(UI.cMSGID.STR_MENU_INSERT),
        UI.Message(UI.cMSGID.STR_MENU_MOVE),
        UI.Message(UI.cMSGID.STR_MENU_SORT),
        UI.Message(UI.cMSGID.STR_MENU_REMOVE),
        UI.Message(UI.cMSGID.STR_MENU_CLEAN),
        UI.Message(UI.cMSGID.STR_MENU_ERASE_SET),
        UI.Message(UI.cMSGID.STR_MENU_CHANGE_STATUS) 
    };

    /// <summary>
    /// Holds the enabled icons. LoadObject derives each disabled icon by inserting _dis before the
    /// dot, so every file needs a _dis twin.
    /// </summary>
    private string[] ToolbarIcons = 
    {
        "images/button_17.gif",
        "images/retension.gif",
        "images/button_14.gif",
        "images/button_16.gif",
        "images/imp_med.gif",
        "images/button_15.gif",
        "images/secureerase.gif",
        "images/image_28.gif",
        "images/insert.gif",
        "images/move_ldr.gif",
        "images/dev_sort.gif",
        "images/remove.gif",
        "images/clean.gif",
        "images/image_33.gif",
        "images/chg_stat.gif"
    };

    /// <summary>
    /// Holds 14 entries, one per TOOLBAR_ID up to TB_RSTDB. TB_CHANGE_STATUS has no entry, so
    /// LoadObject never indexes this array for it. Each value is used as an index into the 128-byte
    /// context bits array and must be below 128.
    /// </summary>
    private uint[] ToolbarCompare = 
    {
        Dtb.cCM_DEV_IDENTIFY,
        Dtb.cCM_DEV_RETENSION,
        Dtb.cCM_DEV_REWIND,
        Dtb.cCM_DEV_FORMAT,
        Dtb.cCM_DEV_IMPORT,
        Dtb.cCM_DEV_ERASE_SHORT,
        Dtb.cCM_DEV_ERASE_LONG,
        Dtb.cCM_DEV_REBUILD,
        Dtb.cCM_DEV_INSERT,
        Dtb.cCM_DEV_MOVE,
        Dtb.cCM_DEV_SORT,
        Dtb.cCM_DEV_REMOVE,
        Dtb.cCM_DEV_CLEAN,
        Dtb.cCM_DEV_RSTDB           
    };

    /// <summary>
    /// The button ID is the TOOLBAR_ID number written as text, which OnButtonClick parses back into
    /// the enum.
    /// </summary>
    void AddButton(string imageUrl, int buttonId, string toolTip, bool enabled)
    {
        ToolbarButton btn = new ToolbarButton();

        btn.ImageUrl = imageUrl;
        btn.ID = buttonId.ToString();
        btn.ToolTip = toolTip;
        btn.Enabled = enabled;
        ToolbarControl.Items.Add(btn);

    }

    void AddSeparator()
    {
        ToolbarSeparator sep = new ToolbarSeparator();
        ToolbarControl.Items.Add(sep);
    }

    /// <summary>
    /// On the first request, this needs a nonzero context and object from the host. On a postback
    /// it can go on even with zero fields, as long as view state holds hContext, because the values
    /// are restored from there. An early return leaves m_App unset.
    /// </summary>
    void Page_Load(Object sender, EventArgs e)
    {
        // Nothing to do if hContext or root object Id are 0
        if ((m_hContext == 0 || m_objectId == 0) && (!IsPostBack || ViewState["hContext"] == null))
            return;	// fatal error, control is not valid

        m_App = (Global)HttpContext.Current.ApplicationInstance;

        // Load view
        if (!IsPostBack)
        {
            // Fields start at their defaults on every request, so these entries are how postbacks
            // recover the view and the object.
            ViewState["hContext"] = m_hContext;
            ViewState["objectId"] = m_objectId;
            ViewState["viewName"] = ViewName;
            // Only the first request builds the toolbar; postbacks do not call LoadObject again.
            LoadObject(m_hContext, m_objectId);
        }
        else
        {
            m_hContext = (uint)ViewState["hContext"];
            m_objectId = (uint)ViewState["objectId"];
            ViewName = (string)ViewState["viewName"];
        }

    }

    private void OnButtonClick(Object sender, System.EventArgs e)
    {
        ToolbarButton button = (ToolbarButton)sender;

        StringBuilder strBuf = new StringBuilder(256);
        String[] strArray = new String[10];
        String cmdString = "";
        // Parses the id assigned in AddButton back into the TOOLBAR_ID number.
        int buttonID = int.Parse(button.ID);
        uint objectId= 0;
        uint hContext = 0;

        objectId = (uint)ViewState["objectId"];
        
        // The context handle is looked up by view name rather than read from view state. If the
        // handle is zero, the click does nothing.
        hContext = m_App.GetView(ViewName);
        if (hContext == 0)
            return;

        // Set to false on every click that finds a valid view, even when no popup follows.
        Session["EnableCheck"] = false;

        // Each case first exports the checked grid rows to the session as elemCount and elemArray.
        // It then builds three quoted arguments: the page URL with view, object id and localized
        // action text, a window name, and a window feature list.
        switch ((TOOLBAR_ID)buttonID)
        {
            case TOOLBAR_ID.TB_FORMAT:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_FORMAT)+"','Format','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_IMPORT:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_IMPORT)+"','Import','scrollbars=yes,alwaysRaised=yes, resizable=yes,height=525,width=550'";
                break;
            // Uses m_objectId, which Page_Load restores on a postback from the same view state
            // entry that objectId comes from.
            case TOOLBAR_ID.TB_RSTDB:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+m_objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_ERASE_SET)+"','Properties','scrollbars=yes,alwaysRaised=yes,height=525,width=550,resizable=yes'";
                break;
            case TOOLBAR_ID.TB_IDENTIFY:
                ExportElementArray(true);
                // The window name includes the object id, and rebuild below uses the same name, so
                // these two actions for one object share a window name.
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_IDENTIFY)+"','Identify"+objectId+"','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_REBUILD_MED_LIB:
                // Passing false keeps only checked rows whose ELEMENT_ID is 16 or more, unlike
                // most other actions here.
                ExportElementArray(false);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_REBUILD_MED_LIB)+"','Identify"+objectId+"','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_ERASE_SHORT:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_ERASE_SHORT)+"','EraseShort','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_ERASE_LONG:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_ERASE_LONG)+"','EraseLong','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_REWIND:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_REWIND)+"','Rewind','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_RETENSION:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_RETENSION)+"','Retension','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_CLEAN:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_CLEAN)+"','Properties','scrollbars=yes,alwaysRaised=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_INSERT:
                ExportElementArray(true);
                cmdString =	"'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_INSERT)+"','Insert','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_SORT:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_SORT)+"','Sort','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_REMOVE:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_REMOVE)+"','Remove','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_MOVE:
                ExportElementArray(true);
                cmdString = "'Page_Device.aspx?view=DEVICE&objectId="+objectId+"&action="+UI.Message(UI.cMSGID.STR_MENU_MOVE)+"','Move','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";
                break;
            case TOOLBAR_ID.TB_CHANGE_STATUS:
                // The change status page opens only when at least one checked row with an
                // ELEMENT_ID of 16 or more was exported. With none, cmdString stays empty.
                if (ExportElementArray(false) > 0)
                    cmdString = "'Page_ChangeStatus.aspx?objectId="+m_objectId+"&hContext="+m_hContext+"','ChangeStatus','alwaysRaised=yes,resizable=yes,height=350,width=450'";
                break;
            
        }
        
        // An empty cmdString, from an unmatched id or from a change status click with nothing
        // exported, opens no popup.
        if (cmdString.Length > 1)
            WebUtil.PopupWindow(this.Page,cmdString, false);
    }

    /// <summary>
    /// Rebuilds the toolbar for one object and records its id and name in view state. Page_Load
    /// calls it on the first request, and because it is public it can also be called directly.
    /// </summary>
    public void LoadObject(uint hContext, uint objectId)
    {
        string imgUrl;
        bool enable;
        byte[] bContextBits = new byte [128];
		uint	hResult = 0;
		
        // Clearing first stops a repeated call from adding a second set of buttons.
        ToolbarControl.Items.Clear();

        m_hContext = hContext;
        m_objectId = objectId;

        // Get the object
        m_obj = new Dtb.cDTB_OBJECT(); 
        // Only the context bits call below decides whether the toolbar is built; m_obj.name goes
        // into view state in either case.
        hResult = Dtb.DtbGetObject (m_hContext, m_objectId, 0, m_obj);
        
        ViewState["objectId"] = objectId;
        ViewState["objectName"] = m_obj.name;
        hResult = Dtb.DtbGetContextMenuBits (hContext, objectId, bContextBits);
        // On failure the toolbar stays empty, because its items were already cleared.
        if (hResult != Dtb.cERROR_SUCCESS)
            return;

        // Walks all 15 ids, 0 through 14, in enum order, which is also the order the buttons are
        // added.
        for (uint i=0; i<= (uint)TOOLBAR_ID.TB_CHANGE_STATUS; i++)
        {

            // Change status has no ToolbarCompare entry, so it is always enabled here. Reading
            // ToolbarCompare[14] would throw IndexOutOfRangeException.
            if (i == (uint)TOOLBAR_ID.TB_CHANGE_STATUS)
                enable = true;
            else
                enable = bContextBits[ToolbarCompare[i]] != 0;
            
            // A locked property page overrides everything, including the change status button that
            // is otherwise always enabled.
            if (PropertyLocked)
                enable = false;

            imgUrl = ToolbarIcons[i];
            // Example: "images/retension.gif" becomes "images/retension_dis.gif". IndexOf finds
            // the first dot, so an icon path must contain no dot before its extension.
            if (!enable)
                imgUrl = imgUrl.Insert (imgUrl.IndexOf ("."), "_dis");

            AddButton(imgUrl, (int) i, ToolTips[i], enable);
            // The following serves to break the buttons into groups.
            switch (i)
            {
                // A separator follows import (4), long erase (6) and clean (12), giving the groups
                // 0 to 4, 5 and 6, 7 to 12, and 13 and 14.
                case (int)TOOLBAR_ID.TB_IMPORT:
                case (int)TOOLBAR_ID.TB_ERASE_LONG:
                case (int)TOOLBAR_ID.TB_CLEAN:
                    AddSeparator();
                    break;
                
            }

        }
    }

    /// <summary>
    /// Collects the element ids of the checked grid rows into the session and returns how many were
    /// taken; when none are taken the session gets a count of zero.
    /// </summary>
    private int ExportElementArray(bool withDevice)
    {
        LoaderList loaders;
        Property_Status loadStat;
        bool selected = false;
        bool loader = true;
        uint elemCount = 0;
        uint elemID = 0;
        // Has room for 666 ids; a 667th selected row would throw IndexOutOfRangeException. The
        // whole array goes to the session, so readers must rely on elemCount, not on its length.
        uint[] elemArray = new uint [666];

        // The control must sit directly inside a Property_Status; any other parent makes this cast
        // throw InvalidCastException.
        loadStat = (Property_Status)Parent;
        loaders = loadStat.xdgLoaderList;

        for (int count = 0; count < loaders.xdgLoader.Items.Count; count++)
        {
            selected = ((CheckBox)loaders.xdgLoader.Items[count].FindControl("ckSelected")).Checked;
            // Reads the data table row at the same index as the grid item, so the grid must show
            // m_loaderStatTable in the same row order. An ELEMENT_ID below 16 marks a row as a
            // loader.
            loader = (uint)loaders.m_loaderStatTable.Rows[count]["ELEMENT_ID"] < 16;

            // The test reduces to selected and (withDevice or not loader). Example: a checked row
            // with ELEMENT_ID 3 is taken when withDevice is true and skipped when it is false,
            // while a checked row with ELEMENT_ID 20 is taken either way.
            if (selected && withDevice != false || selected && !withDevice && !loader )
            {
                // The id is parsed from the text of the grid's eighth cell, which must hold an
                // unsigned number or uint.Parse throws.
                elemID = uint.Parse(loaders.xdgLoader.Items[count].Cells[7].Text);
                elemArray [elemCount++] = elemID;
            }
        }

        Session["elemCount"] = elemCount;
        Session["elemArray"] = elemArray;

        return (int)elemCount;
    }

	/// <summary>
	/// The handlers are attached here during init, so they are in place before Load and the toolbar
	/// click are raised.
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
        this.ToolbarControl.ButtonClick += new EventHandler(OnButtonClick);
        this.Load += new System.EventHandler(this.Page_Load);
    }
}

}
