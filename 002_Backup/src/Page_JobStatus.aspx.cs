/*
 * Serves a popup page that shows the live status of one job for a view and lets the user run,
 * stop, pause or continue it. Each request reads the view name and object id from the query
 * string, opens a job status handle in Page_Load, reads the status for the focus chosen in the
 * Display list, and closes the handle in Page_Unload. Focus type, focus object id, refresh delay
 * and the running flag are carried across postbacks in ViewState. Page_PreRender writes client
 * script that counts down and posts back to reread the status while the job runs. Button and list
 * handlers run after Page_Load, so they act on the state it has just refreshed.
 */
namespace Backup
{
    using System;
    using System.Drawing;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Microsoft.Web.UI.WebControls;
    using System.Text;

    public class Page_JobStatus : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox ObjectsSelected;
        protected System.Web.UI.WebControls.TextBox SizeSelected;
        protected System.Web.UI.WebControls.TextBox ObjectsCompleted;
        protected System.Web.UI.WebControls.TextBox SizeCompleted;
        protected System.Web.UI.WebControls.TextBox ObjectsWarning;
        protected System.Web.UI.WebControls.TextBox ObjectsCompletedPct;
        protected System.Web.UI.WebControls.TextBox ObjectsWarningPct;
        protected System.Web.UI.WebControls.TextBox SizeCompletedPct;
        protected System.Web.UI.WebControls.TextBox SizeWarning;
        protected System.Web.UI.WebControls.TextBox SizeWarningsPct;
        protected System.Web.UI.WebControls.TextBox JobStatus;
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected System.Web.UI.WebControls.TextBox TextBox2;
        protected System.Web.UI.WebControls.TextBox TextBox3;
        protected System.Web.UI.WebControls.TextBox TextBox4;
        protected System.Web.UI.WebControls.TextBox TextBox5;
        protected System.Web.UI.WebControls.TextBox TextBox6;
        protected System.Web.UI.WebControls.Button CloseButton;
        protected System.Web.UI.WebControls.Button ContinueButton;
        protected System.Web.UI.WebControls.Button PauseButton;
        protected System.Web.UI.WebControls.Button StopButton;

        /// <summary>
        /// Set at the start of every Page_Load from the running application instance; used for the
        /// connection test, the view lookup and the Check calls that decide whether a native call
        /// failed.
        /// </summary>
        Global App = null;

        public string viewName;
        /// <summary>
        /// Parsed from the objectId query value on every request; every run, stop, pause, continue,
        /// open and alert call acts on this object.
        /// </summary>
        public uint m_objectId;

        /// <summary>
        /// Seconds between automatic refreshes, always a multiple of 10 taken from the refresh list
        /// index (index 2 gives 20); restored from ViewState at the end of Page_Load and read by
        /// CreateScript during PreRender.
        /// </summary>
        protected int m_delayInterval;
        // IsRunning refers to whether the object is backing up, if the object is not backing up
        // then it is not running
        protected bool m_bIsRunning;
        /// <summary>
        /// View handle from App.GetView; zero means the view was not found and Page_Load stops
        /// before opening the job status.
        /// </summary>
        protected uint m_hContext = 0;
        /// <summary>
        /// Job status handle filled by DtbOpenJobStatus; UpdateJobStatus returns early while it is
        /// still zero.
        /// </summary>
        protected uint m_hStatus = 0;
        /// <summary>
        /// Which kind of detail is shown (summary, device, media or stream); chooses both the
        /// labels in AddTextToLiterals and the detail method in UpdateJobStatus.
        /// </summary>
        protected uint m_focusType = 0;
        protected uint m_focusObjectId = 0;
        /// <summary>
        /// Set only after DtbOpenJobStatus succeeds, so Page_Unload closes the status handle only
        /// when one was opened in this request.
        /// </summary>
        protected bool m_jobStatusIsOpen = false;
        protected bool m_AlertsHaveBeenSeen = false;

        protected System.Web.UI.WebControls.Button xbnRefresh;
        protected System.Web.UI.WebControls.DropDownList xddlDisplay;
        protected System.Web.UI.WebControls.DropDownList xddlRefreshInterval;
        protected System.Web.UI.WebControls.Literal XltJobStatus;
        protected System.Web.UI.WebControls.Literal XltDisplay;
        protected System.Web.UI.WebControls.Literal XltJobStatInfo;
        protected System.Web.UI.WebControls.Literal XltLabel1;
        protected System.Web.UI.WebControls.Literal XltLabel2;
        protected System.Web.UI.WebControls.Literal XltLabel3;
        protected System.Web.UI.WebControls.Literal XltLabel4;
        protected System.Web.UI.WebControls.Literal XltLabel5;
        protected System.Web.UI.WebControls.Literal XltLabel6;
        protected System.Web.UI.WebControls.Literal XltSelected;
        protected System.Web.UI.WebControls.Literal XltObjects;
        protected System.Web.UI.WebControls.Literal XltSize;
        protected System.Web.UI.WebControls.Literal XltCompleted;
        protected System.Web.UI.WebControls.Literal XltWarning;
        protected System.Web.UI.HtmlControls.HtmlTableCell SecondsToRefresh;
        protected System.Web.UI.WebControls.Button RunButton;
        protected System.Web.UI.HtmlControls.HtmlInputButton xbnHtmlRun;
        protected System.Web.UI.HtmlControls.HtmlInputButton xbnHtmlStop;
        protected System.Web.UI.WebControls.Image ximgAnimation;
        protected System.Web.UI.WebControls.Literal xltRefreshInterval;
        protected System.Web.UI.HtmlControls.HtmlTable CountsTable;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;

        #region Javascript code

