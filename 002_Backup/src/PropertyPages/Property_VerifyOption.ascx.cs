/*
 * Edits a job's verify options on a web property page: the number of passes, the delay between
 * passes, a log option and a verify mode (both packed into jobOptions bits), and a list of up to
 * 16 device object ids. GetProperty loads the options from the database or from a per-object
 * session copy and fills the controls. On postbacks, Page_Load repeats the load using the ids kept
 * in ViewState. The Add and Delete buttons open popup pages, and those pages leave device changes
 * in session keys that CheckSession applies to the list before it rebuilds the tree. PutProperty
 * merges the control values into the session copy and writes it back, and OnCancel drops the copy.
 */
namespace Backup.PropertyPages
{
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System;
    using Microsoft.Web.UI.WebControls;
    using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

    public abstract class Property_VerifyOption : UserControl, Property_Page
    {
        protected DropDownList XdlLogOptions;
        protected DropDownList XdlDelay;
        protected DropDownList XdlPasses;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltPasses;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltLogOptions;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltDelay;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td1;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltDevice;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltVerifyMode;
        protected Microsoft.Web.UI.WebControls.TreeView XtvDeviceList;
        protected DropDownList XdlVerifyMode;
        protected System.Web.UI.WebControls.Button XbtAddDevice;
        protected System.Web.UI.WebControls.Button XbtDeleteDevice;
        protected System.Web.UI.WebControls.Button xbtAdvanceOpt;

        /// <summary>
        /// The object id and context handle are kept both in fields and in ViewState, so postbacks
        /// and popup URLs refer back to the same job.
        /// </summary>
        private uint ObjectId;
        /// <summary>
        /// Set when the device slots change. CheckSession rebuilds the device tree only while this
        /// is true, and GetProperty sets it to force the first build.
        /// </summary>
        private bool deviceListChange = false;
        private uint hContext;
        /// <summary>
        /// Working copy of the job options. Between requests it lives in Session under
        /// "Property_VerifyOption_" plus the object id.
        /// </summary>
        private Dtb.cDTB_PRPJOBOPTIONS prop;

        /// <summary>
        /// Applies pending add or delete requests from the session to the 16 device slots, where
        /// 0xFFFFFFFF marks an empty slot. If anything changed it rebuilds the tree, and in every
        /// case it saves prop back to the session. prop must already be loaded. The objectId
        /// argument is used only to pick the session key for the saved copy.
        /// </summary>
        private void CheckSession(Global app, uint hContext, uint objectId)
        {
            uint status;
            uint objectType;
            uint deviceobjectId;
            Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
            StringBuilder path = new StringBuilder(256);

            objectType = app.GetView("DATABASE");

            if (Session["VerifyOption_Device_Add_" + this.ObjectId.ToString()] != null)
            {
                //Add
                uint addid = uint.Parse(Session["VerifyOption_Device_Add_" + this.ObjectId.ToString()].ToString());
                int i = 0;
                // All slots are scanned first. If the id is already present, the loop stops with i
                // below 16 and nothing is added, so a device appears at most once.
                for (i = 0; i < 16; i++)
                {
                    if (addid == prop.deviceObjectId[i])//not add same device
                        break;
                }
                if (i == 16)
                {
                    // The id goes into the first empty slot. When all 16 slots are filled, the
                    // request is dropped without notice.
                    for (i = 0; i < 16; i++)
                    {
                        if (prop.deviceObjectId[i] == 0xFFFFFFFF)
                        {
                            prop.deviceObjectId[i] = addid;
                            this.deviceListChange = true;
                            break;
                        }
                    }
                }
                // The key is removed whether or not the id was added, so each request is applied
                // only once.
                Session.Remove("VerifyOption_Device_Add_" + this.ObjectId.ToString());
            }
            if (Session["VerifyOption_Device_Delete_" + this.ObjectId.ToString()] != null)
            {
                //Delete
                uint deleteid = uint.Parse(Session["VerifyOption_Device_Delete_" + this.ObjectId.ToString()].ToString());
                // Only the first matching slot is cleared. It stays as a gap that a later add can
                // reuse.
                for (int i = 0; i < 16; i++)
                {
                    if (deleteid == prop.deviceObjectId[i])
                    {
                        prop.deviceObjectId[i] = 0xFFFFFFFF;
                        this.deviceListChange = true;
                        break;
                    }
                }
                Session.Remove("VerifyOption_Device_Delete_" + this.ObjectId.ToString());
        
            }

            if (this.deviceListChange)
            {
                // The tree is rebuilt from scratch in slot order, and empty slots are skipped.
                this.XtvDeviceList.Nodes.Clear();
                for (int i = 0; i < 16; i++)
                {
                    deviceobjectId = prop.deviceObjectId[i];
                    if (deviceobjectId == 0xFFFFFFFF)
                        continue;
                    status = Dtb.DtbGetObject(objectType, deviceobjectId, 0, obj);
                    // If a device's object can no longer be read, the device is removed from prop
                    // as well as left out of the tree, so the saved copy loses it too.
                    if (status != Dtb.cERROR_SUCCESS)
                    {
                        prop.deviceObjectId[i] = 0xFFFFFFFF;
                        continue;
                    }
                    // The node text is the parent's display path, a backslash, and the device
                    // name.
                    status = Dtb.DtbGetDisplayPath(objectType, obj.parentObjectId, 779, 0, path);
                    path.Append("\\");
                    path.Append(obj.name);

                    TreeNode node = new TreeNode();
                    node.Text = path.ToString(); 
                    node.CheckBox = false;
                    // The node ID carries the device object id, which XbtDeleteDevice_Click later
                    // passes to the confirm page.
                    node.ID = obj.objectId.ToString ();
                    node.ImageUrl = Components.ImageClass.GetImageUrl (obj.classId, obj.flags, true);
                    this.XtvDeviceList.Nodes.Add(node);
                }
            }
            // The copy is saved even when nothing changed, so later requests read this version
            // instead of reloading from the database.
            Session["Property_VerifyOption_" + objectId.ToString()] = prop;
        }

