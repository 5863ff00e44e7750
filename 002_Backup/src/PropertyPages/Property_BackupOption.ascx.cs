/*
 * Shows and edits a backup job's options object as a property page user control. GetProperty fills
 * the captions, drop-down lists and two tree views from a session copy or from Dtb.DtbGetProperty.
 * PutProperty packs the selections back into jobOptions bit fields and compType and writes them
 * with Dtb.DtbPutProperty. The working copy is kept in Session under "Property_BackupOption_" plus
 * the object id between requests; OnCancel drops it, and so does a successful save when other is
 * zero. The buttons open popup pages that are given a per-object session key, and CheckSession,
 * run from GetProperty and from each postback in Page_Load, applies values found under those keys
 * to the media and device slots, the media location folder and the password.
 */
namespace Backup.PropertyPages
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Microsoft.Web.UI.WebControls;
    using Backup.Components;

    /// UserControl to view and set backup options
    public abstract class Property_BackupOption: System.Web.UI.UserControl, Property_Page
    {
        protected System.Web.UI.HtmlControls.HtmlTableCell XltPasses;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltDelay;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltLogOptions;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltBackupMode;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltChangeMode;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltWriteMode;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltAutoVerifyMode;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltCompressionType;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltAutoFormatMode;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltMediaLocation;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltMediaName;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltDevice;
        protected System.Web.UI.HtmlControls.HtmlTableCell XltMedia;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td1;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td3;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td5;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td7;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td8;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td9;
        protected System.Web.UI.HtmlControls.HtmlTableCell Td10;
        protected System.Web.UI.WebControls.DropDownList XdlLogOptions;
        protected System.Web.UI.WebControls.DropDownList XdlBackupMode;
        protected System.Web.UI.WebControls.DropDownList XdlChangeMode;
        protected System.Web.UI.WebControls.DropDownList XdlAutoVerifyMode;
        protected System.Web.UI.WebControls.DropDownList XdlCompressionType;
        protected System.Web.UI.WebControls.DropDownList XdlWriteMode;
        protected System.Web.UI.WebControls.DropDownList XdlAutoFormatMode;
        protected System.Web.UI.WebControls.DropDownList XdlPasses;
        protected System.Web.UI.WebControls.DropDownList XdlDelay;
        protected System.Web.UI.WebControls.TextBox XtbMediaName;
        protected System.Web.UI.WebControls.TextBox XtbMediaLocation;
        protected System.Web.UI.WebControls.Button XbtAddDevice;
        protected System.Web.UI.WebControls.Button XbtDeleteDevice;
        protected System.Web.UI.WebControls.Button XbtAddMedia;
        protected System.Web.UI.WebControls.Button XbtDeleteMedia;
        protected Microsoft.Web.UI.WebControls.TreeView XtvDeviceList;
        protected Microsoft.Web.UI.WebControls.TreeView XtvMediaList;
        protected System.Web.UI.WebControls.Button XbtBrowse;
        protected System.Web.UI.WebControls.Button xbtAdvanceOpt;
        protected System.Web.UI.WebControls.Button XbtMediaBrowse;
        protected System.Web.UI.WebControls.Button XbtMediaPassword;
        /// <summary>
        /// Id of the object being edited. It is set in GetProperty and restored from ViewState on
        /// postback, and it builds every per-object session key and popup URL.
        /// </summary>
        private uint ObjectId;
        /// <summary>
        /// Context handle passed to the Dtb property calls and to the advanced options popup. It is
        /// also kept in ViewState so postbacks can use it.
        /// </summary>
        private uint hContext;
        /// <summary>
        /// Working copy of the job options for this request. It is loaded from the session or from
        /// the database, and CheckSession saves it back to the session.
        /// </summary>
        private Dtb.cDTB_PRPJOBOPTIONS  prop;
        /// <summary>
        /// These flags tell CheckSession to rebuild the device and media trees. They start false on
        /// each request, so on a postback the trees are rebuilt only when a slot is added or
        /// removed; GetProperty sets both true for the first display.
        /// </summary>
        private bool deviceListChange = false;
        private bool mediaListChange = false;

        /// <summary>
        /// Applies results left in the session by the popups, re-renders what changed, then stores
        /// prop. Each key is removed once read, so a result is applied only once. Keys are read
        /// with the ObjectId field, but prop is saved under the objectId parameter; both callers
        /// pass the same id. The hContext parameter is not used here, and lookups go through the
        /// DATABASE view taken from app.
        /// </summary>
        private void CheckSession(Global app, uint hContext, uint objectId)
        {
            uint result;
            uint i;
            uint j;
            uint context;

            Dtb.cDTB_OBJECT   obj = new Dtb.cDTB_OBJECT();
            StringBuilder     name = new StringBuilder(256);

            // Object and display-path lookups below use this view handle, not the property context
            // handle.
            context = app.GetView("DATABASE");
            // A password chosen in the media password popup replaces autoFormatPassword.
            if (Session["BackupOption_Media_Password_" + ObjectId.ToString()] != null)
            {
                prop.autoFormatPassword = (string) Session["BackupOption_Media_Password_" + ObjectId.ToString()];
                Session.Remove("BackupOption_Media_Password_" + ObjectId.ToString());
            }
            if (Session["BackupOption_Media_Browse_" + ObjectId.ToString()] != null)
            {
                // The browse result is an object id stored as text, and uint.Parse throws if it is
                // not a number.
                prop.autoFormatParentFolder = uint.Parse(Session["BackupOption_Media_Browse_" + ObjectId.ToString()].ToString());
                Session.Remove("BackupOption_Media_Browse_" + ObjectId.ToString());
            }
            // The media location box is refreshed on every call, whether or not the folder
            // changed.
            i = prop.autoFormatParentFolder;
            result = Dtb.DtbGetDisplayPath(context, i, 512, 0, name);
            XtbMediaLocation.Text = name.ToString();
            if (Session["BackupOption_Media_Add_" + ObjectId.ToString()] != null)
            {
                uint mediaObjectid = uint.Parse(Session["BackupOption_Media_Add_" + ObjectId.ToString()].ToString());
                // Media and device slots are fixed arrays of 16 ids, with uint.MaxValue marking an
                // empty slot. An id already present stops the loop with j below 16, so nothing is
                // added; otherwise the id goes into the first empty slot. When all 16 slots are
                // full the new id is dropped, and the session key is still removed.
                for (j = 0; j < 16; j++)
                {
                    if (mediaObjectid == prop.mediaObjectId[j]) break;  // already exist
                }
                if (j == 16)
                {
                    for (j = 0; j < 16; j++)
                    {
                        if(prop.mediaObjectId[j] == uint.MaxValue)
                        {
                            prop.mediaObjectId[j] = mediaObjectid;
                            mediaListChange = true;
                            break;  // add the new entry
                        }
                    }
                }
                Session.Remove("BackupOption_Media_Add_" + ObjectId.ToString());
            }
            if (Session["BackupOption_Media_Delete_" + ObjectId.ToString()] != null)
            {
                uint mediaObjectid = uint.Parse(Session["BackupOption_Media_Delete_" + ObjectId.ToString()].ToString());
                // Only the first slot holding the id is cleared. An id that is not found changes
                // nothing and does not trigger a rebuild.
                for (j = 0; j < 16; j++)
                {
                    if (mediaObjectid == prop.mediaObjectId[j])
                    {
                        mediaListChange = true;
                        prop.mediaObjectId[j] = uint.MaxValue; // delete this entry
                        break;
                    }
                }
                Session.Remove("BackupOption_Media_Delete_" + ObjectId.ToString());
            }
            // Rebuilds the tree in slot order and skips empty slots. An id that DtbGetObject can
            // no longer read (nonzero result) is cleared from its slot, so stale entries also
            // disappear from prop.
            if (mediaListChange == true)
            {
                XtvMediaList.Nodes.Clear();
                for (j = 0; j < 16; j++)
                {
                    i = prop.mediaObjectId[j];
                    if (i == uint.MaxValue) continue;
                    result = Dtb.DtbGetObject(context, i, 0, obj);
                    if (result != 0)
                    {
                        prop.mediaObjectId[j] = uint.MaxValue;
                        continue;
                    }
                    // Node text is the parent's display path, a backslash and the object name. The
                    // node ID holds the object id, which the delete handlers later send to the
                    // confirmation page.
                    result = Dtb.DtbGetDisplayPath(context, obj.parentObjectId, uint.MaxValue, 0, name);
                    name.Append("\\");
                    name.Append(obj.name);
                    Microsoft.Web.UI.WebControls.TreeNode childnode = new Microsoft.Web.UI.WebControls.TreeNode();
                    childnode.Text = name.ToString();
                    childnode.CheckBox = false;
                    childnode.ID = obj.objectId.ToString();
                    childnode.ImageUrl = Backup.Components.ImageClass.GetImageUrl(obj.classId, obj.flags, true);
                    XtvMediaList.Nodes.Add(childnode);
                 }
            }
            // Device add and delete follow the same rules as media above, on the deviceObjectId
            // slots and the device tree.
            if (Session["BackupOption_Device_Add_" + ObjectId.ToString()] != null)
            {
                uint deviceObjectid = uint.Parse(Session["BackupOption_Device_Add_" + ObjectId.ToString()].ToString());
                for (j = 0; j < 16; j++)
                {
                    if (deviceObjectid == prop.deviceObjectId[j]) break;  // already exist
                }
                if (j == 16)
                {
                    for (j = 0; j < 16; j++)
                    {
                        if (prop.deviceObjectId[j] == uint.MaxValue)
                        {
                            prop.deviceObjectId[j] = deviceObjectid;
                            deviceListChange = true;
                            break;  // add the new entry
                        }
                    }
                }
                Session.Remove("BackupOption_Device_Add_" + ObjectId.ToString());
            }
            if (Session["BackupOption_Device_Delete_" + ObjectId.ToString()] != null)
            {
                uint deviceObjectid = uint.Parse(Session["BackupOption_Device_Delete_" + ObjectId.ToString()].ToString());
                for (j = 0; j < 16; j++)
                {
                    if (deviceObjectid == prop.deviceObjectId[j])
                    {
                        prop.deviceObjectId[j] = uint.MaxValue; // delete this entry
                        deviceListChange = true;
                        break;
                    }
                }
                Session.Remove("BackupOption_Device_Delete_" + ObjectId.ToString());
            }
            if (deviceListChange == true)
            {
                XtvDeviceList.Nodes.Clear();
                for (j = 0; j < 16; j++)
                {
                    i = prop.deviceObjectId[j];
                    if (i == uint.MaxValue) continue;
                    result = Dtb.DtbGetObject(context, i, 0, obj);
                    if (result != 0)
                    {
                        prop.deviceObjectId[j] = uint.MaxValue;
                        continue;
                    }
                    result = Dtb.DtbGetDisplayPath(context, obj.parentObjectId, 779, 0, name);
                    name.Append("\\");
                    name.Append(obj.name);
                    Microsoft.Web.UI.WebControls.TreeNode childnode = new Microsoft.Web.UI.WebControls.TreeNode();
                    childnode.Text = name.ToString();
                    childnode.CheckBox = false;
                    childnode.ID = obj.objectId.ToString();
                    childnode.ImageUrl = Backup.Components.ImageClass.GetImageUrl(obj.classId, obj.flags, true);
                    XtvDeviceList.Nodes.Add(childnode);
                 }
            }

            // Saving prop here makes the current edits, including slot changes, the state that
            // PutProperty and the next postback start from.
            Session["Property_BackupOption_" + objectId.ToString()] = prop;
        }

        /// <summary>
        /// Fills the page for one object. It sets the captions and list items, loads the options,
        /// selects the list entries that match the stored values, then runs CheckSession to build
        /// both trees and record the session copy. If the database read fails it returns before any
        /// selection is made, and nothing is put in the session.
        /// </summary>
        public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
        {
            prop      = new Dtb.cDTB_PRPJOBOPTIONS();
            Dtb.cDTB_OBJECT   obj = new Dtb.cDTB_OBJECT();
            StringBuilder     name = new StringBuilder(256);

            ObjectId = objectId;
            this.hContext = hContext;
            // ViewState keeps the id and context so that Page_Load can recover them on postback;
            // Page_Load does nothing while they are absent.
            this.ViewState["ObjectId"] = ObjectId;
            this.ViewState["Context"] = this.hContext;

            XbtAddDevice.Text = UI.Message(UI.cMSGID.MSG_ADD_DEVICE_TEXT);
            XbtDeleteDevice.Text = UI.Message(UI.cMSGID.MSG_DELETE_DEVICE_TEXT);
            XbtAddMedia.Text = UI.Message(UI.cMSGID.MSG_ADD_MEDIA_TEXT);
            XbtDeleteMedia.Text = UI.Message(UI.cMSGID.MSG_DELETE_MEDIA_TEXT);
            XbtMediaBrowse.Text = UI.Message(UI.cMSGID.MSG_MEDIA_BROWSE_TEXT);
            XbtMediaPassword.Text = UI.Message(UI.cMSGID.MSG_MEDIA_PASSWORD_TEXT);
            xbtAdvanceOpt.Text = UI.Message(UI.cMSGID.MSG_ADVANCE_OPTION_TEXT);

            XltAutoFormatMode.InnerText = UI.Message(UI.cMSGID.MSG_TD_AUTO_FORMAT);
            XltAutoVerifyMode.InnerText = UI.Message(UI.cMSGID.MSG_TD_AUTO_VERIFY);
            XltBackupMode.InnerText = UI.Message(UI.cMSGID.MSG_TD_BACKUP_MODE);
            XltChangeMode.InnerText = UI.Message(UI.cMSGID.MSG_TD_CHANGE_MODE);
            XltCompressionType.InnerText = UI.Message(UI.cMSGID.MSG_TD_COMPRESSION_TYPE);
            XltDelay.InnerText = UI.Message(UI.cMSGID.MSG_TD_PASS_DELAY);
            XltDevice.InnerText = UI.Message(UI.cMSGID.MSG_TD_DEVICE);
            XltLogOptions.InnerText = UI.Message(UI.cMSGID.MSG_TD_LOG_OPTIONS);
            XltMedia.InnerText = UI.Message(UI.cMSGID.MSG_TD_MEDIA);
            XltMediaLocation.InnerText = UI.Message(UI.cMSGID.MSG_TD_MEDIA_LOCATION);
            XltMediaName.InnerText = UI.Message(UI.cMSGID.MSG_TD_MEDIA_NAME);
            XltPasses.InnerText = UI.Message(UI.cMSGID.MSG_TD_NUM_PASSES);
            XltWriteMode.InnerText = UI.Message(UI.cMSGID.MSG_TD_WRITE_MODE);

            // Each list is filled from a message id. The position of each item must match the
            // indexes used in the switches below and in PutProperty.
            WebUtil.AddListItems(XdlAutoFormatMode, UI.cMSGID.MSG_LI_AUTO_FORMAT);
            WebUtil.AddListItems(XdlAutoVerifyMode, UI.cMSGID.MSG_LI_VERIFYMODE);
            WebUtil.AddListItems(XdlBackupMode, UI.cMSGID.MSG_LI_BACKUP_MODE);
            WebUtil.AddListItems(XdlChangeMode, UI.cMSGID.MSG_LI_CHANGE_MODE);
            WebUtil.AddListItems(XdlCompressionType, UI.cMSGID.MSG_LI_COMPRESSION_TYPE);
            WebUtil.AddListItems(XdlLogOptions, UI.cMSGID.MSG_LI_LOG_OPTIONS);
            WebUtil.AddListItems(XdlWriteMode, UI.cMSGID.MSG_LI_WRITEMODE);
            // take care of IE and non-IE browser
            String browser = Request.Browser.Browser;
            // Any browser whose name is not IE gets a fixed list width of 281 and scrolling tree
            // views.
            if (browser.ToUpper() != "IE")
            {
                XdlAutoFormatMode.Style["width"] = "281";
                XdlAutoVerifyMode.Style["width"] = "281";
                XdlLogOptions.Style["width"] = "281";
                XdlBackupMode.Style["width"] = "281";
                XdlChangeMode.Style["width"] = "281";
                XdlWriteMode.Style["width"] = "281";
                XdlCompressionType.Style["width"] = "281";
                   
                XtvDeviceList.Style["overflow"] = "auto";
                XtvMediaList.Style["overflow"] = "auto";
            }

            uint result;
            // A session copy from an earlier request wins over the database, so edits survive
            // round trips until they are saved or cancelled.
            if (Session["Property_BackupOption_" + objectId.ToString()] == null)
            {
                result = Dtb.DtbGetProperty(hContext, objectId, prop);
                if (result != 0) return;
            }
            else prop = (Dtb.cDTB_PRPJOBOPTIONS) Session["Property_BackupOption_" + objectId.ToString()];

            uint e;
            int index;
            uint min, max;
            uint i;

            // populate the control, frist the num of pass
            e = prop.numberPasses;
            // The passes list starts at 1 when the value is under 7, otherwise at the value minus
            // 7, and ends at the value plus 7. For example, 3 gives 1 to 10 and 20 gives 13 to 27.
            // The check keeps the unsigned subtraction from wrapping.
            if (prop.numberPasses < 7) min = 1;
            else min = prop.numberPasses - 7;
            max = prop.numberPasses + 7;
            for (i = min; i <= max; i++) XdlPasses.Items.Add(i.ToString());
            // IndexOf looks for the item whose text equals the stored number. When none matches,
            // as for a stored 0, it returns -1 and no item is selected.
            index = XdlPasses.Items.IndexOf(new System.Web.UI.WebControls.ListItem(e.ToString()));
            XdlPasses.SelectedIndex = index;

            // populate the control, second the pass delay
            e = prop.passDelay;
            // Delays step by 5 from min up to, but not including, max. For example, a delay of 40
            // gives 10, 15, ... 65, and a delay of 12 gives 2, 7, ... 37. The check before
            // subtracting keeps the unsigned value from wrapping below zero.
            if (prop.passDelay < 30) min = e % 5;
            else min = e - 30;
            max = prop.passDelay + 30;
            for (i = min; i < max; i += 5) XdlDelay.Items.Add(i.ToString());
            index = XdlDelay.Items.IndexOf(new System.Web.UI.WebControls.ListItem(e.ToString()));
            XdlDelay.SelectedIndex = index;

            // populate the control, third the log options
            index = 0;
            // Bits 0x01, 0x02 and 0x04 each map to one entry, indexes 1 to 3, and no bits gives 0.
            // Any mix of these bits, such as 0x03, matches no case and shows index 0.
            switch (prop.jobOptions & 0x07)
            {
                case 0: index = 0; break;
                case 1: index = 1; break;
                case 2: index = 2; break;
                case 4: index = 3; break;
            }
            XdlLogOptions.SelectedIndex = index;

            // populate the control, fourth the backup mode
            index = 0;
            // Backup mode lives in bits 0x8000, 0x10000 and 0x20000; for example, jobOptions
            // 0x10005 masks to 0x10000 and selects index 2. The switches below follow the same
            // pattern with their own masks, and PutProperty maps each index back to the same bit.
            switch (prop.jobOptions & 0x38000)
            {
                case 0: index = 0; break;
                case 0x8000: index = 1; break;
                case 0x10000: index = 2; break;
                case 0x20000: index = 3; break;
            }
            XdlBackupMode.SelectedIndex = index;

            // populate the control, fifth the change Mode
            index = 0;
            // Both bits set (0x600) matches no case and falls back to index 0. The same holds for
            // 0x18, 0x60 and 0x180 below.
            switch (prop.jobOptions & 0x600)
            {
                case 0: index = 0; break;
                case 0x200: index = 1; break;
                case 0x400: index = 2; break;
            }
            XdlChangeMode.SelectedIndex = index;

            // populate the control, sixth the write mode
            index = 0;
            switch (prop.jobOptions & 0x18)
            {
                case 0: index = 0; break;
                case 0x08: index = 1; break;
                case 0x10: index = 2; break;
            }
            XdlWriteMode.SelectedIndex = index;

            // populate the control, seventh the verify Mode
            index = 0;
            switch (prop.jobOptions & 0x60)
            {
                case 0: index = 0; break;
                case 0x20: index = 1; break;
                case 0x40: index = 2; break;
            }
            XdlAutoVerifyMode.SelectedIndex = index;

            // populate the control, eighth the compress type
            index = 0;
            // compType is a plain value, not a bit field. The values 0, 1, 14 and 15 map to
            // indexes 0 to 3, and any other value shows index 0.
            switch (prop.compType)
            {
                case 0: index = 0; break;
                case 1: index = 1; break;
                case 14: index = 2; break;
                case 15: index = 3; break;
            }
            XdlCompressionType.SelectedIndex = index;

            // populate the control, ninth the auto format mode
            index = 0;
            switch (prop.jobOptions & 0x180)
            {
                case 0: index = 0; break;
                case 0x80: index = 1; break;
                case 0x100: index = 2; break;
            }
            XdlAutoFormatMode.SelectedIndex = index;

            // set the auto format name
            XtbMediaName.Text = prop.autoFormatName.ToString();

            // Forcing both flags makes CheckSession build the trees from the loaded slots even
            // when no popup result is waiting.
            deviceListChange = true;
            mediaListChange = true;
            CheckSession(app, hContext, objectId);

            // Read-only mode only disables the controls. Values are still loaded, and the session
            // copy is still written by CheckSession above.
            if (readonlyFlag == true)
            {
                XbtAddDevice.Enabled = false;
                XbtAddMedia.Enabled = false;
                XbtDeleteMedia.Enabled = false;
                XbtDeleteDevice.Enabled = false;
                XbtMediaBrowse.Enabled = false;
                XbtMediaPassword.Enabled = false;

                XdlAutoFormatMode.Enabled = false;
                XdlLogOptions.Enabled = false;
                XdlAutoVerifyMode.Enabled = false;
                XdlBackupMode.Enabled = false;
                XdlChangeMode.Enabled = false;
                XdlCompressionType.Enabled = false;
                XdlDelay.Enabled = false;
                XdlPasses.Enabled = false;
                XdlWriteMode.Enabled = false;

                XtvDeviceList.Enabled = false;
                XtvMediaList.Enabled = false;

                XtbMediaLocation.Enabled = false;
                XtbMediaName.Enabled = false;
                xbtAdvanceOpt.Enabled = false;
            }
        }

        /// <summary>
        /// Copies the selections back into the session copy and writes it under the job options
        /// property id. The slot arrays, the media location folder and the password are not read
        /// from controls here; they come from the session copy as CheckSession left it.
        /// </summary>
        public void PutProperty(Global app, uint hContext, uint objectId, uint other)
        {
            uint result;
            Dtb.cDTB_PRPJOBOPTIONS prop = new Dtb.cDTB_PRPJOBOPTIONS();
            // This relies on GetProperty or Page_Load having already stored the options under this
            // session key (there is none to save if that load failed). Each field below is
            // overwritten from the controls.
            if (Session["Property_BackupOption_" + objectId.ToString()] == null) return;
            prop = (Dtb.cDTB_PRPJOBOPTIONS) Session["Property_BackupOption_" + objectId.ToString()];

            // Requires an item selected in each list. The text is one of the numbers added in
            // GetProperty, so it parses straight back to the value.
            prop.numberPasses = uint.Parse(XdlPasses.SelectedItem.Text);
            prop.passDelay = uint.Parse(XdlDelay.SelectedItem.Text);

            prop.autoFormatName = XtbMediaName.Text;

            // Each field is cleared with its mask before the chosen bit is set, so the old choice
            // never stays behind; for example, backup mode index 3 over a stored 0x8000 leaves
            // only 0x20000. Bits outside the masks are kept as loaded, and index 0 leaves none of
            // the field's bits set.
            prop.jobOptions &= ~0x180u;
            switch (XdlAutoFormatMode.SelectedIndex) 
            {
                case 0:
                    break;
            case 1:
                prop.jobOptions |= 0x80;
                break;
            case 2:
                prop.jobOptions |= 0x100;
                break;
            }

            prop.jobOptions &= ~0x60u;
            switch (XdlAutoVerifyMode.SelectedIndex) 
            {
                case 0:
                    break;
            case 1:
                prop.jobOptions |= 0x20;
                break;
            case 2:
                prop.jobOptions |= 0x40;
                break;
            }

            prop.jobOptions &= ~0x38000u;
            switch (XdlBackupMode.SelectedIndex) 
            {
                case 0:
                    break;
                case 1:
                    prop.jobOptions |= 0x8000;
                    break;
                case 2:
                    prop.jobOptions |= 0x10000;
                    break;
            case 3:
                prop.jobOptions |= 0x20000;
                break;
            }

            prop.jobOptions &= ~0x600u;
            switch (XdlChangeMode.SelectedIndex) 
            {
                case 0:
                    break;
                case 1:
                    prop.jobOptions |= 0x200;
                    break;
                case 2:
                    prop.jobOptions |= 0x400;
                    break;
            }

            prop.jobOptions &= ~0x07u;
            switch (XdlLogOptions.SelectedIndex) 
            {
                case 0:
                    break;
                case 1:
                    prop.jobOptions |= 0x01;
                    break;
                case 2:
                    prop.jobOptions |= 0x02;
                    break;
            case 3:
                prop.jobOptions |= 0x04;
                break;
            }

            prop.jobOptions &= ~0x18u;
            switch (XdlWriteMode.SelectedIndex) 
            {
                case 0:
                    break;
                case 1:
                    prop.jobOptions |= 0x08;
                    break;
            case 2:
                prop.jobOptions |= 0x10;
                break;

            }

            // Compression is assigned rather than masked. A selection outside 0 to 3 leaves
            // compType as loaded.
            switch (XdlCompressionType.SelectedIndex) 
            {
                case 0:
                    prop.compType = 0;
                    break;
                case 1:
                    prop.compType = 1;
                    break;
                case 2:
                    prop.compType = 14;
                    break;
            case 3:
                prop.compType = 15;
                break;
            }
            // This property id is the same one that GetPropertyId returns and that the advanced
            // options popup receives.
            result = Dtb.DtbPutProperty(hContext, objectId, (uint)Dtb.cDTB_PID.cPID_BKP_JOB_OPTIONS, prop);
            // When other is nonzero, or the write fails (the error is shown), the session copy is
            // kept, so further edits continue from the edited state.
            if (!app.Check(result) && other == 0) base.Session.Remove("Property_BackupOption_" + objectId.ToString());
        }

        /// <summary>
        /// Dropping the session copy discards unsaved edits, including slot changes, so the next
        /// GetProperty reads the options from the database again.
        /// </summary>
        public void OnCancel(Global pApp, uint hContext, uint objectId)
        {
            base.Session.Remove("Property_BackupOption_" + objectId.ToString());
        }


        #region Web Form Designer generated code

        /// <summary>
        /// Caption for this property page, taken from the message table.
        /// </summary>
        public string GetPropertyName()
        {
            return UI.Message(UI.cMSGID.MSG_PROPERTY_BACKUP_OPTION);
        }

        /// <summary>
        /// Property id that this page edits; PutProperty and the advanced options popup use the
        /// same id.
        /// </summary>
        public Dtb.cDTB_PID GetPropertyId()
        {
            return Dtb.cDTB_PID.cPID_BKP_JOB_OPTIONS;
        }

        /// <summary>
        /// On postback, restores the id and context from ViewState, reloads prop from the session
        /// copy or the database, and runs CheckSession so results left by a popup since the last
        /// request are applied. Nothing happens on a first load or before GetProperty has stored
        /// the ViewState values, and a failed database read returns before CheckSession.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if ((this.ViewState["Context"] == null) || (this.ViewState["ObjectId"] == null)) return;

            if(IsPostBack == true)
            {
                Global app = (Global) Context.ApplicationInstance;
                uint result;

                if (this.ViewState["Context"] != null) hContext = (uint) this.ViewState["Context"];
                else return;
                if (this.ViewState["ObjectId"] != null) ObjectId = (uint) this.ViewState["ObjectId"];
                else return;

                prop      = new Dtb.cDTB_PRPJOBOPTIONS();

                if (Session["Property_BackupOption_" + ObjectId.ToString()] == null)
                {
                    result = Dtb.DtbGetProperty(hContext, ObjectId, prop);
                    if (result != 0) return;
                }
                else prop = (Dtb.cDTB_PRPJOBOPTIONS) Session["Property_BackupOption_" + ObjectId.ToString()];


                CheckSession(app, hContext, ObjectId);
            }


        }

        /// <summary>
        /// InitializeComponent wires the Load handler and the button clicks. Without it, Page_Load
        /// would never run and popup results would not be applied on postback.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///        Required method for Designer support - do not modify
        ///        the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            XdlPasses.SelectedIndexChanged += new System.EventHandler(this.XdlPasses_SelectedIndexChanged);
            XbtAddDevice.Click += new System.EventHandler(this.XbtAddDevice_Click);
            XbtDeleteDevice.Click += new System.EventHandler(this.XbtDeleteDevice_Click);
            XbtAddMedia.Click += new System.EventHandler(this.XbtAddMedia_Click);
            XbtDeleteMedia.Click += new System.EventHandler(this.XbtDeleteMedia_Click);
            XbtMediaBrowse.Click += new System.EventHandler(this.XbtMediaBrowse_Click);
            XbtMediaPassword.Click += new System.EventHandler(this.XbtMediaPassword_Click);
            xbtAdvanceOpt.Click += new System.EventHandler(this.xbtAdvanceOpt_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void XdlPasses_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Asks for confirmation in Page_YesNo.aspx instead of deleting directly. It passes the
        /// selected node's ID, which is the device object id set when the tree was built, as
        /// other2, and the key that CheckSession reads for device deletes as other3. With no node
        /// selected, nothing opens.
        /// </summary>
        private void XbtDeleteDevice_Click(object sender, System.EventArgs e)
        {
            Microsoft.Web.UI.WebControls.TreeNode childNode = new Microsoft.Web.UI.WebControls.TreeNode();
            childNode = XtvDeviceList.GetNodeFromIndex(XtvDeviceList.SelectedNodeIndex);
            if (childNode == null) return;
            // The string is a quoted argument list (URL, then window name, then window features)
            // handed to WebUtil.PopupWindow.
            String sURL = "'Page_YesNo.aspx?view=BACKUP&objectId=" + ObjectId.ToString() +
                        "&messageId=" + ((uint)UI.cMSGID.MSG_DELETE_ARE_YOU_SURE).ToString() +
                        "&other1=Property_BackupOption.ascx&other2=" + childNode.ID.ToString() +
                        "&other3=BackupOption_Device_Delete_" + ObjectId.ToString() +
                        "','Delete','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";

            WebUtil.PopupWindow(Page, sURL, false);
        }

        /// <summary>
        /// Same flow as the device delete, using the media tree and the media delete key.
        /// </summary>
        private void XbtDeleteMedia_Click(object sender, System.EventArgs e)
        {
            Microsoft.Web.UI.WebControls.TreeNode childNode = new Microsoft.Web.UI.WebControls.TreeNode();
            childNode = XtvMediaList.GetNodeFromIndex(XtvMediaList.SelectedNodeIndex);
            if (childNode == null) return;
            String sURL = "'Page_YesNo.aspx?view=BACKUP&objectId=" + ObjectId.ToString() +
                        "&messageId=" + ((uint)UI.cMSGID.MSG_DELETE_ARE_YOU_SURE).ToString() +
                        "&other1=Property_BackupOption.ascx&other2=" + childNode.ID.ToString() +
                        "&other3=BackupOption_Media_Delete_" + ObjectId.ToString() +
                        "','Delete','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";

            WebUtil.PopupWindow(Page, sURL, false);
        }

        /// <summary>
        /// Opens the object picker on the DEVICE view. The sessionControl parameter names the key
        /// that CheckSession later reads to fill a free device slot.
        /// </summary>
        private void XbtAddDevice_Click(object sender, System.EventArgs e)
        {
            String sURL = "'Page_SelectObject.aspx?view=DEVICE&objectId=" + ObjectId.ToString() + 
                            "&sessionControl=BackupOption_Device_Add_" + ObjectId.ToString() +
                            "','SelectDevice','width=550,height=420,scrollbars=true,alwaysRaised=yes,resizable=yes'";

            WebUtil.PopupWindow(Page, sURL, false);
        }


        /// <summary>
        /// Opens the object picker on the MEDIA view. Its key feeds the media slot add in
        /// CheckSession.
        /// </summary>
        private void XbtAddMedia_Click(object sender, System.EventArgs e)
        {
            String sURL = "'Page_SelectObject.aspx?view=MEDIA&objectId=" + ObjectId.ToString() + 
                            "&sessionControl=BackupOption_Media_Add_" + ObjectId.ToString() + 
                            "','SelectDevice','width=550,height=420,scrollbars=true,alwaysRaised=yes,resizable=yes'";

            WebUtil.PopupWindow(Page, sURL, false);
        }

       
        /// <summary>
        /// Advanced options are edited on a separate page, which gets the context handle, the
        /// object id and the job options property id in the query string.
        /// </summary>
        private void xbtAdvanceOpt_Click(object sender, System.EventArgs e)
        {
            uint PID = (uint) Dtb.cDTB_PID.cPID_BKP_JOB_OPTIONS;

            String sURL = "'Page_AdvancedOptions.aspx?hContext=" + hContext.ToString() + 
                            "&objectId=" + ObjectId.ToString() + "&pid=" + PID.ToString() +
                            "','AdvancedOptions','width=560,height=400,alwaysRaised=yes, resizable=yes'";
            WebUtil.PopupWindow(Page, sURL, false);
        }

        /// <summary>
        /// Uses the same MEDIA picker as Add Media but with the browse key. CheckSession stores
        /// that value as autoFormatParentFolder and shows its display path in the media location
        /// box.
        /// </summary>
        private void XbtMediaBrowse_Click(object sender, System.EventArgs e)
        {
            String sURL = "'Page_SelectObject.aspx?view=MEDIA&objectId=" + ObjectId.ToString() + 
                            "&sessionControl=BackupOption_Media_Browse_" + ObjectId.ToString() + 
                            "','SelectDevice','width=550,height=420,scrollbars=true,alwaysRaised=yes,resizable=yes'";

            WebUtil.PopupWindow(Page, sURL, false);
        }

        /// <summary>
        /// The password page gets the password key, and CheckSession copies the string found under
        /// it into autoFormatPassword.
        /// </summary>
        private void XbtMediaPassword_Click(object sender, System.EventArgs e)
        {
            String sURL = "'Page_MediaPassword.aspx?view=BACKUP&objectId=" + ObjectId.ToString() + 
                            "&sessionControl=BackupOption_Media_Password_" + ObjectId.ToString() + 
                            "','SelectPassword','width=420,height=370,scrollbars=true,alwaysRaised=yes,resizable=yes'";

            WebUtil.PopupWindow(Page, sURL, false);
        }
    }
}