        /// <summary>
        /// Writes three client script blocks for the given running state. While the job runs with a
        /// non-zero delay, the first block starts a one-shot timer that resubmits the form and a
        /// one-second countdown shown in SecondsToRefresh. ConfirmRun and ConfirmStop are always
        /// defined so the page can call them, but each has a body only in the state where its
        /// action makes sense; otherwise clicking does nothing in the browser.
        /// </summary>
        private void CreateScript(bool isRunning)
        {
            StringBuilder strbldr = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            strbldr.Append("<!--\n");
            strbldr.Append("var thisForm = document.Page_JobStatus\n");
            
            // the variable m_delayInterval is only set to 0 if the restoreCountDown was set to manual, so 
            // no code for automatically refreshing the web page should run, and the button should be visible 
            if (isRunning && m_delayInterval > 0)
            {
                // setTimeout takes milliseconds, so a 20 second delay becomes 20000; when it
                // fires, GetNewStatus posts the page back.
                strbldr.Append("var timeout1=setTimeout(\"GetNewStatus()\"," + (m_delayInterval * 1000) + ")\n");
                strbldr.Append("var timeout2=setInterval(\"UpdateCountdown()\", 1000)\n");
                // The countdown starts from the text of the selected refresh item, which is the
                // same number of seconds as m_delayInterval because the items are "0", "10", "20"
                // and "30".
                strbldr.Append("var timeLeft = " + xddlRefreshInterval.Items[xddlRefreshInterval.SelectedIndex].Value + "\n");
            }
            strbldr.Append("function GetNewStatus() {\n");
            // Posts the form naming xbnRefresh as the event target, the same values a click on
            // that button would send, so the postback is routed to OnRefresh.
            strbldr.Append("thisForm.__EVENTTARGET.value = \"xbnRefresh\" \n");
            strbldr.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
            strbldr.Append("thisForm.submit()}\n");

            strbldr.Append("function UpdateCountdown() { \n");
            strbldr.Append("\tvar timeControl = document.getElementById(\"SecondsToRefresh\");\n");
            // The countdown stops at zero instead of going negative if the postback has not yet
            // returned.
            strbldr.Append("\tif(timeLeft >0) \n");
            strbldr.Append("\t\ttimeLeft = timeLeft-1; \n");
            strbldr.Append("\ttimeControl.innerHTML = timeLeft + \" seconds to refresh\"; }\n");
           
            strbldr.Append("//-->\n");
            strbldr.Append("</script>");
            // The key lets ASP.NET register this block only once per page even if CreateScript is
            // called again.
            RegisterClientScriptBlock("Startup", strbldr.ToString());

            strbldr = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            strbldr.Append("<!--\n");
            strbldr.Append("function ConfirmRun(){\n");
            if (!isRunning)
            {
                // if this object is currently being backed up, then the web page will disable the run button
                // the code will not have reached this point if that was true, so no code needed about confirming that the object
                // is already being backed up etc.  Confirm is used to double check that they click the run button
                strbldr.Append("if(confirm(\"" + UI.Message(UI.cMSGID.MSGID_RunNow_Confirm) + "\")){\n"); // confirm Run?
                // Only after the user confirms does the form post back as if RunButton had been
                // clicked, which reaches OnRunButton.
                strbldr.Append("thisForm.__EVENTTARGET.value = \"RunButton\" \n");
                strbldr.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
                strbldr.Append("thisForm.submit()}\n");
            }
            strbldr.Append("}\n");
            strbldr.Append("//-->\n");
            strbldr.Append("</script>");
            RegisterClientScriptBlock("ConfirmRun", strbldr.ToString());

            strbldr = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            strbldr.Append("<!--\n");
            strbldr.Append("function ConfirmStop(){\n");
            if (isRunning)
            {
                // if this object is not currently being backed up, then the web page will disable the stop button
                // the code will not have reached this point if that was true 
                strbldr.Append("if(confirm(\"" + UI.Message(UI.cMSGID.MSGID_StopJob_Confirm) + "\")){\n"); // confirm Stop?
                // Confirmed stops post back as StopButton, which reaches OnStopButton.
                strbldr.Append("thisForm.__EVENTTARGET.value = \"StopButton\" \n");
                strbldr.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
                strbldr.Append("thisForm.submit()}\n");
            }
            strbldr.Append("}\n");
            strbldr.Append("//-->\n");
            strbldr.Append("</script>");
            RegisterClientScriptBlock("ConfirmStop", strbldr.ToString());
        }

        /// <summary>
        /// Shows the labels and text boxes needed by the current focus type and fills their
        /// captions; the detail methods then fill the boxes. Device focus hides the counts table
        /// and uses all six rows, media uses one row, stream uses two and summary uses all six with
        /// the counts table. A focus type matching none of the cases leaves visibility and captions
        /// as they were.
        /// </summary>
        private void AddTextToLiterals()
        {
            switch (m_focusType)
            {
                case (uint)Dtb.cJSS_DEVICE:
                    CountsTable.Visible = false;
                    XltLabel1.Visible = true;
                    XltLabel2.Visible = true;
                    XltLabel3.Visible = true;
                    XltLabel4.Visible = true;
                    XltLabel5.Visible = true;
                    XltLabel6.Visible = true;

                    TextBox1.Visible = true;
                    TextBox2.Visible = true;
                    TextBox3.Visible = true;
                    TextBox4.Visible = true;
                    TextBox5.Visible = true;
                    TextBox6.Visible = true;

                    XltLabel1.Text = UI.Message(UI.cMSGID.MSGID_JST_CurrentObject);
                    XltLabel2.Text = UI.Message(UI.cMSGID.MSGID_JST_ObjectsPerHour);
                    XltLabel3.Text = UI.Message(UI.cMSGID.MSGID_JST_OpenFiles);
                    XltLabel4.Text = UI.Message(UI.cMSGID.MSGID_JST_OstStreams);
                    XltLabel5.Text = UI.Message(UI.cMSGID.MSGID_JST_AstStreams);
                    XltLabel6.Text = UI.Message(UI.cMSGID.MSGID_JST_BTE);
                    break;
                case (uint)Dtb.cJSS_MEDIA:
                    CountsTable.Visible = true;
                    XltLabel1.Visible = true;
                    XltLabel2.Visible = false;
                    XltLabel3.Visible = false;
                    XltLabel4.Visible = false;
                    XltLabel5.Visible = false;
                    XltLabel6.Visible = false;

                    TextBox1.Visible = true;
                    TextBox2.Visible = false;
                    TextBox3.Visible = false;
                    TextBox4.Visible = false;
                    TextBox5.Visible = false;
                    TextBox6.Visible = false;
                    XltLabel1.Text = UI.Message(UI.cMSGID.MSGID_JST_MediaLabel);
                    break;
                case (uint)Dtb.cJSS_SUMMARY:
                    CountsTable.Visible = true;
                    XltLabel1.Visible = true;
                    XltLabel2.Visible = true;
                    XltLabel3.Visible = true;
                    XltLabel4.Visible = true;
                    XltLabel5.Visible = true;
                    XltLabel6.Visible = true;

                    TextBox1.Visible = true;
                    TextBox2.Visible = true;
                    TextBox3.Visible = true;
                    TextBox4.Visible = true;
                    TextBox5.Visible = true;
                    TextBox6.Visible = true;

                    XltLabel1.Text = UI.Message(UI.cMSGID.MSGID_JST_TotalObjectsSelected);
                    XltLabel2.Text = UI.Message(UI.cMSGID.MSGID_JST_TotalObjectsCompleted);
                    XltLabel3.Text = UI.Message(UI.cMSGID.MSGID_JST_TotalObjectsInWarning);
                    XltLabel4.Text = UI.Message(UI.cMSGID.MSGID_JST_TotalGigabytesSelected);
                    XltLabel5.Text = UI.Message(UI.cMSGID.MSGID_JST_TotalGigabytesCompleted);
                    XltLabel6.Text = UI.Message(UI.cMSGID.MSGID_JST_TotalGigabytesInWarning);
                    break;
                case (uint)Dtb.cJSS_STREAM:
                    CountsTable.Visible = true;
                    XltLabel1.Visible = true;
                    XltLabel2.Visible = true;
                    XltLabel3.Visible = false;
                    XltLabel4.Visible = false;
                    XltLabel5.Visible = false;
                    XltLabel6.Visible = false;

                    TextBox1.Visible = true;
                    TextBox2.Visible = true;
                    TextBox3.Visible = false;
                    TextBox4.Visible = false;
                    TextBox5.Visible = false;
                    TextBox6.Visible = false;
                    XltLabel1.Text = UI.Message(UI.cMSGID.MSGID_JST_SL_CurrentObject);
                    XltLabel2.Text = UI.Message(UI.cMSGID.MSGID_JST_SL_CurrentDevice);
                    break;
            }
        }
        #endregion
        #region Page Load, Unload and Pre Renders