        /// <summary>
        /// Fills the page for one object. It records the ids and localises the labels, then loads
        /// the options and fills the pass and delay lists around the current values. Next it maps
        /// the jobOptions bits to list indexes and builds the device tree. When readonlyFlag is
        /// set, every control is disabled.
        /// </summary>
        public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
        {
            uint status;
            prop = new Dtb.cDTB_PRPJOBOPTIONS();
            Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
            StringBuilder path = new StringBuilder(256);
            this.ObjectId = objectId;
            this.hContext = hContext;

            //store variable to viewstate while the user may be changing the device list
            this.ViewState["ObjectId"] = this.ObjectId;
            this.ViewState["Context"] = this.hContext;

            //init UI strings
            XltDelay.InnerText = UI.Message(UI.cMSGID.VERIFY_OPTION_DELAY);
            XltLogOptions.InnerText = UI.Message(UI.cMSGID.VERIFY_OPTION_LOGOPTIONS);
            XltPasses.InnerText = UI.Message(UI.cMSGID.VERIFY_OPTION_PASSES);
            XltDevice.InnerText = UI.Message(UI.cMSGID.VERIFY_OPTION_DEVICE);
            XltVerifyMode.InnerText = UI.Message(UI.cMSGID.VERIFY_OPTION_VERIFYMODE);
            this.xbtAdvanceOpt.Text = UI.Message(UI.cMSGID.IDS_ADVANCEDOPTIONS);
            this.XbtAddDevice.Text = UI.Message(UI.cMSGID.lblAdd);
            this.XbtDeleteDevice.Text = UI.Message(UI.cMSGID.lblDeleteDev);


            //add all possible values of enum class to the droplist
            WebUtil.AddListItems(XdlVerifyMode, UI.cMSGID.VERIFY_OPTION_VERIFYMODE_ALL);
            WebUtil.AddListItems(XdlLogOptions, UI.cMSGID.VERIFY_OPTION_LOGOPTIONS_ALL);


            /* use the session to avoid loading the property again and again. */
            if (Session["Property_VerifyOption_" + objectId.ToString()] == null)
            {
                status = Dtb.DtbGetProperty(hContext, objectId, prop);
                if (status != Dtb.cERROR_SUCCESS)
                    return;                
            }
            else
                prop = (Dtb.cDTB_PRPJOBOPTIONS)Session["Property_VerifyOption_" + objectId.ToString()];

            // The pass list runs from the current value minus 7 (but not below 1) to the current
            // value plus 7. For example, 3 passes gives 1 to 10, and 10 passes gives 3 to 17.
            uint tempValue = prop.numberPasses;
            uint minValue = 0;
            uint maxValue = 0;
            if (prop.numberPasses < 7)
                minValue = 1;
            else
                minValue = prop.numberPasses - 7;
            maxValue = prop.numberPasses + 7;
            for (uint i = minValue; i <= maxValue; i++)
                XdlPasses.Items.Add(i.ToString());
            // Items added from a string have equal text and value, so a new ListItem with the same
            // text matches the entry for the current value.
            int j = XdlPasses.Items.IndexOf(new ListItem(tempValue.ToString()));
            this.XdlPasses.SelectedIndex = j;

            tempValue = prop.passDelay;
            // The delay list starts 30 below the current value (or at its remainder by 5) and moves
            // in steps of 5 up to, but not including, current plus 30. For example, a delay of 45
            // gives 15, 20, ... 70, and a delay of 12 gives 2, 7, ... 37.
            if (prop.passDelay < 30)
                minValue = tempValue % 5;
            else
                minValue = tempValue - 30;
            maxValue = prop.passDelay + 30;
            for (uint i = minValue; i < maxValue; )//+=5 min
            {
                XdlDelay.Items.Add(i.ToString());
                i += 5;
            }
            j = XdlDelay.Items.IndexOf(new ListItem(tempValue.ToString()));
            this.XdlDelay.SelectedIndex = j;


            //only one choice can be used at once
            j = 0;
            // The low three bits hold the log option as 0, 1, 2 or 4, which map to list indexes 0
            // to 3. Any other combination falls back to index 0. PutProperty applies the reverse
            // mapping.
            switch (prop.jobOptions & 7)
            {
                case 0:
                    j = 0;
                    break;
                case 1:
                    j = 1;
                    break;
                case 2:
                    j = 2;
                    break;
                case 4:
                    j = 3;
                    break;
            }
            this.XdlLogOptions.SelectedIndex = j;

            j = 0;
            // Bits 32 and 64 hold the verify mode: 0, 32 and 64 map to indexes 0, 1 and 2. Both
            // bits set together falls back to index 0.
            switch (prop.jobOptions & 96)
            {
                case 0:
                    j = 0;
                    break;
                case 32:
                    j = 1;
                    break;
                case 64:
                    j = 2;
                    break;
            }
            
            this.XdlVerifyMode.SelectedIndex = j;
            // Forces CheckSession to build the tree even when no add or delete is pending.
            this.deviceListChange = true;
            CheckSession(app, hContext, objectId);

            if (readonlyFlag)
            {
                this.XbtAddDevice.Enabled = false;
                this.XbtDeleteDevice.Enabled = false;
                this.XdlDelay.Enabled = false;
                this.XdlLogOptions.Enabled = false;
                this.XdlPasses.Enabled = false;
                this.XtvDeviceList.Enabled = false;
                this.XdlVerifyMode.Enabled = false;
                this.xbtAdvanceOpt.Enabled = false;
            }

        }

