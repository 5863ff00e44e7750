/*
 * Runs one device operation, such as format, erase, rewind, retension, identify, import, clean,
 * restore, sort, move, insert, remove, eject, rename or password change, on a device object picked
 * by query string, and shows its progress in a popup page. Page_Load resolves the view's context
 * handle, fills the labels and the media and device fields, and sets up the loader grid when the
 * device has a loader. The action button, or autorun on first load, goes through ProcessAutorun to
 * a Begin method. That method builds an operation header, collects the selected loader elements
 * and starts an asynchronous call with UpdateOpStatus as its callback. The callback and the eject
 * threads write progress into Session keys such as "status", "m_bIsRunning", "m_bStop" and
 * "redirectStruct". Every later request reads those keys back in Page_Load, PreRender and
 * UpdateControls, and a generated timer script posts the form again so the page keeps polling.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup.Components;
using System.Text;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;
using System.Web;
using System.Data;
using System.Drawing;
using System.Threading;
namespace Backup
{
    /// <summary>
    /// ASP.NET builds a new instance of this class for every request, so fields such as
    /// m_bIsRunning start at their defaults each time. Any state that must outlive one request is
    /// kept in Session or ViewState and copied back into the fields.
    /// </summary>
    public class Page_Device : Page
    {
        /// <summary>
        /// Describes a popup to open on the next render. UpdateEndStatus stores it in
        /// Session["redirectStruct"], and UpdateControls turns it into the argument string for
        /// WebUtil.PopupWindow and then clears it.
        /// </summary>
        public struct REDIRECTSTRUCT
        {
            /// <summary>
            /// Page URL without a query string, for example "Page_Error.aspx".
            /// </summary>
            public string page;
            /// <summary>
            /// Query string without the leading '?'. UpdateControls reads its Length, so it must be
            /// non-null whenever the struct is stored.
            /// </summary>
            public string args;
            /// <summary>
            /// window.open style feature list, appended as the third quoted argument.
            /// </summary>
            public string windowParams;
            /// <summary>
            /// Window name, appended as the second quoted argument. Its Length is also read
            /// unchecked, so it must be set.
            /// </summary>
            public string pageName;
        }

        protected TextBox xtfMediaName;
        protected TextBox xtfPassword;
        protected Literal XltDevice;
        protected Button xbnActionButton;
        protected Button xbnStopButton;
        protected Button xbnCloseButton;
        protected TextBox xtfConfirmPassword;
        /// <summary>
        /// Shows the display path of the media folder whose id is held in MEDIAObjectId.
        /// </summary>
        protected TextBox MEDIAObjectName;
        /// <summary>
        /// Shows the name of the device whose id is held in DEVICEObjectId.
        /// </summary>
        protected TextBox DEVICEObjectName;
        protected HtmlTable TextTable;
        protected TextBox xtfObjectText;
        /// <summary>
        /// Decimal object id of the media folder, posted back with the form. BeginFormat and
        /// BeginImport parse it as mediaFolderId, so it must hold digits when those run.
        /// </summary>
        protected HtmlInputHidden MEDIAObjectId;
        /// <summary>
        /// Decimal id of the device being worked on. Postbacks parse this instead of the query
        /// string, so a device picked through the browse popup takes effect.
        /// </summary>
        protected HtmlInputHidden DEVICEObjectId;
        protected TextBox xtfStatusText;
        protected Button xbnBrowseMediaButton;
        protected Button xbnBrowseDevicesButton;
        protected Button xbnTogglePassword;
        protected Literal XltMediaFolder;
        protected Literal XltStatus;
        protected Literal XltObject;
        protected Button xbnRefresh;
        protected Literal XltMediaName;
        protected Literal XltPassword;
        protected Literal XltConfirmPassword;
        protected System.Web.UI.WebControls.Image ximgAnimation;
        protected Literal XltCaption;
        protected HtmlTable folderTable;
        protected HtmlTable statusTable;
        protected Literal xltRefreshInterval;
        /// <summary>
        /// Holds the items "0", "10", "20" and "30". An item's index times 10 is the polling delay
        /// in seconds.
        /// </summary>
        protected DropDownList xddlRefreshInterval;
        /// <summary>
        /// Grid of loader elements. Checked rows become the element list sent with each operation.
        /// </summary>
        protected LoaderList xdgLoaderList;
        protected CheckBox xcbxAutoIdentify;
        protected Label xltWhich;
        /// <summary>
        /// Choice list used by restore and sort. BeginRestoreDB and BeginSort read only its
        /// SelectedIndex.
        /// </summary>
        protected DropDownList xddlWhich;
        protected HtmlGenericControl PageTitle;

        /// <summary>
        /// Taken from Request["view"] on every load. App.GetView maps it to a context handle, and a
        /// handle of 0 stops the page from doing any further work.
        /// </summary>
        public string ViewName;
        public uint ViewRootObjectId = 0;
        public bool ViewEnableCheckBox = false;

        /// <summary>
        /// Set at the top of Page_Load. Click handlers run after Load in the page lifecycle, so
        /// they can rely on it.
        /// </summary>
        Global App;
        /// <summary>
        /// Copy of Session["m_bIsRunning"] for the current request. Only the Session value survives
        /// to the next request.
        /// </summary>
        protected bool m_bIsRunning = false;
        protected bool m_bIsTimerRunning = false;
        protected bool m_ImportThreadRunning = false;
        protected bool m_Thread2Running = false;
        /// <summary>
        /// True asks a running operation to stop. The CHECK callback reads the Session copy, not
        /// this field.
        /// </summary>
        protected bool m_bStop = false;
        /// <summary>
        /// Context handle saved when an operation starts. UpdateStatus uses it for the per-element
        /// status query.
        /// </summary>
        protected uint m_hContext;
        /// <summary>
        /// Device object id saved when an operation starts. UpdateStatus uses it, and it also forms
        /// part of the loader table Session key and the properties popup name.
        /// </summary>
        protected uint m_objectId;
        protected uint m_lastTimeStamp;
        /// <summary>
        /// Seconds between automatic status posts. It is restored from ViewState in Page_Load and
        /// may be changed later in the same request by the interval drop-down handler.
        /// </summary>
        protected int m_delayInterval;
        protected int m_formatType;
        /// <summary>
        /// Holds the worker thread that runs an eject, so the request can return while the device
        /// call finishes.
        /// </summary>
        protected System.Threading.Thread ThreadA;
        protected System.Threading.Thread ThreadB;
        protected bool autorun = false;
        /// <summary>
        /// True when the device has a loader object. It decides whether progress is drawn in the
        /// loader grid or in the status text box.
        /// </summary>
        protected bool isLoader = false;
        /// <summary>
        /// Popup description built in UpdateEndStatus, or read back from Session in UpdateControls.
        /// </summary>
        private REDIRECTSTRUCT m_redirect;
        /// <summary>
        /// Resolves the context handle and, on the first load, fills every label and field from the
        /// query string. On postbacks it restores animation, device and status from Session. Either
        /// way it then configures the loader grid and the polling interval; for a device without a
        /// loader, on the first load, it may start the operation at once.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            StringBuilder sbRet = new StringBuilder(256);
            Dtb.cDTB_OBJECT objectData = new Dtb.cDTB_OBJECT();


            int i = 0;
            uint elementCount = 0;
            uint objectId;
            uint errorCode = 0;
            uint hContext = 0;

            autorun = false;

            App = (Global)this.Context.ApplicationInstance;

            // Without a connection the window is closed and nothing else on the page is set up.
            if (!App.IsConnected())
            {
                WebUtil.CloseWindow(Page);
                return;
            }

            ViewName = Request["view"];
            // A zero handle means the view can't be used. The method returns before any control is
            // filled, so the page renders with its defaults.
            hContext = App.GetView(ViewName);
            if (hContext == 0)
                return;

            // The eject worker threads read the handle back from Session rather than from the
            // page.
            Session["hContext"] = hContext;

            // The first request sets up the labels, the default media folder, the device fields,
            // the layout and the loader mask. Postbacks keep these values through view state.
            if (!Page.IsPostBack)
            {
                m_bIsRunning = false;

                XltMediaName.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Media_Name);
                XltPassword.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Media_Password);
                XltConfirmPassword.Text = UI.Message(UI.cMSGID.ChangePasswordWindow_Text_ConfirmPassword);
                XltConfirmPassword.Text = UI.Message(UI.cMSGID.ChangePasswordWindow_Text_ConfirmPassword);
                XltMediaFolder.Text = UI.Message(UI.cMSGID.FormatWindow_Text_MediaFolder);
                XltDevice.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Device);
                XltStatus.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Status);
                XltObject.Text = UI.Message(UI.cMSGID.FormatWindow_Text_MediaObject);
                xbnTogglePassword.Text = UI.Message(UI.cMSGID.FormatWindow_Button_Password);
                xbnStopButton.Text = UI.Message(UI.cMSGID.FormatWindow_Button_Stop);
                xbnCloseButton.Text = UI.Message(UI.cMSGID.FormatWindow_Button_Close);
                xbnBrowseMediaButton.Text = UI.Message(UI.cMSGID.FormatWindow_Button_Browse);
                xbnBrowseDevicesButton.Text = UI.Message(UI.cMSGID.FormatWindow_Button_Browse);
                xbnRefresh.Text = UI.Message(UI.cMSGID.FormatWindow_Button_Refresh);
                xtfMediaName.Text = UI.Message(UI.cMSGID.MediaDefault_Label);

                // The animation and the password fields start hidden. TogglePassword_Click shows
                // the password fields, and the operation flags show the animation.
                ximgAnimation.Visible = false;

                XltPassword.Visible = false;
                XltConfirmPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                xtfPassword.Visible = false;
                xbnRefresh.Visible = false;

                // Looks up the object with the fixed id 0xFFFFFFFA and then its display path. Its
                // id becomes the initial media folder id that format and import send.
                errorCode = Dtb.DtbGetObject(hContext, 0xFFFFFFFA, 0, objectData);
                // A true result from App.Check ends the load here, so the device fields and layout
                // are left unset.
                if (App.Check(errorCode, "Page_device:175"))
                    return;

                errorCode = Dtb.DtbGetDisplayPath(hContext, objectData.objectId, 0xFFFFFFFA, 0, sbRet);
                if (App.Check(errorCode, "Page_device:179"))
                    return;

                MEDIAObjectName.Text = sbRet.ToString();
                MEDIAObjectId.Value = objectData.objectId.ToString();

                // The objectId query parameter is required; uint.Parse throws if it is missing or
                // not a number.
                objectId = uint.Parse(Request["objectId"]);

                // The device's name and id are copied into the device fields. Every later postback
                // reads the hidden id instead of the query string.
                errorCode = Dtb.DtbGetObject(hContext, uint.Parse(Request["objectId"]), 0, objectData);
                DEVICEObjectName.Text = objectData.name;
                DEVICEObjectId.Value = objectData.objectId.ToString();

                // The action comes in as localized button text. SetupWindow, MapOperation and
                // ProcessAutorun all pick the operation by comparing this text with UI.Message
                // results, so the caller must send exactly one of those strings.
                xbnActionButton.Text = Request["action"];
                xtfStatusText.Text = UI.Message(UI.cMSGID.FormatWindow_Text_State_Idle);


                SetupWindow(xbnActionButton.Text);

                //set up data for dropdown
                for (i = 0; i < 4; i++)
                    xddlRefreshInterval.Items.Add(((i * 10).ToString()));

                // MapOperation turns the action into an operation type. The loader library returns
                // the matching enable mask, which limits what the loader grid lists for this page.
                uint opMask = 0x00000000;
                uint opType = 0;

                MapOperation(ref opType);
                DtbLoader.DtbLdrGetOpMask(opType, 1, ref opMask);
                xdgLoaderList.SetEnumMask(opMask, "Page_Device");
            }
            else
            {
                // The operation start and the callback record the animation state in Session, and
                // it is applied again here on every postback.
                if (Session["imageUrl"] != null)
                    ximgAnimation.ImageUrl = (string)Session["imageUrl"];
                else
                    ximgAnimation.ImageUrl = "";

                if (Session["imageVisible"] != null)
                    ximgAnimation.Visible = (bool)Session["imageVisible"];
                else
                    ximgAnimation.Visible = false;

                // Reads the posted device id, which the device browse popup may have replaced, and
                // refreshes its name.
                objectId = uint.Parse(DEVICEObjectId.Value);

                errorCode = Dtb.DtbGetObject(hContext, objectId, 0, objectData);
                DEVICEObjectName.Text = objectData.name;
                DEVICEObjectId.Value = objectData.objectId.ToString();

                // Shows the latest status text that a callback or eject thread wrote.
                if (Session["status"] != null)
                    xtfStatusText.Text = (string)Session["status"];
            }

            uint loaderObjectId = 0;
            // Runs on every request. A zero result means the device has a loader, and
            // loaderObjectId then holds the loader's object id.
            errorCode = Dtb2.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errorCode == 0)
            {
                // Points the grid at the loader object. m_bListDevices false keeps it on elements
                // of this loader.
                xdgLoaderList.m_hContext = hContext;
                xdgLoaderList.m_objectId = loaderObjectId;
                xdgLoaderList.m_viewName = ViewName;
                xdgLoaderList.m_bListDevices = false;
                isLoader = true;
            }
            else
            {
                // Without a loader there are no elements to pick, so the grid is disabled and
                // hidden.
                xdgLoaderList.xdgLoader.Enabled = false;
                xdgLoaderList.m_hContext = 0;
                xdgLoaderList.m_objectId = 0;
                xdgLoaderList.m_viewName = "";
                xdgLoaderList.m_bListDevices = false;
                isLoader = false;
                xdgLoaderList.Visible = false;

                // For a device without a loader, every action except InsertMedia gets a
                // status-only layout. On the first load the action is started at once through
                // ProcessAutorun. InsertMedia is left for the user, because it reads the name and
                // password fields.
                if (xbnActionButton.Text != UI.Message(UI.cMSGID.FormatWindow_Button_InsertMedia))
                {
                    folderTable.Visible = false;
                    TextTable.Visible = false;
                    xdgLoaderList.Visible = false;
                    xtfStatusText.Visible = true;
                    xbnStopButton.Visible = true;
                    xbnCloseButton.Visible = true;

                    if (!Page.IsPostBack)
                        ProcessAutorun(hContext, objectId);

                }
            }


            //acquire the refresh interval time
            if (ViewState["delayInterval"] != null)
                m_delayInterval = (int)ViewState["delayInterval"];
            else
            {
                m_delayInterval = 10;
                xddlRefreshInterval.SelectedIndex = 1;
                xbnRefresh.Visible = false;
                ViewState["delayInterval"] = m_delayInterval;
            }



        }


        /// <summary>
        /// Runs after the click handlers, so it sees any Session flags that a Begin method has just
        /// set. The scripts and control states are only produced once an operation has recorded
        /// Session["m_bIsRunning"].
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            Session["EnableCheck"] = true;
            if (Session["m_bIsRunning"] != null)
            {
                // The scripts depend on whether an operation is running: polling and ConfirmStop
                // while running, ConfirmRun when idle.
                CreateScript((bool)Session["m_bIsRunning"]);
                UpdateControls(false);
            }

        }

        /// <summary>
        /// Shows or hides the two password boxes and their labels together, keyed on the current
        /// visibility of xtfPassword.
        /// </summary>
        private void TogglePassword_Click(object sender, System.EventArgs e)
        {
            if (xtfPassword.Visible == false)
            {
                xtfPassword.Visible = true;
                xtfConfirmPassword.Visible = true;
                XltPassword.Visible = true;
                XltConfirmPassword.Visible = true;
            }
            else
            {
                xtfPassword.Visible = false;
                XltConfirmPassword.Visible = false;
                XltPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
            }
        }

        /// <summary>
        /// sets up the window to display info based on which button triggers the window
        /// </summary>
        /// <param name="Action">the text from the pushed button.  used to compare with language options</param>
        private void SetupWindow(string Action)
        {
            // Hides the choice list, object text and auto-identify box first. Each matching branch
            // below then shows what its action needs. The branches are independent ifs on
            // localized text, so only branches whose message equals Action have any effect.
            xddlWhich.Visible = false;
            XltObject.Visible = false;
            xtfObjectText.Visible = false;
            xcbxAutoIdentify.Visible = false;

            xltWhich.Visible = false;
            xddlWhich.Visible = false;

            // Format layout: media name, media folder, password toggle and status. The password
            // boxes stay hidden until toggled.
            if (Action == UI.Message(UI.cMSGID.FormatWindow_Button_InsertMedia))
            {
                XltMediaName.Visible = true;
                xtfMediaName.Visible = true;
                XltMediaFolder.Visible = true;
                xbnTogglePassword.Visible = true;
                xtfStatusText.Visible = true;
                XltStatus.Visible = true;
                XltPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                xtfPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                XltObject.Visible = false;
                xtfObjectText.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.IDS_INSERT_MEDIA);
            }

            // Long erase needs only the device and status, so the name, folder and password inputs
            // are hidden.
            if (Action == UI.Message(UI.cMSGID.FormatWindow_Button_LongErase))
            {
                XltMediaName.Visible = false;
                xtfMediaName.Visible = false;
                XltMediaFolder.Visible = false;
                xbnTogglePassword.Visible = false;
                xtfStatusText.Visible = true;
                XltStatus.Visible = true;
                xbnBrowseMediaButton.Visible = false;
                MEDIAObjectName.Visible = false;
                XltPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                xtfPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                XltObject.Visible = false;
                xtfObjectText.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaFormat_Title_LongErase);
            }

            // Short erase uses the same reduced layout as long erase, with its own title.
            if (Action == UI.Message(UI.cMSGID.FormatWindow_Button_ShortErase))
            {
                XltMediaName.Visible = false;
                xtfMediaName.Visible = false;
                XltMediaFolder.Visible = false;
                xbnTogglePassword.Visible = false;
                xtfStatusText.Visible = true;
                XltStatus.Visible = true;
                xbnBrowseMediaButton.Visible = false;
                MEDIAObjectName.Visible = false;
                XltPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                xtfPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                XltObject.Visible = false;
                xtfObjectText.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaFormat_Title_ShortErase);
            }

            // Rewind hides the folder row, the device label and the text table.
            if (Action == UI.Message(UI.cMSGID.FormatWindow_Button_Rewind))
            {
                XltMediaFolder.Visible = false;
                MEDIAObjectName.Visible = false;
                xbnBrowseMediaButton.Visible = false;
                XltDevice.Visible = false;
                XltObject.Visible = false;
                xtfObjectText.Visible = false;
                TextTable.Visible = false;
                xbnTogglePassword.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaFormat_Title_Rewind);
            }

            // Retension uses the same reduced layout as rewind.
            if (Action == UI.Message(UI.cMSGID.FormatWindow_Button_Retension))
            {
                XltMediaFolder.Visible = false;
                MEDIAObjectName.Visible = false;
                xbnBrowseMediaButton.Visible = false;
                XltDevice.Visible = false;
                XltObject.Visible = false;
                xtfObjectText.Visible = false;
                TextTable.Visible = false;
                xbnTogglePassword.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaFormat_Title_Retension);
            }

            // Change password reuses the name and password fields under new labels and masks both
            // boxes. The folder and status tables are hidden because the operation runs
            // synchronously.
            if (Action == UI.Message(UI.cMSGID.MediaDefault_Button_ChangePassword))
            {
                XltMediaName.Text = UI.Message(UI.cMSGID.MediaDefault_Label_ChangePasswordHeader);
                XltPassword.Text = UI.Message(UI.cMSGID.MediaDefault_Label_ChangePasswordNewPassword);
                XltConfirmPassword.Text = UI.Message(UI.cMSGID.MediaDefault_Label_ChangePasswordConfirmPassword);
                xtfPassword.TextMode = TextBoxMode.Password;
                xtfConfirmPassword.TextMode = TextBoxMode.Password;
                folderTable.Visible = false;
                statusTable.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Button_ChangePassword);
            }

            // Rename keeps only the name box. Its text is sent as the new name by BeginRename.
            if (Action == UI.Message(UI.cMSGID.MediaDefault_Button_Rename))
            {
                XltPassword.Visible = false;
                xtfPassword.Visible = false;
                XltConfirmPassword.Visible = false;
                xtfConfirmPassword.Visible = false;
                xbnTogglePassword.Visible = false;
                folderTable.Visible = false;
                statusTable.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Button_Rename);
            }

            if (Action == UI.Message(UI.cMSGID.MediaDefault_Button_Import))
            {
                TextTable.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Import_Title);
            }

            // Identify hides the text table and the folder row. On a device without a loader, a
            // successful identify opens the media properties page.
            if (Action == UI.Message(UI.cMSGID.FormatWindow_Button_Identify))
            {
                TextTable.Visible = false;
                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Clean_Title);
                XltMediaFolder.Visible = false;
                MEDIAObjectName.Visible = false;
                xbnBrowseMediaButton.Visible = false;
            }

            // Restore shows the choice list. BeginRestoreDB reads index 1 as the option that sets
            // 0x01.
            if (Action == UI.Message(UI.cMSGID.MediaDefault_Button_Restore))
            {
                TextTable.Visible = false;

                XltMediaFolder.Visible = false;

                MEDIAObjectName.Visible = false;

                xbnBrowseMediaButton.Visible = false;

                xltWhich.Visible = true;
                xddlWhich.Visible = true;

                XltStatus.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Status);
                XltObject.Text = UI.Message(UI.cMSGID.MediaDefault_Text_MediaName);

                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Restore_Title);

                xltWhich.Text = UI.Message(UI.cMSGID.MediaDefault_Restore_WhichText);

                // The array created here is replaced by the Split result. The list gets one item
                // per '\n'-separated line of the localized message, so a three-line message gives
                // indexes 0 to 2.
                string[] text = new string[10];
                string endString = UI.Message(UI.cMSGID.MediaDefault_Restore_WhichRestore);
                text = endString.Split('\n');
                for (int i = 0; i < text.Length; i++)
                    xddlWhich.Items.Add(text[i]);
            }

            // Sort fills the choice list from a '\n'-separated message. BeginSort maps index 0 to
            // mode 1, index 1 to mode 2 and any other index to mode 3.
            if (Action == UI.Message(UI.cMSGID.MediaDefault_Sort_SetMode))
            {
                TextTable.Visible = false;

                XltMediaFolder.Visible = false;

                MEDIAObjectName.Visible = false;

                xbnBrowseMediaButton.Visible = false;

                XltStatus.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Status);
                XltObject.Text = UI.Message(UI.cMSGID.MediaDefault_Text_MediaName);

                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Sort_SetMode);

                xltWhich.Visible = true;
                xltWhich.Text = UI.Message(UI.cMSGID.MediaDefault_Sort_SetModeText);

                string[] text = new string[10];
                string endString = UI.Message(UI.cMSGID.MediaDefault_Sort_SetModeOptions);
                text = endString.Split('\n');
                for (int i = 0; i < text.Length; i++)
                    xddlWhich.Items.Add(text[i]);

                xddlWhich.Visible = true;
            }


            // Move picks its destinations in a separate Page_Move popup that BeginMove opens.
            if (Action == UI.Message(UI.cMSGID.MediaDefault_Move_MoveMedia))
            {
                TextTable.Visible = false;

                XltMediaFolder.Visible = false;

                MEDIAObjectName.Visible = false;

                xbnBrowseMediaButton.Visible = false;

                XltStatus.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Status);
                XltObject.Text = UI.Message(UI.cMSGID.MediaDefault_Text_MediaName);

                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Move_MoveMedia);


                xddlWhich.Visible = true;
            }

            // Insert shows the auto-identify box. BeginInsert turns a checked box into header
            // option 0x02.
            if (Action == UI.Message(UI.cMSGID.MediaDefault_Insert_InsertMedia))
            {
                TextTable.Visible = false;

                XltMediaFolder.Visible = false;

                MEDIAObjectName.Visible = false;

                xbnBrowseMediaButton.Visible = false;

                XltStatus.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Status);
                XltObject.Text = UI.Message(UI.cMSGID.MediaDefault_Text_MediaName);

                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Insert_InsertMedia);

                xltWhich.Text = UI.Message(UI.cMSGID.MediaDefault_Insert_InsertMedia);
                xddlWhich.Visible = true;
                xcbxAutoIdentify.Visible = true;
            }

            // Remove uses the reduced layout, and the elements to remove come from the loader grid
            // selection.
            if (Action == UI.Message(UI.cMSGID.MediaDefault_Remove_RemoveMedia))
            {
                TextTable.Visible = false;

                XltMediaFolder.Visible = false;

                MEDIAObjectName.Visible = false;

                xbnBrowseMediaButton.Visible = false;

                XltStatus.Text = UI.Message(UI.cMSGID.FormatWindow_Text_Status);
                XltObject.Text = UI.Message(UI.cMSGID.MediaDefault_Text_MediaName);

                PageTitle.InnerText = UI.Message(UI.cMSGID.MediaDefault_Remove_RemoveMedia);

                xddlWhich.Visible = true;
            }
        }

        /// <summary>
        /// Clears the per-operation Session keys, so the next operation window starts idle with no
        /// pending status, popup or alert. The last key is built from m_objectId and the page name.
        /// </summary>
        private void RemoveSessionVariables()
        {
            Session.Remove("m_bIsRunning");
            Session.Remove("m_bStop");
            Session.Remove("status");
            Session.Remove("importName");
            Session.Remove("m_lastTimeStamp");
            Session.Remove("redirectStruct");
            Session.Remove("ImageVisible");
            Session.Remove("ImageUrl");
            Session.Remove("ErrorPage");
            Session.Remove("move");
            Session.Remove("m_formatType");
            Session.Remove("objectId");
            Session.Remove("LdrTable_" + m_objectId + "Page_Device");
        }

        /// <summary>
        /// Clears the operation state before closing, so a later window on this session doesn't
        /// inherit its flags.
        /// </summary>
        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            RemoveSessionVariables();
            WebUtil.CloseWindow(Page);
        }

        /// <summary>
        /// Callback passed to every asynchronous operation. It maps status codes to Session flags
        /// and text, and it returns 1 on a CHECK call once Session["m_bStop"] is true. Every other
        /// case returns 0.
        /// </summary>
        private uint UpdateOpStatus(uint opStatus, DtbLoader.cDTB_DCSOPHDR pHdr)
        {
            string statusMsg = "";
            uint errorValue = 0;

            switch ((DtbLoader.DCS_CALLBACKSTATUS)opStatus)
            {
                // Start of the operation: marks it running and not stopped and shows the
                // animation. Each value is also written to Session so later requests see it.
                case DtbLoader.DCS_CALLBACKSTATUS.cDCSOP_CBSTATUS_BEGIN:

                    m_bStop = false;
                    m_bIsRunning = true;
                    ximgAnimation.Visible = true;
                    Session["m_bStop"] = m_bStop;
                    Session["m_bIsRunning"] = m_bIsRunning;
                    Session["imageVisible"] = ximgAnimation.Visible;
                    statusMsg = UI.Message(UI.cMSGID.FormatWindow_Operation_Begin);


                    break;

                // Reads the stop flag from Session, because StopButton_Click runs in a different
                // request and can only reach the operation through Session.
                case DtbLoader.DCS_CALLBACKSTATUS.DCS_CALLBACKSTATUS_CHECK:

                    m_bStop = false;

                    if (Session["m_bStop"] != null)
                        m_bStop = (bool)Session["m_bStop"];

                    if (m_bStop == true)
                    {
                        errorValue = 1;
                        statusMsg = UI.Message(UI.cMSGID.FormatWindow_Operation_Aborted);
                    }

                    break;

                // End of the operation: clears the running flags, then reports per-element results
                // or schedules an error popup, properties popup or restore alert.
                case DtbLoader.DCS_CALLBACKSTATUS.cDCSOP_CBSTATUS_END:

                    SetEndOperationFlags();

                    statusMsg = UI.Message(UI.cMSGID.FormatWindow_Operation_Completed);

                    UpdateEndStatus(pHdr);

                    break;

                // Per-element progress, shown in the loader grid or as status text.
                case DtbLoader.DCS_CALLBACKSTATUS.DCS_CALLBACKSTATUS_ELEMENT:

                    //
                    // This method, calls CallLdrGetElemOpStatus
                    // applies only to the DtbLoader acecss interface.
                    //
                    UpdateStatus(pHdr);
                    break;
            }



            // Only a non-empty message replaces the status. ELEMENT calls, and CHECK calls with no
            // stop requested, leave the previous text in place.
            if (statusMsg.Length > 0)
                Session["status"] = statusMsg;


            return errorValue;
        }

        /// <summary>
        /// Walks the grid rows and, for each row whose "ckSelected" box is checked, parses the
        /// element id from cell 7. For example, checked rows holding ids 12 and 15 give
        /// elements[0]=12, elements[1]=15 and elementCount=2. An empty grid gives a count of 0.
        /// </summary>
        private void GetSelectedElements(uint[] elements, ref uint elementCount)
        {
            uint elementId;
            elementCount = 0;

            for (int i = 0; i < xdgLoaderList.xdgLoader.Items.Count; i++)
            {
                if (((CheckBox)xdgLoaderList.xdgLoader.Items[i].FindControl("ckSelected")).Checked)
                {
                    elementId = uint.Parse(xdgLoaderList.xdgLoader.Items[i].Cells[7].Text);
                    elements[elementCount++] = elementId;
                }
            }
        }

        /// <summary>
        /// Records a started operation: animation image, context handle, device id and running
        /// flags. Everything is copied into Session because PreRender and later postbacks read only
        /// Session.
        /// </summary>
        private void SetBeginOperationFlags(string imageUrl, uint hContext, uint objectId)
        {
            ximgAnimation.ImageUrl = imageUrl;
            ximgAnimation.Visible = true;

            m_hContext = hContext;
            m_objectId = objectId;

            m_bIsRunning = true;
            m_bStop = false;

            Session["imageVisible"] = ximgAnimation.Visible;
            Session["imageUrl"] = ximgAnimation.ImageUrl;
            Session["hContext"] = m_hContext;
            Session["objectId"] = m_objectId;

            Session["m_bIsRunning"] = m_bIsRunning;
            Session["m_bStop"] = m_bStop;


        }

        /// <summary>
        /// Marks the operation finished. The Session values let UpdateControls enable the action
        /// button again and PreRender emit the idle scripts.
        /// </summary>
        private void SetEndOperationFlags()
        {

            ximgAnimation.Visible = false;

            m_bIsRunning = false;
            m_bStop = true;
            Session["imageVisible"] = ximgAnimation.Visible;
            Session["m_bIsRunning"] = m_bIsRunning;
            Session["m_bStop"] = m_bStop;


        }

        /// <summary>
        /// Every asynchronous Begin method follows the same path: allocate the header arrays, fill
        /// the element list from the grid if the device has a loader, set the operation's own
        /// fields and start the call with UpdateOpStatus. An error from the start call is reported
        /// through App.Check; success turns on the running flags and the animation.
        /// </summary>
        private void BeginFormat(uint hContext, uint objectId)
        {
            Session["m_formatType"] = 3;
            DtbLoader2.cDTB_DCSFMT fmt_info;
            uint loaderObjectId, errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);

            fmt_info = new DtbLoader2.cDTB_DCSFMT();

            fmt_info.header = new DtbLoader.cDTB_DCSOPHDR();
            // The header arrays must exist before GetSelectedElements writes into header.elements.
            InitializeDcsOpHeader(ref fmt_info.header);

            loaderObjectId = 0;
            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(fmt_info.header.elements, ref fmt_info.header.elementCount);

            fmt_info.mediaName = xtfMediaName.Text;
            fmt_info.mediaPassword = xtfPassword.Text;
            fmt_info.logicalFormat = 0;
            // The folder id from the hidden field is parsed here, so an empty field throws before
            // the operation starts.
            fmt_info.mediaFolderId = uint.Parse(MEDIAObjectId.Value);

            errStatus = DtbLoader2.CallDcsAsyncFormat(hContext, objectId, fmt_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/format.gif", hContext, objectId);

        }

        /// <summary>
        /// Short and long erase share CallDcsAsyncErase. The boolean argument is false here and
        /// true in BeginEraseLong.
        /// </summary>
        private void BeginEraseShort(uint hContext, uint objectId)
        {
            DtbLoader2.cDTB_DCSERS ers_info;
            uint loaderObjectId = 0;
            Session["m_formatType"] = 1;

            uint errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);

            ers_info = new DtbLoader2.cDTB_DCSERS();

            ers_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref ers_info.header);

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(ers_info.header.elements, ref ers_info.header.elementCount);

            errStatus = DtbLoader2.CallDcsAsyncErase(hContext, objectId, false, ers_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/format.gif", hContext, objectId);

        }

        /// <summary>
        /// Same as BeginEraseShort except that the erase flag is true and the stored format type is
        /// 2.
        /// </summary>
        private void BeginEraseLong(uint hContext, uint objectId)
        {
            uint loaderObjectId = 0;
            Session["m_formatType"] = 2;

            DtbLoader2.cDTB_DCSERS ers_info;

            uint errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);

            ers_info = new DtbLoader2.cDTB_DCSERS();

            ers_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref ers_info.header);

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(ers_info.header.elements, ref ers_info.header.elementCount);

            errStatus = DtbLoader2.CallDcsAsyncErase(hContext, objectId, true, ers_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/format.gif", hContext, objectId);
        }

        /// <summary>
        /// Identify records no format type in Session and uses the import animation.
        /// </summary>
        private void BeginIdentify(uint hContext, uint objectId)
        {
            uint loaderObjectId = 0;

            uint errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            DtbLoader2.cDTB_DCSIDT idt_info = new DtbLoader2.cDTB_DCSIDT();

            idt_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref idt_info.header);

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(idt_info.header.elements, ref idt_info.header.elementCount);

            errStatus = DtbLoader2.CallDcsAsyncIdentify(hContext, objectId, idt_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/import.gif", hContext, objectId);
        }

        /// <summary>
        /// Rewind sends only the header and element selection.
        /// </summary>
        private void BeginRewind(uint hContext, uint objectId)
        {
            uint loaderObjectId = 0;
            Session["m_formatType"] = 5;

            uint errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var rwd_info = new DtbLoader2.cDTB_DCSRWD();

            rwd_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref rwd_info.header);

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(rwd_info.header.elements, ref rwd_info.header.elementCount);

            errStatus = DtbLoader2.CallDcsAsyncRewind(hContext, objectId, rwd_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/format.gif", hContext, objectId);

        }

        /// <summary>
        /// Retension sends only the header and element selection.
        /// </summary>
        private void BeginRetension(uint hContext, uint objectId)
        {
            uint loaderObjectId = 0;
            Session["m_formatType"] = 4;

            uint errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var rtn_info = new DtbLoader2.cDTB_DCSRTN();

            rtn_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref rtn_info.header);

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(rtn_info.header.elements, ref rtn_info.header.elementCount);

            errStatus = DtbLoader2.CallDcsAsyncRetension(hContext, objectId, rtn_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/format.gif", hContext, objectId);
        }

        /// <summary>
        /// Runs on a worker thread and takes its inputs only from Session, which BeginEjectMedia
        /// fills before starting it. The results also go only to Session, where the next polling
        /// post picks them up.
        /// </summary>
        private void EjectMediaThread()
        {
            uint hContext = 0;
            uint objectId = 0;
            uint scsiAddress = 0;
            uint errStatus = 0;

            if (Session["hContext"] != null)
                hContext = (uint)Session["hContext"];
            if (Session["objectId"] != null)
                objectId = (uint)Session["objectId"];

            // Without a handle or device id no device call is made; the operation is simply marked
            // stopped.
            if (hContext == 0 || objectId == 0)
            {
                Session["m_bIsRunning"] = false;
                Session["m_bStop"] = true;
                return;
            }

            // The device must be allocated to get its SCSI address. On failure the error text
            // becomes the status and the flags are cleared.
            errStatus = Dtb.DcsAllocateDevice(hContext, objectId, ref scsiAddress);
            if (errStatus != 0)
            {
                Session["status"] = Svc.SvcGetErrorMessagePtr(errStatus);
                Session["m_bIsRunning"] = false;
                Session["m_bStop"] = true;
                return;
            }

            errStatus = Dtb.DcsEject(scsiAddress);
            // The device is released whatever the eject returned, and the result is checked only
            // afterwards.
            Dtb.DcsReleaseDevice(scsiAddress);

            if (errStatus != 0)
                Session["status"] = Svc.SvcGetErrorMessagePtr(errStatus);
            else
                Session["status"] = UI.Message(UI.cMSGID.FormatWindow_Operation_Completed);

            // Clearing the running flag lets the next UpdateControls re-enable the action button
            // and stop the polling script.
            Session["m_bIsRunning"] = false;
            Session["m_bStop"] = true;


        }

        /// <summary>
        /// Eject doesn't use the operation callback. It runs the device calls on a thread and sets
        /// the running flags in Session so PreRender emits the polling script. No animation URL is
        /// set, so UpdateControls keeps the image hidden.
        /// </summary>
        private void BeginEjectMedia(uint hContext, uint objectId)
        {
            Session["hContext"] = hContext;
            Session["objectId"] = objectId;

            ThreadA = new System.Threading.Thread(new ThreadStart(EjectMediaThread));
            ThreadA.Start();

            Session["m_bIsRunning"] = true;
            Session["m_bStop"] = false;

        }

        /// <summary>
        /// Same sequence as EjectMediaThread, but calls DcsEjectMagazine.
        /// </summary>
        private void EjectMagazineThread()
        {
            uint hContext = 0;
            uint objectId = 0;
            uint scsiAddress = 0;
            uint errStatus = 0;

            if (Session["hContext"] != null)
                hContext = (uint)Session["hContext"];
            if (Session["objectId"] != null)
                objectId = (uint)Session["objectId"];

            if (hContext == 0 || objectId == 0)
            {
                Session["m_bIsRunning"] = false;
                Session["m_bStop"] = true;
                return;
            }

            errStatus = Dtb.DcsAllocateDevice(hContext, objectId, ref scsiAddress);
            if (errStatus != 0)
            {
                Session["status"] = Svc.SvcGetErrorMessagePtr(errStatus);
                Session["m_bIsRunning"] = false;
                Session["m_bStop"] = true;
                return;
            }

            errStatus = Dtb.DcsEjectMagazine(scsiAddress);
            Dtb.DcsReleaseDevice(scsiAddress);

            if (errStatus != 0)
                Session["status"] = Svc.SvcGetErrorMessagePtr(errStatus);
            else
                Session["status"] = UI.Message(UI.cMSGID.FormatWindow_Operation_Completed);

            Session["m_bIsRunning"] = false;
            Session["m_bStop"] = true;
        }

        /// <summary>
        /// Starts EjectMagazineThread in the same way that BeginEjectMedia starts the media eject.
        /// </summary>
        private void BeginEjectMagazine(uint hContext, uint objectId)
        {
            Session["hContext"] = hContext;
            Session["objectId"] = objectId;

            ThreadA = new System.Threading.Thread(new ThreadStart(EjectMagazineThread));
            ThreadA.Start();

            Session["m_bIsRunning"] = true;
            Session["m_bStop"] = false;
        }

        /// <summary>
        /// Import sends the password box text and the selected media folder id along with the
        /// element selection.
        /// </summary>
        private void BeginImport(uint hContext, uint objectId)
        {
            uint loaderObjectId, errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var imp_info = new DtbLoader2.cDTB_DCSIMP();

            imp_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref imp_info.header);

            loaderObjectId = 0;

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(imp_info.header.elements, ref imp_info.header.elementCount);

            imp_info.mediaPassword = xtfPassword.Text;
            imp_info.mediaFolderId = uint.Parse(MEDIAObjectId.Value);

            errStatus = DtbLoader2.CallDcsAsyncImport(hContext, objectId, imp_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/import.gif", hContext, objectId);
        }

        /// <summary>
        /// Clean sends only the header and element selection, with the clean animation.
        /// </summary>
        private void BeginClean(uint hContext, uint objectId)
        {
            uint loaderObjectId = 0;

            var cln_info = new DtbLoader2.cDTB_DCSCLN();
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);

            cln_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref cln_info.header);

            //select
            uint errStatus;
            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(cln_info.header.elements, ref cln_info.header.elementCount);

            errStatus = DtbLoader2.CallDcsAsyncClean(hContext, objectId, cln_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/clean.gif", hContext, objectId);
        }

        /// <summary>
        /// Restore always starts with lastTimeStamp 0. Its options come only from the choice list.
        /// </summary>
        private void BeginRestoreDB(uint hContext, uint objectId)
        {
            uint loaderObjectId, errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var rdb_info = new DtbLoader2.cDTB_DCSRDB();

            rdb_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref rdb_info.header);

            loaderObjectId = 0;

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(rdb_info.header.elements, ref rdb_info.header.elementCount);

            rdb_info.lastTimeStamp = 0;
            rdb_info.options = 0;

            if (xddlWhich.SelectedIndex == 1)
                rdb_info.options = 0x01;    //verify files

            errStatus = DtbLoader2.CallDcsAsyncRestoreDb(hContext, objectId, rdb_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/restore.gif", hContext, objectId);
        }

        /// <summary>
        /// Password change runs synchronously without the callback. It looks up the object's name
        /// and passes the text under the relabeled name field and the new password.
        /// </summary>
        private void BeginChangePassword(uint hContext, uint objectId)
        {
            Dtb.cDTB_OBJECT objectInfo = new Dtb.cDTB_OBJECT();
            uint errStatus = 0;

            errStatus = Dtb.DtbGetObject(hContext, objectId, 0, objectInfo);
            if (App.Check(errStatus))
                return;

            errStatus = Dtb.DtbChangePassword(hContext, objectInfo.name, xtfMediaName.Text, xtfPassword.Text);
            // The window closes only when the change succeeded; otherwise App.Check reports the
            // error and the window stays open.
            if (!App.Check(errStatus))
                CloseWindow();

        }

        /// <summary>
        /// Rename runs synchronously with the name box text. On success the page redirects to
        /// default.aspx, and the true argument ends the current response.
        /// </summary>
        private void BeginRename(uint hContext, uint objectId)
        {
            uint errStatus = 0;

            errStatus = Dtb.DtbRenameObject(hContext, objectId, 0, xtfMediaName.Text);
            if (App.Check(errStatus))
                return;

            ViewState["view"] = ViewName;
            Response.Redirect("default.aspx", true);
        }

        /// <summary>
        /// Sort allocates the extra sort block in addition to the header, then sets the mode from
        /// the choice list.
        /// </summary>
        private void BeginSort(uint hContext, uint objectId)
        {
            uint loaderObjectId, errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var srt_info = new DtbLoader.cDTB_DCSSRT();

            srt_info.header = new DtbLoader.cDTB_DCSOPHDR();
            srt_info.pSort = new DtbLoader.cDTB_ELEMSORT();
            InitializeDcsOpHeader(ref srt_info.header);

            loaderObjectId = 0;
            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(srt_info.header.elements, ref srt_info.header.elementCount);

            // The choice index maps to the sort mode: index 0 gives 1, index 1 gives 2, and index
            // 2 or higher, or -1 with nothing selected, gives 3.
            switch (xddlWhich.SelectedIndex)
            {
                case 0:
                    srt_info.mode = 1;
                    break;
                case 1:
                    srt_info.mode = 2;
                    break;
                default:
                    srt_info.mode = 3;
                    break;
            }

            errStatus = DtbLoader2.CallDcsAsyncSort(hContext, objectId, srt_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/sort.gif", hContext, objectId);
        }

        /// <summary>
        /// Move doesn't start an operation here. It stores the header with the selected source
        /// elements in Session["move"] and opens Page_Move for this device to ask for the
        /// destination elements.
        /// </summary>
        private void BeginMove(uint hContext, uint objectId)
        {
            uint loaderObjectId, errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var move_info = new DtbLoader.cDTB_DCSMOV();

            move_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref move_info.header);

            loaderObjectId = 0;

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(move_info.header.elements, ref move_info.header.elementCount);

            Session["move"] = move_info;

            //open popup window to ask which destination elements to move to
            var command = "'Page_Move.aspx?view=DEVICE&objectId=" + objectId.ToString() + "','Move','scrollbars=yes,alwaysRaised=yes,resizable=yes,height=525,width=550'";

            if (command.Length > 1)
                WebUtil.PopupWindow(Page, command, false);


        }

        /// <summary>
        /// Insert sends the element selection, plus the auto-identify option from the checkbox.
        /// </summary>
        private void BeginInsert(uint hContext, uint objectId)
        {
            uint loaderObjectId, errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var ins_info = new DtbLoader.cDTB_DCSINS();

            ins_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref ins_info.header);

            loaderObjectId = 0;

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(ins_info.header.elements, ref ins_info.header.elementCount);

            if (xcbxAutoIdentify.Checked == true)   //auto identify
                ins_info.header.options = 0x02;

            errStatus = DtbLoader2.CallDcsAsyncInsert(hContext, objectId, ins_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/import.gif", hContext, objectId);
        }

        /// <summary>
        /// Remove sends the selected elements with the remove animation.
        /// </summary>
        private void BeginRemove(uint hContext, uint objectId)
        {
            uint loaderObjectId, errStatus;
            DtbLoader.UpdateOpStatusDelegate statusCallback = new DtbLoader.UpdateOpStatusDelegate(UpdateOpStatus);
            var rmv_info = new DtbLoader.cDTB_DCSRMV();

            rmv_info.header = new DtbLoader.cDTB_DCSOPHDR();
            InitializeDcsOpHeader(ref rmv_info.header);

            loaderObjectId = 0;

            errStatus = Dtb.DtbGetLoaderObjectId(hContext, objectId, ref loaderObjectId);
            if (errStatus == 0)
                GetSelectedElements(rmv_info.header.elements, ref rmv_info.header.elementCount);

            errStatus = DtbLoader2.CallDcsAsyncRemove(hContext, objectId, rmv_info, statusCallback);
            if (errStatus != 0)
                App.Check(errStatus);
            else
                SetBeginOperationFlags("images/remove.gif", hContext, objectId);

        }

        /// <summary>
        /// Dispatches on the localized action text through independent ifs. Text that matches no
        /// message starts nothing. Identify is accepted under two different message ids.
        /// </summary>
        private void ProcessAutorun(uint hContext, uint objectId)
        {
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_InsertMedia))
            {
                // Format is refused when the password and confirmation differ or the media name is
                // empty. Both cases open Page_Error with the same error code under different
                // window names.
                if (xtfPassword.Text != xtfConfirmPassword.Text)
                {
                    string paramString = "'Page_Error.aspx?errorCode=" + 1504 + "&errorTitle=" + UI.Message(UI.cMSGID.FormatWindow_Button_InsertMedia) + "','PasswordError','height=400, width=600'";
                    WebUtil.PopupWindow(Page, paramString, false);
                    return;
                }

                if (xtfMediaName.Text.Length == 0)
                {
                    string paramString = "'Page_Error.aspx?errorCode=" + 1504 + "&errorTitle=" + UI.Message(UI.cMSGID.FormatWindow_Button_InsertMedia) + "','MediaNameError','height=400, width=600'";
                    WebUtil.PopupWindow(Page, paramString, false);
                    return;
                }

                BeginFormat(hContext, objectId);

            }


            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_ShortErase))
                BeginEraseShort(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_LongErase))
                BeginEraseLong(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Identify) || xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Identify))
                BeginIdentify(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Rewind))
                BeginRewind(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Retension))
                BeginRetension(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Eject))
                BeginEjectMedia(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_EjectMagazine))
                BeginEjectMagazine(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Import))
                BeginImport(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Clean))
                BeginClean(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_ChangePassword))
                BeginChangePassword(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Rename))
                BeginRename(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Restore))
                BeginRestoreDB(hContext, objectId);


            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Sort_SetMode))
                BeginSort(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Move_MoveMedia))
                BeginMove(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Insert_InsertMedia))
                BeginInsert(hContext, objectId);

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Remove_RemoveMedia))
                BeginRemove(hContext, objectId);
        }

        /// <summary>
        /// Resolves the context handle again from ViewName and uses the posted device id, so a
        /// device chosen through the browse popup is the one acted on.
        /// </summary>
        private void xbnActionButton_Click(object sender, System.EventArgs e)
        {
            Button button = (Button)sender;
            uint objectId = 0;
            uint errorCode = 0;
            Dtb.cDTB_OBJECT objectData = new Dtb.cDTB_OBJECT();
            StringBuilder sbRet = new StringBuilder(256);

            objectId = uint.Parse(DEVICEObjectId.Value);
            uint hContext = 0;
            hContext = App.GetView(ViewName);
            if (hContext == 0)
                return;

            ProcessAutorun(hContext, objectId);

        }

        /// <summary>
        /// Closes the popup window without clearing Session state.
        /// </summary>
        private void CloseWindow() => WebUtil.CloseWindow(Page);

        /// <summary>
        /// Only records the stop request in Session, and only while Session shows a running
        /// operation. The operation itself stops when its next CHECK callback reads the flag.
        /// </summary>
        private void StopButton_Click(object sender, System.EventArgs e)
        {
            Button button = (Button)sender;
            uint objectId = 0;
            uint errorCode = 0;
            StringBuilder sbRet = new StringBuilder(256);

            if (Session["m_bIsRunning"] != null)
            {
                if ((bool)Session["m_bIsRunning"] == false)
                    return;
            }

            // The objectId parameter stays in the posted URL, so it is parsed again here and
            // throws if it is absent.
            objectId = uint.Parse(Request["objectId"]);
            uint hContext = 0;
            hContext = App.GetView(ViewName);

            if (hContext == 0)
                return;

            m_bStop = true;
            Session["m_bStop"] = m_bStop;


        }

        /// <summary>
        /// Opens the media tree starting at the current folder id, or at the query string id while
        /// the folder field is empty. This page's control names are passed as parentIdControl and
        /// parentNameControl.
        /// </summary>
        private void BrowseMediaButton_Click(object sender, System.EventArgs e)
        {
            uint objectId;

            if (MEDIAObjectId.Value.Length == 0)
                objectId = uint.Parse(Request["objectId"]);
            else
                objectId = uint.Parse(MEDIAObjectId.Value);

            var command = "'Page_TreeView.aspx?view=MEDIA&objectId=" + objectId.ToString() + "&parentIdControl=Page_Device.MEDIAObjectId&parentNameControl=Page_Device.MEDIAObjectName','SelectMedia','width=550,height=400,scrollbars=true,alwaysRaised=yes,resizable=yes'";

            WebUtil.PopupWindow(Page, command, false);

        }

        /// <summary>
        /// Opens the device tree in the same way, naming the device id and device name controls of
        /// this page.
        /// </summary>
        private void BrowseDevicesButton_Click(object sender, System.EventArgs e)
        {
            uint objectId;

            if (MEDIAObjectId.Value.Length == 0)
                objectId = uint.Parse(Request["objectId"]);
            else
                objectId = uint.Parse(MEDIAObjectId.Value);

            var command = "'Page_TreeView.aspx?view=DEVICE&objectId=" + objectId.ToString() + "&parentIdControl=Page_Device.DEVICEObjectId&parentNameControl=Page_Device.DEVICEObjectName','SelectMedia','width=550,height=400,scrollbars=true,alwaysRaised=yes,resizable=yes'";

            WebUtil.PopupWindow(Page, command, false);


        }

        private void MEDIAObjectId_TextChanged(object sender, System.EventArgs e)
        {
            Dtb.cDTB_OBJECT objectData = new Dtb.cDTB_OBJECT();
            uint dtbOid = 0;
            uint hContext;
            uint errorCode = 0;

            dtbOid = uint.Parse(MEDIAObjectId.Value);

            hContext = App.GetView(ViewName);
            if (hContext == 0)
                return;

            errorCode = Dtb.DtbGetObject(hContext, dtbOid, 0, objectData);
            MEDIAObjectName.Text = objectData.name;
        }

        private void DEVICEObjectId_TextChanged(object sender, System.EventArgs e)
        {
            Dtb.cDTB_OBJECT objectData = new Dtb.cDTB_OBJECT();
            uint dtbOid = 0;
            uint hContext;
            uint errorCode = 0;

            dtbOid = uint.Parse(DEVICEObjectId.Value);

            hContext = App.GetView(ViewName);
            if (hContext == 0)
                return;

            errorCode = Dtb.DtbGetObject(hContext, dtbOid, 0, objectData);
            DEVICEObjectName.Text = objectData.name;
        }

        /// <summary>
        /// Copies the Session progress into the controls, enables either the action or the stop
        /// button, and opens any pending popup.
        /// </summary>
        private void UpdateControls(bool eraseControls)
        {
            if (Session["status"] != null)
                xtfStatusText.Text = Session["status"].ToString();

            if (Session["importName"] != null)
            {
                string importName = Session["importName"].ToString();
                if (importName.Length > 40)
                    importName = importName.Substring(0, 20) + "..." + importName.Substring(importName.Length - 20, 20);

                xtfObjectText.Text = importName;
            }



            if (Session["m_bIsRunning"] != null)
            {
                m_bIsRunning = (bool)Session["m_bIsRunning"];
                xbnActionButton.Enabled = !m_bIsRunning;
                xbnStopButton.Enabled = m_bIsRunning;
                // The animation is shown only if an image URL was recorded, which the eject
                // actions never do.
                if (Session["imageUrl"] != null)
                    ximgAnimation.Visible = m_bIsRunning;
                else
                    ximgAnimation.Visible = false;
            }

            if (Session["redirectStruct"] != null)
            {
                m_redirect = (REDIRECTSTRUCT)Session["redirectStruct"];
                // Builds the PopupWindow argument. For an error, page "Page_Error.aspx", args
                // "errorCode=5&errorTitle=T", name "Error" and a feature string give
                // 'Page_Error.aspx?errorCode=5&errorTitle=T','Error','height=300,...'. The closing
                // quote of the URL comes only from the args append.
                StringBuilder redirectString = new StringBuilder("'" + m_redirect.page);

                if (m_redirect.args.Length > 0)
                    redirectString.Append("?" + m_redirect.args + "'");

                if (m_redirect.pageName.Length > 0)
                    redirectString.Append(",'" + m_redirect.pageName + "'");

                if (m_redirect.windowParams.Length > 0)
                    redirectString.Append(",'" + m_redirect.windowParams + "'");

                WebUtil.PopupWindow(Page, redirectString.ToString(), false);

                // Clearing the Session keys right after opening the popup makes it appear only
                // once. The running flag is then written back as false.
                RemoveSessionVariables();

                m_bIsRunning = false;
                Session["m_bIsRunning"] = m_bIsRunning;
            }
        }

        private void OnRefreshIntervalChange(object sender, System.EventArgs e) { }

        /// <summary>
        /// Emits the client scripts for the current state. While running with a delay above 0, a
        /// timeout posts the form as if xbnRefresh were pressed, so the whole page reloads its
        /// status from Session, and a one-second interval counts down in the SecondsToRefresh
        /// element.
        /// </summary>
        private void CreateScript(bool isRunning)
        {
            StringBuilder startUp = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            startUp.Append("<!--\n");
            startUp.Append("var thisForm = document.Page_Device\n");
            if (isRunning && m_delayInterval > 0)
            {
                // The delay is in milliseconds for setTimeout, so 10 seconds becomes 10000.
                startUp.Append("var timeout1=setTimeout(\"GetNewStatus()\"," + (m_delayInterval * 1000).ToString() + ")\n");
                startUp.Append("var timeout2=setInterval(\"UpdateCountdown()\", 1000)\n");
                // The countdown starts from the selected item's text value, which equals
                // m_delayInterval because both are index times 10.
                startUp.Append("var timeLeft = " + xddlRefreshInterval.Items[xddlRefreshInterval.SelectedIndex].Value + "\n");
            }
            startUp.Append("function GetNewStatus() {\n");
            startUp.Append("thisForm.__EVENTTARGET.value = \"xbnRefresh\" \n");
            startUp.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
            startUp.Append("thisForm.submit()}\n");
            startUp.Append("function UpdateCountdown() { \n");
            startUp.Append("\tvar timeControl = document.getElementById(\"SecondsToRefresh\");\n");
            startUp.Append("\tif (timeLeft > 0)\n");
            startUp.Append("\t\ttimeLeft = timeLeft-1; \n");
            startUp.Append("\ttimeControl.innerHTML = timeLeft + \" seconds to refresh\"; }\n");
            startUp.Append("//-->\n");
            startUp.Append("</script>");
            RegisterClientScriptBlock("Startup", startUp.ToString());


            // ConfirmRun posts the action only when idle. While running, the function body is
            // empty, so the action can't be started twice through it.
            StringBuilder confirmRun = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            confirmRun.Append("<!--\n");
            confirmRun.Append("function ConfirmRun(){\n");
            if (isRunning == false)
            {
                confirmRun.Append("if (confirm(\"" + UI.Message(UI.cMSGID.FormatWindow_ConfirmRun) + "\")){\n");
                confirmRun.Append("thisForm.__EVENTTARGET.value = \"ActionButton\" \n");
                confirmRun.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
                confirmRun.Append("thisForm.submit()}\n");
            }
            confirmRun.Append("}\n");
            confirmRun.Append("//-->\n");
            confirmRun.Append("</script>");
            RegisterClientScriptBlock("ConfirmRun", confirmRun.ToString());

            // ConfirmStop is the reverse: it posts the stop button only while an operation is
            // running.
            StringBuilder confirmStop = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            confirmStop.Append("<!--\n");
            confirmStop.Append("function ConfirmStop(){\n");
            if (isRunning == true)
            {
                confirmStop.Append("if (confirm(\"" + UI.Message(UI.cMSGID.FormatWindow_ConfirmStop) + "\")){\n");
                confirmStop.Append("thisForm.__EVENTTARGET.value = \"StopButton\" \n");
                confirmStop.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
                confirmStop.Append("thisForm.submit()}\n");
            }
            confirmStop.Append("}\n");
            confirmStop.Append("//-->\n");
            confirmStop.Append("</script>");
            RegisterClientScriptBlock("ConfirmStop", confirmStop.ToString());

            // After an operation ends, the marker that UpdateEndStatus sets after a restore shows
            // a one-time alert. Double newlines become a tab and single ones a space, so
            // "a\n\nb\nc" becomes "a\tb c". Replacing the double newlines first keeps them from
            // turning into two spaces.
            if (isRunning == false && Session["m_lastTimeStamp"] != null)
            {
                StringBuilder TWConfigAlert = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
                TWConfigAlert.Append("<!--\n");
                string localizedString = UI.Message(UI.cMSGID.FormatWindow_ConfigAlert);
                localizedString = localizedString.Replace("\n\n", "\t");
                localizedString = localizedString.Replace("\n", " ");
                TWConfigAlert.Append("alert(\"" + localizedString + "\")\n");
                TWConfigAlert.Append("//-->\n");
                TWConfigAlert.Append("</script>");

                RegisterStartupScript("RebootTapeWare", TWConfigAlert.ToString());
                // Removing the marker means the alert appears on only one render.
                Session.Remove("m_lastTimeStamp");
            }



        }

        private void DEVICEObjectName_TextChanged(object sender, System.EventArgs e) { }

        private void RefreshParent()
        {
            StringBuilder refreshParent = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            refreshParent.Append("<!--\n");
            refreshParent.Append("this.focus();\n");
            refreshParent.Append("//-->\n");
            refreshParent.Append("</script>");
            RegisterClientScriptBlock("Startup", refreshParent.ToString());

        }

        /// <summary>
        /// Records the page's type name under Session["ErrorPage"]. RemoveSessionVariables clears
        /// it again.
        /// </summary>
        private void Page_Device_Error(object sender, EventArgs e) => Session["ErrorPage"] = this.ToString();

        /// <summary>
        /// Event handlers are wired before base.OnInit, so Load, PreRender and the control events
        /// reach this class.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Handlers are attached in code. The page depends on the ASP.NET order Load, then control
        /// events, then PreRender, so Begin methods see the state set in Page_Load and PreRender
        /// sees what they wrote.
        /// </summary>
        private void InitializeComponent()
        {
            this.xbnTogglePassword.Click += new System.EventHandler(TogglePassword_Click);
            this.xbnBrowseMediaButton.Click += new System.EventHandler(BrowseMediaButton_Click);
            this.DEVICEObjectName.TextChanged += new System.EventHandler(DEVICEObjectName_TextChanged);
            this.xbnBrowseDevicesButton.Click += new System.EventHandler(BrowseDevicesButton_Click);

            this.xddlRefreshInterval.SelectedIndexChanged += new System.EventHandler(xddlRefreshInterval_SelectedIndexChanged);
            this.xbnRefresh.Click += new System.EventHandler(OnRefresh);
            this.xbnActionButton.Click += new System.EventHandler(this.xbnActionButton_Click);
            this.xbnStopButton.Click += new System.EventHandler(this.StopButton_Click);
            this.xbnCloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            this.Error += new System.EventHandler(this.Page_Device_Error);
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.Page_PreRender);

        }

        /// <summary>
        /// Sets the polling delay to index times 10 seconds and keeps it in ViewState for later
        /// posts. Index 0 gives 0, which turns off the timer script and shows the manual refresh
        /// button. Index 2 gives 20 seconds, or a 20000 ms timeout.
        /// </summary>
        private void xddlRefreshInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList listbox = (DropDownList)sender;
            int iWhich = listbox.SelectedIndex;

            m_delayInterval = iWhich * 10;
            ViewState["delayInterval"] = m_delayInterval;

            if (iWhich == 0)
                xbnRefresh.Visible = true;
            else
                xbnRefresh.Visible = false;
        }

        /// <summary>
        /// inits the cDTB_DCSOPHDR with proper sized data values
        /// </summary>
        private void InitializeDcsOpHeader(ref DtbLoader.cDTB_DCSOPHDR pHdr)
        {
            // Each per-element array gets the same 666 slots. That limits how many ids
            // GetSelectedElements can write and how many statuses UpdateEndStatus scans.
            pHdr.elements = new uint[666];
            pHdr.destElements = new uint[666];
            pHdr.elementOpStatus = new uint[666];
            pHdr.elementErrorCode = new uint[666];
            pHdr.elementOtherInfo = new uint[666];
            pHdr.elementActionCode = new uint[666];

            // Each move entry is created here rather than left null, so the library can fill it
            // in.
            pHdr.moveInf = new DtbLoader.cDTB_MOVEINF[666];
            for (int i = 0; i < 666; i++)
                pHdr.moveInf[i] = new DtbLoader.cDTB_MOVEINF();

            // Eight parameter and eight workspace variants, all created non-null.
            pHdr.pParams = new DtbLoader.csVariant[8];
            pHdr.workSpace = new DtbLoader.csVariant[8];

            for (int i = 0; i < 8; i++)
            {
                pHdr.pParams[i] = new DtbLoader.csVariant();
                pHdr.workSpace[i] = new DtbLoader.csVariant();
            }
        }

        /// <summary>
        /// Maps the action text to the operation type used to get the loader grid's enable mask.
        /// Each matching if overwrites the value. Anything unmatched keeps 0, and ChangePassword,
        /// Rename, Eject and EjectMagazine are set to 0 explicitly.
        /// </summary>
        private void MapOperation(ref uint opType)
        {
            opType = 0;

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_InsertMedia)) opType = 1;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_ShortErase)) opType = 2;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_LongErase)) opType = 3;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Identify) && xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Identify))
                opType = 0;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Rewind)) opType = 8;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Retension)) opType = 6;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Import)) opType = 5;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Clean)) opType = 7;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Restore)) opType = 9;

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Sort_SetMode)) opType = 13;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Move_MoveMedia)) opType = 12;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Insert_InsertMedia)) opType = 10;
            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Remove_RemoveMedia)) opType = 11;

            if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_ChangePassword)
                || xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Rename)
                || xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Eject)
                || xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_EjectMagazine))
                opType = 0;

        }


        /// <summary>
        /// Refreshes the loader lists, or for a single device shows the status text from CallLdrGetElemOpStatus
        /// </summary>
        private void UpdateStatus(DtbLoader.cDTB_DCSOPHDR pHdr)
        {
            // With a loader, the grid refreshes from the header. Otherwise the status text for
            // element 0 is fetched into a 1024-character buffer and shown only when the call
            // returns 0.
            StringBuilder sbRet = new StringBuilder(1024);
            uint errorValue = 0;

            if (isLoader)
                xdgLoaderList.RefreshLists(pHdr);
            else
            {
                errorValue = DtbLoader.CallLdrGetElemOpStatus(m_hContext, m_objectId, pHdr, 0, null, null, sbRet);
                if (errorValue == 0)
                    xtfStatusText.Text = sbRet.ToString();
            }

        }

        /// <summary>
        /// Reports the end of an operation. The result is taken from the first element's error
        /// code. Restore may queue the config alert, a successful identify on a device without a
        /// loader queues the properties popup, and a nonzero code queues the error popup.
        /// </summary>
        private void UpdateEndStatus(DtbLoader.cDTB_DCSOPHDR pHdr)
        {
            if (isLoader)
                xdgLoaderList.RefreshLists(pHdr);

            uint errorValue = pHdr.elementErrorCode[0];

            if (isLoader)
            {
                if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Restore))
                {
                    // For a restore on a loader, any element status of 11 sets the alert marker.
                    // The method then returns at once, so the first element's error code is not
                    // reported.
                    for (uint i = 0; i < 666; i++)
                    {
                        if (pHdr.elementOpStatus[i] == 11)
                        {
                            Session["m_lastTimeStamp"] = "REBOOT_SERVICE";
                            return;
                        }
                    }

                }
            }

            if (errorValue == 0)
            {
                // A successful restore also sets the alert marker, which CreateScript shows once
                // the operation is idle.
                if (xbnActionButton.Text == UI.Message(UI.cMSGID.MediaDefault_Button_Restore))
                    Session["m_lastTimeStamp"] = "REBOOT_SERVICE";


                // After a successful identify on a device without a loader, the properties page
                // for the identified media object is queued, and the status is set back to idle.
                if (xbnActionButton.Text == UI.Message(UI.cMSGID.FormatWindow_Button_Identify) && !isLoader)
                {
                    uint mediaId = DtbLoader.GetMediaObjectId();
                    m_redirect = new REDIRECTSTRUCT();
                    m_redirect.page = "Page_Properties.aspx";
                    m_redirect.args = "view=MEDIA&objectId=" + mediaId.ToString();
                    m_redirect.windowParams = "scrollbars=yes,alwaysRaised=yes,resizable=yes,height=500,width=600";
                    m_redirect.pageName = "Properties_" + m_objectId;
                    Session["status"] = UI.Message(UI.cMSGID.FormatWindow_Text_State_Idle);
                    Session["redirectStruct"] = m_redirect;
                }
            }

            // A nonzero error code for the first element queues an error popup showing the code
            // and its message text.
            if (errorValue != 0)
            {
                m_redirect = new REDIRECTSTRUCT();
                m_redirect.page = "Page_Error.aspx";
                m_redirect.args = "errorCode=" + errorValue + "&errorTitle=" + Svc.SvcGetErrorMessagePtr(errorValue);
                m_redirect.windowParams = "height=300,width=400,alwaysRaised=yes,resizable=yes,scrollbars=yes";
                m_redirect.pageName = "Error";
                Session["redirectStruct"] = m_redirect;

            }
        }

        /// <summary>
        /// Empty on purpose. The refresh post only needs to reach the server, where Page_Load,
        /// PreRender and UpdateControls read the latest Session progress.
        /// </summary>
        private void OnRefresh(object sender, System.EventArgs e) { }
    }

}