        /// <summary>
        /// Runs on every request before any button or list handler. It gives up early if the
        /// application is not connected (closing the window), if the view is unknown, or if the job
        /// status cannot be opened. It then restores or defaults the focus, does one-time setup on
        /// first load, rebuilds the Display list, reads the status, sets captions, and restores or
        /// defaults the refresh delay.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Cleared first so a request that leaves before GetView does not keep a handle from
            // earlier use of this object.
            m_hContext = 0;
            App = (Global)Context.ApplicationInstance;
            if(!App.IsConnected())
            {
                WebUtil.CloseWindow(Page);
                return;
            }
            viewName = Request["view"];
            m_hContext = App.GetView(viewName);
            if (m_hContext == 0)
                return;

            // objectId must be a decimal unsigned integer; uint.Parse throws on a missing or
            // non-numeric value.
            m_objectId = uint.Parse(Request["objectId"]);
            uint retVal = 0;

            m_jobStatusIsOpen = false;
            retVal = Dtb.DtbOpenJobStatus(m_hContext, m_objectId, ref m_hStatus);
            // The code treats a true result from Check as failure and stops, leaving
            // m_jobStatusIsOpen false so Page_Unload does not close a handle that was never
            // opened.
            if (App.Check(retVal))
                return;
            m_jobStatusIsOpen = true;

            // Both focus values are written together, so checking only focusType is enough to know
            // focusObjectId is there too.
            if (ViewState["focusType"] != null)
            {
                m_focusObjectId = (uint)ViewState["focusObjectId"];
                m_focusType = (uint)ViewState["focusType"];
            }
            else
            {
                // First load defaults to the summary focus with a focus object id of 0xFFFFFFFF,
                // and saves both so later postbacks restore the same focus.
                m_focusObjectId = 0xFFFFFFFF;
                m_focusType = (uint)Dtb.cJSS_SUMMARY;
                ViewState["focusType"] = m_focusType;
                ViewState["focusObjectId"] = m_focusObjectId;
            }
            
            if (!IsPostBack)
            {
                // Adds the items "0", "10", "20" and "30"; an item's index times 10 is its delay
                // in seconds, which OnRefreshIntervalChange relies on.
                for(int i = 0; i < 4; i++)
                    xddlRefreshInterval.Items.Add((i*10).ToString());

                XltSelected.Text = UI.Message(UI.cMSGID.MSGID_JST_Selected);
                XltCompleted.Text = UI.Message(UI.cMSGID.MSGID_JST_Completed);
                XltWarning.Text = UI.Message(UI.cMSGID.MSGID_JST_Warning);
                XltDisplay.Text = UI.Message(UI.cMSGID.MSGID_JST_Display);
                XltJobStatInfo.Text = UI.Message(UI.cMSGID.MSGID_JST_JobStatInfo);
                XltJobStatus.Text = UI.Message(UI.cMSGID.MSGID_JST_JobStatus);
                XltObjects.Text = UI.Message(UI.cMSGID.MSGID_JST_Objects);
                XltSize.Text = UI.Message(UI.cMSGID.MSGID_JST_Size);

                RunButton.Text = UI.Message(UI.cMSGID.MSGID_JST_Run);
                StopButton.Text = UI.Message(UI.cMSGID.MSGID_JST_Stop);

                PauseButton.Text = UI.Message(UI.cMSGID.MSGID_JST_Pause);
                ContinueButton.Text = UI.Message(UI.cMSGID.MSGID_JST_Continue);

                CloseButton.Text = UI.Message(UI.cMSGID.MSGID_JST_Close);
                xbnHtmlRun.Value = UI.Message(UI.cMSGID.MSGID_JST_Run);
                xbnHtmlStop.Value = UI.Message(UI.cMSGID.MSGID_JST_Stop);

                xltRefreshInterval.Text = UI.Message(UI.cMSGID.MSGID_AutoRefreshTime);
                                              
                // this is used so that the script runs like it was originally in the js script
                if (Request.Browser.Browser != "IE")
                {
                    ObjectsSelected.Style["width"] = "100";
                    ObjectsCompleted.Style["width"] = "100";
                    SizeCompleted.Style["width"] = "100";
                    SizeWarning.Style["width"] = "100";
                    ObjectsWarning.Style["width"] = "100";
                    SizeSelected.Style["width"] = "100";
                    ObjectsCompletedPct.Style["width"] = "50";
                    SizeCompletedPct.Style["width"] = "50";
                    SizeWarningsPct.Style["width"] = "50";
                    ObjectsWarningPct.Style["width"] = "50";
                    JobStatus.Style["width"] = "400";
                    xddlDisplay.Style["width"] = "400";
                    TextBox1.Style["width"] = "400";
                    TextBox2.Style["width"] = "400";
                    TextBox3.Style["width"] = "400";
                    TextBox4.Style["width"] = "400";
                    TextBox5.Style["width"] = "400";
                    TextBox6.Style["width"] = "400";
                }

                // The refresh message may hold several tab-separated parts; only the first becomes
                // the button text, or the whole message when it has no tab.
                string retrievedString = UI.Message(UI.cMSGID.MSGID_JST_Refresh);
                string[] tokenList = new String[20];
                tokenList = retrievedString.Split('\t');
                xbnRefresh.Text = tokenList[0];

                // Picks an initial animation from the view name; an unknown view gets an empty
                // image URL. UpdateJobStatusSummary can later replace it to match the current
                // pass.
                switch (viewName)
                {
                    case "BACKUP":
                        ximgAnimation.ImageUrl = "Images/BACKUP.gif";
                        break;
                    case "RESTORE":
                        ximgAnimation.ImageUrl = "Images/RESTORE.gif";
                        break;
                    case "VERIFY":
                        ximgAnimation.ImageUrl = "Images/VERIFY.gif";
                        break;
                    default:
                        ximgAnimation.ImageUrl = "";
                        break;
                }
                // the image is only visible if the job is running, see UpdateJobStatus
                ximgAnimation.Visible = false;

                // the button should only be visible if the refresh interval is set to zero, see OnRefreshIntervalChange
                xbnRefresh.Visible = false;

                //set the page title

                Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
                // The title is set only when the object can be read; a non-zero result leaves the
                // title as the markup gave it.
                retVal = Dtb.DtbGetObject(m_hContext, m_objectId, 0, obj);
                if (retVal == 0)
                {
                    string msg = UI.Message(UI.cMSGID.MSGID_JST_TitleFmt);
                    // Every "%s" becomes "{0}", so each one in the message is filled with the
                    // object name.
                    msg = msg.Replace("%s", "{0}");
                    PageTitle.InnerText = String.Format(msg, obj.name);
                }
            }
            // The Display list is rebuilt on every request, before the list-change handler runs,
            // so that handler reads focus attributes from freshly enumerated items.
            EnumerateJobStatusObjects();
            // Reading the status here sets m_bIsRunning before any button handler runs, which
            // OnRunButton depends on.
            UpdateJobStatus(m_focusType, m_focusObjectId);