        /// <summary>
        /// Writes the control values into the session copy and stores it with DtbPutProperty under
        /// the verify job options id. If there is no session copy it does nothing, so GetProperty
        /// or Page_Load must have loaded this object earlier.
        /// </summary>
        public void PutProperty(Global app, uint hContext, uint objectId, uint other)
        {
            uint status;

            //reload from session for edit

            Dtb.cDTB_PRPJOBOPTIONS temp_prop = new Dtb.cDTB_PRPJOBOPTIONS();
            if (Session["Property_VerifyOption_" + objectId.ToString()] == null)
                return;
            temp_prop = (Dtb.cDTB_PRPJOBOPTIONS)Session["Property_VerifyOption_" + objectId.ToString()];

            // The selected item text is parsed back to a number, since both lists hold plain
            // numbers.
            temp_prop.numberPasses = uint.Parse(XdlPasses.SelectedItem.Text);
            temp_prop.passDelay = uint.Parse(XdlDelay.SelectedItem.Text);
            // The log bits are cleared before the bit for the chosen index is set, so index 0
            // leaves all three off. The verify mode bits below follow the same pattern.
            temp_prop.jobOptions &= ~7u;
            switch (XdlLogOptions.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    temp_prop.jobOptions |= 1;
                    break;
                case 2:
                    temp_prop.jobOptions |= 2;
                    break;
                case 3:
                    temp_prop.jobOptions |= 4;
                    break;
            }
            temp_prop.jobOptions &= ~96u;
            switch (XdlVerifyMode.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    temp_prop.jobOptions |= 32;
                    break;
                case 2:
                    temp_prop.jobOptions |= 64;
                    break;
            }

            status = Dtb.DtbPutProperty(hContext, objectId, (uint)Dtb.cDTB_PID.cPID_VER_JOB_OPTIONS,temp_prop);
            // When other is nonzero, the page stays open, so the session copy is kept for further
            // edits; so it is when the write fails (the error is shown).
            if (!app.Check(status) && other == 0)//closing the dialog
            {
                Session.Remove("Property_VerifyOption_" + objectId.ToString());
            }
        }

        /// <summary>
        /// Dropping the session copy discards pending edits and device changes, so the next
        /// GetProperty reloads from the database.
        /// </summary>
        public void OnCancel(Global pApp, uint hContext, uint objectId)
        {
            Session.Remove("Property_VerifyOption_" + objectId.ToString());
        }

        public string GetPropertyName()
        {
            return UI.Message(UI.cMSGID.VERIFY_OPTION);
        }

        public Dtb.cDTB_PID GetPropertyId()
        {
            return Dtb.cDTB_PID.cPID_VER_JOB_OPTIONS;
        }

        /// <summary>
        /// Runs its work only on postback. It restores the ids from ViewState, reloads prop from
        /// the session or the database, and lets CheckSession apply any add or delete that a popup
        /// left in the session. deviceListChange starts false here, so the tree is rebuilt only
        /// when a slot actually changed.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            uint status;

            if (IsPostBack && this.ViewState["Context"] != null && this.ViewState["ObjectId"] != null)
            {
                Global app = (Global)this.Context.ApplicationInstance;
                this.hContext = (uint)this.ViewState["Context"];
                this.ObjectId = (uint)this.ViewState["ObjectId"];

                
                prop = new Dtb.cDTB_PRPJOBOPTIONS();

                //get back option info from session
                if (Session["Property_VerifyOption_" + this.ObjectId.ToString()] == null)
                {
                    status = Dtb.DtbGetProperty(hContext, this.ObjectId, prop);
                    if (status != Dtb.cERROR_SUCCESS)
                        return;                    
                }
                else
                    prop = (Dtb.cDTB_PRPJOBOPTIONS)Session["Property_VerifyOption_" + this.ObjectId.ToString()];                
                
                //device list need to call session function again.
                CheckSession(app, this.hContext, this.ObjectId);
            }
        }

        /// <summary>
        /// The handlers are wired before base.OnInit, so the Load handler is attached before the
        /// Load event fires.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.XbtAddDevice.Click += new System.EventHandler(this.XbtAddDevice_Click);
            this.XbtDeleteDevice.Click += new System.EventHandler(this.XbtDeleteDevice_Click);
            this.xbtAdvanceOpt.Click += new System.EventHandler(this.xbtAdvanceOpt_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        
        private void xbtAdvanceOpt_Click(object sender, EventArgs e)
        {
            
            uint pId = 0;
            pId = (uint)Dtb.cDTB_PID.cPID_VER_JOB_OPTIONS;

            // The popup string is a quoted URL, window name and feature list. Its query string
            // carries the context handle, the object id and the property id.
            string popStr = "'Page_AdvancedOptions.aspx?hContext=" + hContext.ToString() + "&objectId=" + ObjectId.ToString() + "&pid=" + pId.ToString() + "','AdvancedOptions','width=560,height=400,alwaysRaised=yes,resizable=yes'";
            WebUtil.PopupWindow(this.Page, popStr, false);
            
        }

        private void XbtAddDevice_Click(object sender, EventArgs e)
        {
            // sessionControl names the session key, tied to this object's id, that CheckSession
            // reads for an added device id.
            string popStr = "'Page_SelectObject.aspx?view=DEVICE&objectId=" + ObjectId.ToString() + "&sessionControl=VerifyOption_Device_Add_" + ObjectId.ToString() + "','SelectDevice','width=550,height=420,scrollbars=true,alwaysRaised=yes,resizable=yes'";
            WebUtil.PopupWindow(this.Page, popStr, false);
        }

        private void XbtDeleteDevice_Click(object sender, EventArgs e)
        {
            // Without a selected node, nothing happens.
            TreeNode node = new TreeNode();
            node = XtvDeviceList.GetNodeFromIndex(XtvDeviceList.SelectedNodeIndex.ToString());
            if (node == null)
                return;
            // The confirm page receives the node's device id as other2, and as other3 the session
            // key that CheckSession reads for deletions.
            string popStr = "'Page_YesNo.aspx?view=VERIFY&objectId=" + ObjectId.ToString() +
             "&messageId=" + ((uint)UI.cMSGID.VERIFY_OPTION_DELORREMSELDEV).ToString() +
             "&other1=Property_VerifyOption.ascx&other2=" + node.ID + "&other3=VerifyOption_Device_Delete_" + ObjectId.ToString()
             + "','Delete','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";
            WebUtil.PopupWindow(this.Page, popStr, false);
        }

    }
}