            // Called after UpdateJobStatus, so these visibility settings override any the stream
            // detail method made.
            AddTextToLiterals();

            // This will already be not null if the page is being refreshed, because the range was Automatically
            // selected for refreshing, and the object is being run.
            if (ViewState["delayInterval"] != null)
                m_delayInterval = (int)ViewState["delayInterval"];
            else
            {
                // First load defaults to a 10 second refresh and selects the matching "10" item at
                // index 1.
                m_delayInterval = 10;
                xddlRefreshInterval.SelectedIndex = 1;
                ViewState["delayInterval"] = m_delayInterval;
            }
        }

        /// <summary>
        /// Runs after every handler, so the running flag read from ViewState reflects any change
        /// made by UpdateJobStatus or OnRunButton in this request. Without a saved flag no refresh
        /// or confirm script is written.
        /// </summary>
        private void Page_PreRender(object sender, System.EventArgs e)
        {
            if (ViewState["m_bIsRunning"] != null)
                CreateScript((bool)ViewState["m_bIsRunning"]);
            StringBuilder strbldr = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            strbldr.Append("<!--\n");
            // Brings the popup window to the front when the page loads.
            strbldr.Append("\tthis.focus();\n");
            strbldr.Append("//-->\n");
            strbldr.Append("</script>");
            // Uses the same "Startup" key as the refresh script written in CreateScript.
            Page.RegisterClientScriptBlock("Startup", strbldr.ToString());
        }

        private void Page_Unload(object sender, System.EventArgs e)
        {
            // Each request opens its own status handle in Page_Load and closes it here, so no
            // handle is kept between requests.
            if (m_jobStatusIsOpen)
            {
                uint retVal = Dtb.DtbCloseJobStatus(m_hStatus);
            }
       }
        #endregion

        #region OnMethod Handlers
        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            WebUtil.CloseWindow(Page);
        }

        /// <summary>
        /// Asks the engine to stop the job; the page's running flag is not changed here and is
        /// updated by the next status read.
        /// </summary>
        private void OnStopButton(Object sender, EventArgs e)
        {
            uint retVal = 0;
            retVal = Dtb.DtbStopObject(m_hContext, m_objectId, 0);
            App.Check(retVal);
        }

        private void OnPauseButton(Object sender, EventArgs e)
        {
            uint retVal = Dtb.DtbPauseObject(m_hContext, m_objectId);
            App.Check(retVal);
        }

        private void OnRunButton(Object sender, EventArgs e)
        {
            // m_bIsRunning was just set by the status read in Page_Load, so a job that is already
            // running is not started again.
            if(m_bIsRunning)
                return;
            uint retVal = Dtb.DtbRunObject(m_hContext, m_objectId, 0);
            if (App.Check(retVal))
                return;
            // Saving true here makes PreRender write the auto-refresh script straight after the
            // job is started.
            m_bIsRunning = true;
            ViewState["m_bIsRunning"] = m_bIsRunning;
        }

        private void OnContinue(Object sender, EventArgs e)
        {
            uint retVal = Dtb.DtbContinueObject(m_hContext, m_objectId);
            if (App.Check(retVal))
                return;
            // Read again: a paused job counts as not running, so the page had no refresh timer
            // and would go on showing the job paused.
            UpdateJobStatus(m_focusType, m_focusObjectId);
        }


        // The selected index of the RefreshIntervalDropDownListBox has changed,
        // find which interval is selected and set the m_delayInterval to the next
        // refresh time, also, if that interval is 0 (manual refresh)
        // show the update button, else, hide the button and the page will auto refresh
        private void OnRefreshIntervalChange(Object sender, EventArgs e)
        {
            // The delay is the selected index times 10, for example index 3 gives 30 seconds.
            // Index 0 gives 0, which CreateScript treats as manual refresh and writes no timer, so
            // the Refresh button is shown instead.
            DropDownList tmpddl = (DropDownList)sender;
            int selectedInt =tmpddl.SelectedIndex;
            m_delayInterval = selectedInt * 10;
            ViewState["delayInterval"] = m_delayInterval;
            if (selectedInt == 0)
                xbnRefresh.Visible = true;
            else
                xbnRefresh.Visible = false;
        }



        #endregion

        #region Helper Methods


        #region Job Status Calls

        // Gets the new status of the object and shows the details
        // of the selected focus type
        private void UpdateJobStatus(uint focusType, uint focusObjectId)
        {
            // Reads the job status for one focus, updates the buttons, the animation and the
            // running flag, shows the status text and the detail for the focus type, and then
            // checks for alerts. It returns without changes when the application is not connected,
            // when no status handle is open, or when the status read fails.
            Dtb.cDTB_JSTINF jstinf = new Dtb.cDTB_JSTINF();
            string tblbuf = "";
            StringBuilder buf = new StringBuilder(1024);

            uint retVal = 0;
            if (!App.IsConnected() || m_hStatus == 0)
                return;
            // Each section is created before the native call so that call has an object to fill,
            // whichever section the focus type uses.
            jstinf.device = new Dtb.cDTB_JSTINF_DEVICE();
            jstinf.media = new Dtb.cDTB_JSTINF_MEDIA();
            jstinf.stream = new Dtb.cDTB_JSTINF_STREAM();
            jstinf.summary = new Dtb.cDTB_JSTINF_SUMMARY();

            retVal = Dtb.DtbGetJobStatus(m_hStatus, focusType, focusObjectId, jstinf);
            if (App.Check(retVal))
                return;

            // Button states are chosen from the summary status whatever the focus is, so they stay
            // the same when the Display list changes.
            UpdateButtons(jstinf.summary.jobStatus);

            // The animation shows only for the listed activity statuses and is hidden for all
            // others.
            switch (jstinf.summary.jobStatus)
            {
                case (uint)Dtb.DTB_JS.ACT_QUEUE_HELD:
                case (uint)Dtb.DTB_JS.ACT_SCAN_JOBS:
                case (uint)Dtb.DTB_JS.ACT_MERGE_EXTRA:
                case (uint)Dtb.DTB_JS.ACT_SPLIT_EXTRA:
                case (uint)Dtb.DTB_JS.ACT_FAILED_MODS:
                case (uint)Dtb.DTB_JS.ACT_DBASE_CHECK:
                    ximgAnimation.Visible = true;
                    break;
                default:
                    ximgAnimation.Visible = false;
                    break;
            }
            // The job counts as not running when idle or when its status value is 34 to 37
            // inclusive; any other status counts as running, which turns on the auto-refresh
            // script.
            if (jstinf.summary.jobStatus == (uint)Dtb.DTB_JS.ACTIVE_IDLE || jstinf.summary.jobStatus >= 34 && jstinf.summary.jobStatus < 38)
                m_bIsRunning = false;
            else
                m_bIsRunning = true;
            // Saved so PreRender and the next postback see the state from the latest read rather
            // than the value in the field, which starts false on each request.
            ViewState["m_bIsRunning"] = m_bIsRunning;

            

            retVal = Dtb.DtbGetJobStatusText(jstinf.summary.jobStatus, ref tblbuf);
            JobStatus.Text = tblbuf;


            // Calls one of four detail methods; an unknown focus type leaves the detail boxes as
            // they were.
            switch (focusType)
            {
                case (uint)Dtb.cJSS_DEVICE:
                    UpdateJobStatusDevice(jstinf.device);
                    break;
                case (uint)Dtb.cJSS_MEDIA:
                    UpdateJobStatusMedia(jstinf.media);
                    break;
                case (uint)Dtb.cJSS_SUMMARY:
                    UpdateJobStatusSummary(jstinf.summary);
                    break;
                case (uint)Dtb.cJSS_STREAM:
                    UpdateJobStatusStream(jstinf.stream);
                    break;
            }
            // Runs on every successful status read, including automatic refreshes.
            retVal = CheckAlerts();
            
        }

        /// <summary>
        /// Fills the six rows and the counts table from the summary section. Message templates with
        /// "%ld" are turned into composite format strings before numbers are put in; sizes are
        /// rebuilt from high and low 32-bit words and shifted right by 10 before display;
        /// percentages are fractions formatted with P0.
        /// </summary>
        private void UpdateJobStatusSummary(Dtb.cDTB_JSTINF_SUMMARY summary)
        {
            double percent = 0.0;
            long tmp = 0, completedSize = 0, warningSize = 0;
            uint retVal = 0;
            string tblbuf = "";
            StringBuilder buf = new StringBuilder(2048);
            

            
            // The current object is shown by its display path, or by the no-object message when
            // its id is zero.
            if (summary.currentObjectId != 0)
                retVal = Dtb.DtbGetDisplayPath(m_hContext, summary.currentObjectId,
                        779, 0, buf);
            else
                buf = new StringBuilder(UI.Message(UI.cMSGID.MSGID_JST_NoObj));

            // if the string is too long, chop off the middle, so just the beginning and end are visible
            if (buf.Length > 2 * 20 + 3)
                buf = new StringBuilder(buf.ToString(0, 20) + "..." + buf.ToString(buf.Length - 20, 20));
            TextBox1.Text = buf.ToString();
            // The pass type sets both the animation and the pass message; an unknown pass type
            // leaves tblbuf empty, so TextBox2 becomes empty.
            switch (summary.passType)
            {
                case (uint)Dtb.cJSP_BACKUP_PASS:
                    ximgAnimation.ImageUrl = "Images/BACKUP.gif";
                    tblbuf = UI.Message(UI.cMSGID.MSGID_JST_BackupPass);
                    break;
                case (uint)Dtb.cJSP_AUTOVERIFY_PASS:
                    ximgAnimation.ImageUrl = "Images/VERIFY.gif";
                    tblbuf = UI.Message(UI.cMSGID.MSGID_JST_VerBackupPass);
                    break;
                case (uint)Dtb.cJSP_VERIFY_PASS:
                    ximgAnimation.ImageUrl = "Images/VERIFY.gif";
                    tblbuf = UI.Message(UI.cMSGID.MSGID_JST_VerArcPass);
                    break;
                case (uint)Dtb.cJSP_RESTORE_PASS:
                    ximgAnimation.ImageUrl = "Images/RESTORE.gif";
                    tblbuf = UI.Message(UI.cMSGID.MSGID_JST_RestorePass);
                    break;
            }
            // Numbers each "%ld" in turn: "Pass %ld of %ld" becomes "Pass {0:D} of %ld" and then
            // "Pass {0:D} of {1:D}", which String.Format fills with the pass number and the pass
            // count, for example "Pass 2 of 3". Searching again from i works because the text at i
            // no longer starts with "%ld".
            int j = 0, i = tblbuf.IndexOf("%ld", 0);
            while (i != -1)
            {
                tblbuf = tblbuf.Insert(i+1, j.ToString());

                tblbuf = tblbuf.Replace("%" + j + "ld", "{" + j + ":D}");
                j++;
                i = tblbuf.IndexOf("%ld", i);
            }

            TextBox2.Text = String.Format(tblbuf, summary.passNumber, summary.numberPasses);

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_Active);

            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            TextBox3.Text = String.Format(tblbuf, summary.activeStreams);

            buf = new StringBuilder(2048);

            // The same buffer receives both the start and the current time; each result is copied
            // to its text box before the next call.
            retVal = Svc.SvcGetDateTimeString(summary.jobStartTime,
                Svc.cDATE_TIME_FORMAT.STRING_FORMAT_DD_MMM_YYYY_HH_MM, buf);
            TextBox4.Text = buf.ToString();

            retVal = Svc.SvcGetDateTimeString(summary.jobCurrentTime,
                Svc.cDATE_TIME_FORMAT.STRING_FORMAT_DD_MMM_YYYY_HH_MM, buf);
            TextBox5.Text = buf.ToString();

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_TotRate);

            j = 0;
            i = tblbuf.IndexOf("%ld", 0);
            while (i != -1)
            {
                tblbuf = tblbuf.Insert(i+1, j.ToString());
                tblbuf = tblbuf.Replace("%" + j + "ld", "{" + j + ":D}");
                j++;
                i = tblbuf.IndexOf("%ld", i);
            }

            TextBox6.Text = String.Format(tblbuf, summary.kbPerMinute / 60, (summary.kbPerMinute / 1024));

            ObjectsSelected.Text = summary.selectedCount.ToString();
            ObjectsCompleted.Text = summary.completedCount.ToString();
            // A zero selected count shows 0% instead of dividing by zero; P0 rounds to a whole
            // percent, so 0.456 shows about 46%.
            percent = (summary.selectedCount == 0) ? 0.0 : (double)summary.completedCount / (double)summary.selectedCount;

            ObjectsCompletedPct.Text = string.Format("{0:P0}", percent);
            ObjectsWarning.Text = summary.failedCount.ToString();
            percent = (summary.failedCount == 0) ? 0.0 : ((double)summary.failedCount / (double)summary.selectedCount);
            ObjectsWarningPct.Text = String.Format("{0:P0}", percent);

            long tmpLow = summary.selectedSizeLo;
            long tmpHi = summary.selectedSizeHi;
            // tmpHi is a long, so shifting by 32 keeps the high word; hi 1 and lo 0 give
            // 4294967296, and the shift right by 10 divides that by 1024, giving 4194304.
            tmp = tmpHi << 32;
            tmp += tmpLow;
            //Won't display bytes

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            SizeSelected.Text = String.Format(tblbuf, tmp >> 10);

            tmpLow = summary.completedSizeLo;
            tmpHi = summary.completedSizeHi;
            completedSize = tmpHi << 32;
            completedSize += tmpLow;

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KCmpBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            SizeCompleted.Text = String.Format(tblbuf, completedSize >> 10);

            tmpLow = summary.failedSizeLo;
            tmpHi = summary.failedSizeHi;
            warningSize = tmpHi << 32;
            warningSize += tmpLow;

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KBadBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            SizeWarning.Text = String.Format(tblbuf, warningSize >> 10);
            // Both size percentages share the selected size as denominator and show 0% when it is
            // zero.
            percent = (tmp == 0) ? 0.0 : ((double)completedSize / (double)tmp);
            SizeCompletedPct.Text = String.Format("{0:P0}", percent);
            percent = (tmp == 0) ? 0.0 : ((double)warningSize / (double)tmp);
            SizeWarningsPct.Text = String.Format("{0:P0}", percent);

        }

        /// <summary>
        /// Fills the stream focus view: current object, current device, and the same object and
        /// size counts as the summary, computed the same way.
        /// </summary>
        private void UpdateJobStatusStream(Dtb.cDTB_JSTINF_STREAM stream)
        {
            double percent = 0.0;
            long total = 0,completedSize = 0, warningSize = 0, tmp = 0;
            string tblbuf;
            uint retVal = 0;
            long tmpLow = 0, tmpHi = 0;
            StringBuilder objname = new StringBuilder(1024);

            //After all the passes have been completed
            //The current object will be null

            XltLabel3.Visible = false;
            XltLabel4.Visible = false;
            XltLabel5.Visible = false;
            XltLabel6.Visible = false;

            TextBox3.Visible = false;
            TextBox4.Visible = false;
            TextBox5.Visible = false;
            TextBox6.Visible = false;

            // A zero object id, which happens once all passes are done, shows the no-object
            // message instead of a path.
            if (stream.currentObjectId != 0)
                retVal = Dtb.DtbGetDisplayPath(m_hContext, stream.currentObjectId,
                        779, 0, objname);
            else
                objname = new StringBuilder(UI.Message(UI.cMSGID.MSGID_JST_NoObj));
            TextBox1.Text = objname.ToString();

            StringBuilder displayName = new StringBuilder(1024);
            // A zero device id shows the no-device message instead of a device name.
            if (stream.currentDeviceObjectId != 0)
            {
                retVal = Dtb2.DtbGetDeviceName(m_hContext, stream.currentDeviceObjectId, displayName);
            }
            else
                displayName = new StringBuilder(UI.Message(UI.cMSGID.MSGID_JST_NoDevice));
            TextBox2.Text = displayName.ToString();

            ObjectsSelected.Text = stream.selectedCount.ToString();
            ObjectsCompleted.Text = stream.completedCount.ToString();
            percent = (stream.selectedCount == 0) ? 0.0 : (double)stream.completedCount / (double)stream.selectedCount;
            ObjectsCompletedPct.Text = string.Format("{0:P0}", percent);

            ObjectsWarning.Text = stream.failedCount.ToString();
            percent = (stream.failedCount == 0) ? 0.0 : ((double)stream.failedCount / (double)stream.selectedCount);
            ObjectsWarningPct.Text = String.Format("{0:P0}", percent);

            tmpLow = stream.selectedSizeLo;
            tmpHi = stream.selectedSizeHi;
            total = tmpHi << 32;
            total += tmpLow;

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            SizeSelected.Text = String.Format(tblbuf, total >> 10);

            tmpLow = stream.completedSizeLo;
            tmpHi = stream.completedSizeHi;
            completedSize = tmpHi << 32;
            completedSize += tmpLow;

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KCmpBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            SizeCompleted.Text = String.Format(tblbuf, completedSize >> 10);

            tmpLow = stream.failedSizeLo;
            tmpHi = stream.failedSizeHi;
            warningSize = tmpHi << 32;
            warningSize += tmpLow;

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KBadBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            SizeWarning.Text = String.Format(tblbuf, warningSize >> 10);

            percent = (total == 0) ? 0.0 : ((double)completedSize / (double)total);
            SizeCompletedPct.Text = String.Format("{0:P0}", percent);
            percent = (total == 0) ? 0.0 : ((double)warningSize / (double)total);
            SizeWarningsPct.Text = String.Format("{0:P0}", percent);
        }

        /// <summary>
        /// Fills the device focus view: current object path, transfer rate, last error, stream
        /// counts and the loaded element. Each message template goes through ConvertFormatString,
        /// so it may use both "%s" and "%ld".
        /// </summary>
        private void UpdateJobStatusDevice(Dtb.cDTB_JSTINF_DEVICE device)
        {
            StringBuilder objName = new StringBuilder(1024);
            string tblbuf;
            uint retVal = 0;
            if(device.currentObjectId!=0)
            {
                retVal = Dtb.DtbGetDisplayPath(m_hContext, device.currentObjectId,
                    779, 0, objName);
                TextBox1.Text = objName.ToString();
            }
            else
                TextBox1.Text = UI.Message(UI.cMSGID.MSGID_JST_NoDevice);

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_TotRate);
            tblbuf = ConvertFormatString(tblbuf);
            // The two rate numbers are turned into strings before formatting, as String.Format
            // needs for any "%s" slot, which becomes a plain "{n}".
            TextBox2.Text = String.Format(tblbuf, ((int)(device.kbPerMinute / 60)).ToString(),
                                    ((int)(device.kbPerMinute / 1024)).ToString());

            // A non-zero alert code is shown with its code number and the engine's message for it;
            // zero shows the no-error message.
            if(device.alertCode!=0)
            {
                tblbuf = UI.Message(UI.cMSGID.MSGID_JST_LastError);
                tblbuf = ConvertFormatString(tblbuf);
                TextBox3.Text = String.Format(tblbuf, device.alertCode, Svc.SvcGetErrorMessagePtr(device.alertCode));
            }
            else
                TextBox3.Text = UI.Message(UI.cMSGID.MSGID_JST_NoError);

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_Active);
            tblbuf = ConvertFormatString(tblbuf);
            // The Active template serves two rows: maximum streams in TextBox4 and active streams
            // in TextBox5.
            TextBox4.Text = String.Format(tblbuf, device.maxStreams);
            TextBox5.Text = String.Format(tblbuf, device.activeStreams);

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_DDE);
            tblbuf = ConvertFormatString(tblbuf);
            TextBox6.Text = String.Format(tblbuf, device.elementIdLoaded);
        }

        /// <summary>
        /// Fills the media focus view the same way as the summary counts table, with the current
        /// object path or the no-device message in TextBox1.
        /// </summary>
        private void UpdateJobStatusMedia(Dtb.cDTB_JSTINF_MEDIA media)
        {
            StringBuilder buf = new StringBuilder(1024);
            uint retVal = 0,totalLo = 0, totalHi = 0, completedLo = 0, completedHi = 0,
                failedLo = 0, failedHi = 0;
            long total = 0, completed = 0, failed = 0;
            double percent = 0.0;
            string tblbuf;

            if(media.currentObjectId!=0)
            {
                retVal = Dtb.DtbGetDisplayPath(m_hContext, media.currentObjectId, 
                                779, 0, buf);
                TextBox1.Text = buf.ToString();
            }
            else
                TextBox1.Text = UI.Message(UI.cMSGID.MSGID_JST_NoDevice);

            ObjectsSelected.Text = media.selectedCount.ToString();
            ObjectsCompleted.Text = media.completedCount.ToString();
            percent = (media.selectedCount == 0) ? 0.0 : ((double)media.completedCount / (double)media.selectedCount);
            ObjectsCompletedPct.Text = string.Format("{0:P0}", percent);

            ObjectsWarning.Text = media.failedCount.ToString();
            percent = (media.failedCount == 0) ? 0.0 : ((double)media.failedCount / (double)media.selectedCount);
            ObjectsWarningPct.Text = String.Format("{0:P0}", percent);

            totalLo = media.selectedSizeLo;
            totalHi = media.selectedSizeHi;
            // The words are uint, so each is widened to long before the shift; a uint shifted by
            // 32 in C# is shifted by nothing and would lose the high word.
            total = totalHi;
            total = total << 32;
            total+=totalLo; // kbytes
            
            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");
            SizeSelected.Text = String.Format(tblbuf, total >> 10);
            
            completedLo = media.completedSizeLo;
            completedHi = media.completedSizeHi;
            completed = completedHi;
            completed = completed << 32;
            completed+=completedLo; //kbytes

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KCmpBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");
            SizeCompleted.Text = String.Format(tblbuf, (completed >> 10));
            
            failedLo = media.failedSizeLo;
            failedHi = media.failedSizeHi;
            failed = failedHi;
            failed = failed << 32;
            failed+=failedLo; // kbytes

            tblbuf = UI.Message(UI.cMSGID.MSGID_JST_KBadBytes);
            tblbuf = tblbuf.Replace("%ld", "{0:D}");

            SizeWarning.Text = String.Format(tblbuf, failed >> 10);
            
            percent = (total == 0) ? 0.0 : ((double)completed / (double)total);
            SizeCompletedPct.Text = String.Format("{0:P0}",  percent);
            percent = (total == 0) ? 0.0 : ((double)failed / (double)total);
            SizeWarningsPct.Text = String.Format("{0:P0}", percent);
        }

        /// <summary>
        /// Enables only the buttons that make sense for the status: idle and pending states allow
        /// only Run, a paused job allows Stop and Continue, and every other status allows Stop and
        /// Pause.
        /// </summary>
        private void UpdateButtons(uint jobStatus)
        {
            switch (jobStatus)
            {
                case (uint)Dtb.DTB_JS.ACTIVE_IDLE:
                case (uint)Dtb.DTB_JS.ACT_RUN_PENDING:
                case (uint)Dtb.DTB_JS.ACT_ABORT_PENDING:
                case (uint)Dtb.DTB_JS.ACT_STOP_PENDING:
                    RunButton.Enabled = true;
                    StopButton.Enabled = false;
                    ContinueButton.Enabled = false;
                    PauseButton.Enabled = false;
                    break;
                case (uint)Dtb.DTB_JS.ACT_PAUSE:
                    RunButton.Enabled = false;
                    StopButton.Enabled = true;
                    ContinueButton.Enabled = true;
                    PauseButton.Enabled = false;
                    break;
                default:
                    RunButton.Enabled = false;
                    StopButton.Enabled = true;
                    ContinueButton.Enabled = false;
                    PauseButton.Enabled = true;
                    break;
            }
        }


        #endregion
        #region Refresh / Dropdown box

        /// <summary>
        /// Handles both the manual Refresh button and the postback from the client timer; Page_Load
        /// has already read the status, so this reads it again.
        /// </summary>
        private void OnRefresh(Object sender, EventArgs e)
        {
            UpdateJobStatus(m_focusType, m_focusObjectId);
        }

        /// <summary>
        /// Clears and refills the Display list through the enumeration callback, then restores the
        /// earlier selected index when the new list is long enough; otherwise the list's default
        /// selection applies.
        /// </summary>
        private void EnumerateJobStatusObjects()
        {
            Dtb2.JobStatusDelegate callback = new Dtb2.JobStatusDelegate(FillDisplayComboBoxCallback);
            int selIndex=xddlDisplay.SelectedIndex;
            xddlDisplay.Items.Clear();
            uint retVal = Dtb2.CallDtbEnumJobStatusObjects(m_hStatus, callback);
            App.Check(retVal);
            if (selIndex < xddlDisplay.Items.Count)
                xddlDisplay.SelectedIndex = selIndex;
        }


        /// <summary>
        /// Called for each job status object found by the enumeration. The display template's "%s"
        /// marks become "{0}" and "{1}" and are filled with the two column strings. The item value
        /// is its position in the list, and the focus type and object id are stored as attributes
        /// for OnDisplaySelChange to read back.
        /// </summary>
        public uint FillDisplayComboBoxCallback(uint focusType, uint focusObjectId, string col1, string col2)
        {
            ListItem item;

            string format = UI.Message(UI.cMSGID.MSGID_JST_DisplayFmt);
            int j = 0, i=format.IndexOf("%s",0);
            while (i != -1)
            {
                format = format.Insert(i+1, j.ToString());
                format = format.Replace("%" + j + "s", "{" + j + "}");
                j++;
                i = format.IndexOf("%s", i);
            }
            item = new ListItem();
            item.Text = String.Format(format, col1, col2);
            // The count is taken before the item is added, so values run 0, 1, 2 in list order.
            item.Value = xddlDisplay.Items.Count.ToString();
            item.Attributes.Add("focusType", focusType.ToString());
            item.Attributes.Add("focusObjectId", focusObjectId.ToString());
            xddlDisplay.Items.Add(item);
            return 0;
        }

        // When the dropdown is changed the job status object focus
        // is changed so that different types of objects are shown
        // device, media, stream or total status
        private void OnDisplaySelChange(Object sender, EventArgs e)
        {
            DropDownList tmpddl = (DropDownList)sender;
            ListItem item;

            // Page_Load has already rebuilt the list, so the selected item carries its focus
            // attributes from this request's enumeration.
            int selIndex=tmpddl.SelectedIndex;
            item = tmpddl.Items[selIndex];

            m_focusType = uint.Parse(item.Attributes["focusType"]);
            m_focusObjectId = uint.Parse(item.Attributes["focusObjectId"]);
            // Saved so later postbacks and automatic refreshes keep showing the same focus.
            ViewState["focusType"] = m_focusType;
            ViewState["focusObjectId"] = m_focusObjectId;
            UpdateJobStatus(m_focusType, m_focusObjectId);
            // Captions are set after the status read so the visible rows match the new focus type.
            AddTextToLiterals();  
        }
        #endregion
        #region JS Wrapper
        // converts "this is %s to you" to "this is {0} to you"
        // for the string format method, and converts 
        // "this is %ld to you" to "this is {0:D} to you"
        // method currently only supports format techniques for formatting integers
        public string ConvertFormatString(string formatString)
        {            
            // Walks every "%" in turn and counts it with j. "%s" becomes "{j}" and "%ld" becomes
            // "{j:D}", so "Error %ld: %s" becomes "Error {0:D}: {1}". Any other character after
            // "%" is left unchanged but still takes a number. The next search starts after i, past
            // the brace just written.
            string retVal =  formatString;
            int j = 0, i = retVal.IndexOf("%", 0);
            for (j = 0; i != -1; i = retVal.IndexOf("%", i + 1))
            {
                if (retVal[i + 1] == 's')
                {
                    retVal = retVal.Insert(i + 1, j.ToString());
                    retVal = retVal.Replace("%" + j + "s", "{" + j + "}");
                }
                else if (retVal[i + 1] == 'l')
                {
                    retVal = retVal.Insert(i + 1, j.ToString());
                    retVal = retVal.Replace("%" + j + "ld", "{" + j + ":D}");
                }
                j++;
            }
            return retVal;
        }

        #endregion
        #region Alert Methods
        /// <summary>
        /// Enumerates the job's alerts on the application's connection; AlertsDelegateCallback is
        /// called for each one. The engine's result is returned, and UpdateJobStatus does not check
        /// it.
        /// </summary>
        private uint CheckAlerts()
        {
            uint memHandle, retVal=0;
            memHandle = 0;
            DtbCallBacks.EnumAlertsDelegate dlg =
                new DtbCallBacks.EnumAlertsDelegate(AlertsDelegateCallback);
            // Uses the application's connection rather than the view or status handle.
            memHandle = App.GetConn();
            // pass the jobobject's memory handle
            retVal = DtbCallBacks.CallDtbEnumAlerts(memHandle, m_objectId, dlg, m_hContext, 0);
            return retVal;
        }

        /// <summary>
        /// Opens one prompt window per alert found, passing the alert handle and the other1 value
        /// as hAlert and hContext in the query string. It returns 0 after each alert.
        /// </summary>
        public uint AlertsDelegateCallback(uint hAlert, Dtb.cDTB_ALERT alert, uint other1, uint other2)
        {
            string queryStr = "'Page_AlertPrompt.aspx?hAlert=" + hAlert + "&hContext=" + other1 + "','AlertPrompt','height=400,width=650,resizable=yes'";
            WebUtil.PopupWindow(Page, queryStr, false);
            return 0;
        }

        #endregion

        #endregion

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are wired before base.OnInit so Load, PreRender, Unload and the control events
		/// are hooked before they can fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
            this.xddlDisplay.SelectedIndexChanged += new System.EventHandler(this.OnDisplaySelChange);
            this.xddlRefreshInterval.SelectedIndexChanged += new System.EventHandler(this.OnRefreshIntervalChange);
            this.xbnRefresh.Click += new System.EventHandler(this.OnRefresh);
            this.PauseButton.Click += new System.EventHandler(this.OnPauseButton);
            this.ContinueButton.Click += new System.EventHandler(this.OnContinue);
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            this.RunButton.Click += new System.EventHandler(this.OnRunButton);
            this.StopButton.Click += new System.EventHandler(this.OnStopButton);
            this.Error += new System.EventHandler(this.Page_JobStatus_Error);
            this.Unload += new System.EventHandler(this.Page_Unload);
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.Page_PreRender);

		}
		#endregion
        // gets around the page not rendering for some reason in IE 6.0 for Win2k
        private void Page_JobStatus_Error(object sender, EventArgs e)
        {
            // Stores the page's type name in session under "ErrorPage" when an unhandled error
            // reaches the page.
            Session["ErrorPage"] = this.ToString();
        }
    }
}
