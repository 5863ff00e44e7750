using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace	Backup
{
	public class Page_Reports : System.Web.UI.Page
	{
		private Global App;

		
		protected System.Web.UI.WebControls.TextBox xtbTo;
		protected System.Web.UI.WebControls.Label xlblTo;
		protected System.Web.UI.WebControls.RadioButton xrdRange;
		protected System.Web.UI.WebControls.TextBox xtbFrom;
		protected System.Web.UI.WebControls.Label xlblFrom;
		protected System.Web.UI.WebControls.RadioButton xrdAll;
		protected System.Web.UI.WebControls.Label xlblRange;
		protected System.Web.UI.WebControls.Button xbtBrowse;
		protected System.Web.UI.WebControls.TextBox xtbStartingObj;
		protected System.Web.UI.WebControls.DropDownList xdlReportType;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdReportType;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdDesc;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdDescNote;
		protected System.Web.UI.HtmlControls.HtmlTableCell xtdStartingObj;
		protected System.Web.UI.WebControls.Button xbtDownload;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		protected System.Web.UI.WebControls.Button xbtRefresh;
		protected System.Web.UI.WebControls.Button xbtClose;
		protected System.Web.UI.WebControls.Button xbnRefresh;
		//
		private uint reportId; 
		/// <summary>
		/// Flat list holding three entries per report: id, description, explanation. Report n uses
		/// indices 3n, 3n+1 and 3n+2.
		/// </summary>
		private ArrayList reportTypeArray = new ArrayList();
		private uint hContext = 0;
		public string fileName;
		private uint baseObjectId = 0;
		public bool isReportCalled = false;
		public bool isReportDone = false;
		private uint rangeMax = 0;
		private uint rangeMin = 0;
	
		/// <summary>
		/// The starting object comes first from a Browse pick (Session "Report_Browse", used once),
		/// then from the per-report value in ViewState, then from the server default. Storing it
		/// per report keeps each report's choice when switching back. If the default lookup fails,
		/// that error is returned and the text box is left unchanged.
		/// </summary>
		private uint DisplayStartingObject(uint reportId)
		{
			uint result;
			System.Text.StringBuilder sObjectPath = new System.Text.StringBuilder(256);

			// Testing if the "xbtBrowse_Click" event is firetd.
			if (Session["Report_Browse"] != null)
			{			
				baseObjectId = uint.Parse(Session["Report_Browse"].ToString());
				Session.Remove("Report_Browse");
			}
			else
			{
				//If the object was not selected, get the default one.
				if (ViewState["baseObjectId_" + reportId.ToString()]!= null) 
					baseObjectId = uint.Parse(ViewState["baseObjectId_" + reportId.ToString()].ToString());
				else
				{	            
					result = Dtb2.DtbGetReportInfoBaseObjectId(hContext, reportId, ref baseObjectId);
					if (result != Dtb.DTB_ERROR_NONE)
						return result;
				}
			}


			// Display the starting object on the screen.          
			Dtb.DtbGetDisplayPath(hContext, baseObjectId, 512, 0, sObjectPath);
			xtbStartingObj.Text = sObjectPath.ToString(); 
			
			// Save the starting object in the view sate.
			ViewState["baseObjectId_" + reportId.ToString()]= baseObjectId ;			
			return (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE;
		}

		/// <summary>
		/// Callback for CallDtbEnumReports; it appends one triple per report and always reports
		/// success.
		/// </summary>
		public uint ReportsDelegateFunction(uint reportId, string description,
			string explanation, uint other)
		{
			reportTypeArray.Add(reportId);
			reportTypeArray.Add(description);
			reportTypeArray.Add(explanation);
			return (uint)Dtb.cDTB_ERROR.DTB_ERROR_NONE; 
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Call back function.
			Dtb2.ReportDelegate r = new Dtb2.ReportDelegate(ReportsDelegateFunction);
			// Runs on every request because reportTypeArray is rebuilt each time, and the handlers
			// below index into it.
			Dtb2.CallDtbEnumReports(r);
			
			//Retrieve the Global object
			App = (Global)(Context.ApplicationInstance);
            
			//If we are not Connected then close this window
			if (!App.IsConnected())
			{ 
				WebUtil.CloseWindow(this.Page);
				return ;
			}

			//Retrieve the handle on the view
			hContext = App.GetView("DATABASE");
																		
				
			if (!IsPostBack)
			{
				// Fill the list of reports.
				for(int i=0;i<=reportTypeArray.Count-3;i+=3)
					xdlReportType.Items.Add((string)reportTypeArray[i+1]);
				
				
				// Translate the labels.
				xbtBrowse.Text = UI.Message(UI.cMSGID.MSG_BTN_REPORT_BROWSE);
				xlblFrom.Text	= UI.Message(UI.cMSGID.MSG_LABEL_FROM);
				xlblRange.Text	= UI.Message(UI.cMSGID.MSG_LABEL_RANGE);
				xlblTo.Text		= UI.Message(UI.cMSGID.MSG_LABEL_TO);

				xrdAll.Text		= UI.Message(UI.cMSGID.MSG_RDB_ALL);
				xrdRange.Text	= UI.Message(UI.cMSGID.MSG_RDB_MAX);

				xtbFrom.Text		= "1";
				xtbTo.Text		= "10";
				
				xtdReportType.InnerText	= UI.Message(UI.cMSGID.MSG_LABEL_REPORTTYPE);
				xtdStartingObj.InnerText= UI.Message(UI.cMSGID.MSG_LABEL_STARTTINGOBJECT);
				xtdDesc.InnerText		= UI.Message(UI.cMSGID.MSG_LABEL_DESCRIPTION);
				// Explanation of the first report; this throws if no report was enumerated.
				xtdDescNote.InnerText	= (string)reportTypeArray[2];

				// Dispaly the closed button text.
				xbtClose.Text = UI.Message(UI.cMSGID.MSG_BTN_BUT_CLOSE);
				// Dispaly the download button text.
				xbtDownload.Text = UI.Message(UI.cMSGID.MSG_BTN_BUT_DOWNLOAD);
				// Dispaly the refresh button text.
				xbtRefresh.Text = UI.Message(UI.cMSGID.MSG_BTN_BUT_REFRESH);
				
				// Set the page's title to the WASP object's name.
				PageTitle.InnerText = UI.Message(UI.cMSGID.MSG_CMD_GENERATE_REPORT);
				
				// Set the first selected report. 
				ViewState["reportId"] = (uint)reportTypeArray[0];
			}

			// managing the default selected report.
			if (ViewState["reportId"] != null) 
				reportId = uint.Parse(ViewState["reportId"].ToString()) ;
			else 
				reportId = (uint)reportTypeArray[0]; 

			// Show the starting object of this report
			DisplayStartingObject(reportId);
			
		
			// Dispaly the report.
			if (Session["ReportDownload"] != null)
			{
				fileName =  (string) Session["ReportDownload"] ;
				FileInfo FiletoDownload = new FileInfo(fileName);
				Session.Remove("ReportDownload");

				Response.Clear();
				Response.AddHeader("Content-Disposition", 
					"attachment; filename=" + FiletoDownload.Name );
				Response.AddHeader("Content-Length", 
					FiletoDownload.Length.ToString());
				Response.ContentType = "application/octet-stream";
				Response.WriteFile(FiletoDownload.FullName);

				// save temporary files in this session for deleting them in App_Error.aspx
				((Global)(Context.ApplicationInstance)).tempFileArray.Add(fileName);
				Session["TempFileArray"] = ((Global)(Context.ApplicationInstance)).tempFileArray;

				Response.End();						
			}
							
		}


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
			this.xdlReportType.SelectedIndexChanged += new System.EventHandler(this.xdlReportType_SelectedIndexChanged);
			this.xbtBrowse.Click += new System.EventHandler(this.xbtBrowse_Click);
			this.xrdAll.CheckedChanged += new System.EventHandler(this.xrdAll_CheckedChanged);
			this.xrdRange.CheckedChanged += new System.EventHandler(this.xrdRange_CheckedChanged);
			this.xbtDownload.Click += new System.EventHandler(this.xbtDownload_Click);
			this.xbtRefresh.Click += new System.EventHandler(this.xbtRefresh_Click);
			this.xbtClose.Click += new System.EventHandler(this.xbtClose_Click);
			
			this.xbnRefresh.Click += new System.EventHandler(this.xbnRefresh_Click);
			this.Error += new System.EventHandler(this.Page_Reports_Error);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		/// <summary>
		/// Dropdown index n maps to reportTypeArray entries 3n to 3n+2, e.g. index 1 gives the id
		/// at 3 and the explanation at 5.
		/// </summary>
		private void xdlReportType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Get the index of the selected report . 
			int reportIndex = xdlReportType.SelectedIndex ;
			
			// Change the 'Description'.
			xtdDescNote.InnerText	= (string)reportTypeArray[reportIndex*3+2];

			// Change the starting object and the backup button enabled.
			DisplayStartingObject((uint)reportTypeArray[reportIndex*3]);	
			
			// Keep the selected report . 			
			ViewState["reportId"]=(uint)reportTypeArray[reportIndex*3] ;
		}

		private void xrdAll_CheckedChanged(object sender, System.EventArgs e)
		{
			xlblFrom.Enabled = false;
			xlblTo.Enabled = false;
			xtbFrom.Enabled = false;
			xtbTo.Enabled = false;
		}

		private void xrdRange_CheckedChanged(object sender, System.EventArgs e)
		{
			xlblFrom.Enabled = true;
			xlblTo.Enabled = true;
			xtbFrom.Enabled = true;
			xtbTo.Enabled = true;
		}
		/// <summary>
		/// Runs on its own thread. It sets isReportDone and Session["ReportDownload"] only after
		/// DtbGenerateReport returns.
		/// </summary>
		private void ReportGenerationThread()
		{
			Dtb2.DtbGenerateReport(
				hContext,
				reportId,
				baseObjectId,
				rangeMin,
				rangeMax,			
				fileName
				);
			isReportDone = true;
			Session["ReportDownload"] = fileName ;	
		}

		private void xbtDownload_Click(object sender, System.EventArgs e)
		{
			// The range is read only when xrdRange is checked; otherwise both bounds stay 0. Any
			// unparsable bound resets both boxes to 1..10.
			if (xrdRange.Checked)
			{
				try
				{
					rangeMax = uint.Parse(xtbTo.Text);
					rangeMin = uint.Parse(xtbFrom.Text);
				}
				catch
				{
					xtbFrom.Text	= "1";
					xtbTo.Text		= "10";
					rangeMin=1;
					rangeMax=10;
				}
			}	     
			// Nothing is generated without a selected report and its starting object in ViewState.
			if (ViewState["reportId"] == null)
				return;

			reportId = uint.Parse(ViewState["reportId"].ToString());
			if (ViewState["baseObjectId_" + reportId.ToString()]== null)
				return;
			
			baseObjectId = uint.Parse(ViewState["baseObjectId_" + reportId.ToString()].ToString());
			
			// I need to use a string type for using replace function. 
			fileName = System.IO.Path.GetTempFileName(); //Get the temporary File Name (server side)
			fileName = fileName.Replace(".tmp", ".txt");
			fileName = fileName.Replace("tmp", "Report");
			fileName = fileName.Replace("\\", "\\\\");

			isReportDone = false;
			isReportCalled = true;

			// running more than one report would slow down the system.
			// we need to control this.
			System.Threading.Thread thread = new System.Threading.Thread(
							new System.Threading.ThreadStart(this.ReportGenerationThread));
			thread.Start();
																					
			// The controls stay disabled until xbtRefresh_Click enables them again.
			if (!isReportDone)
			{
				xdlReportType.Enabled = false;
				xbtDownload.Enabled = false;
				xrdAll.Enabled = false;
				xrdRange.Enabled = false;                      
				xbtBrowse.Enabled = false; 
				xbtClose.Enabled = false; 
			}
			else
			{
				xdlReportType.Enabled = true;
				xbtDownload.Enabled = true;
				xrdAll.Enabled = true;
				xrdRange.Enabled = true;
				xbtBrowse.Enabled = true;
				xbtClose.Enabled = true;
			}	
		}

		private void xbtBrowse_Click(object sender, System.EventArgs e)
		{                                
			// open new window (select the starging object).
			string script = "'Page_SelectObject.aspx?view=DATABASE&objectId=0&sessionControl=" + "Report_Browse'" 
				+ ",'Select_Base_Object','width=550,height=400,scrollbars=true,alwaysRaised=yes,resizable=yes'" ;	

			// Opens new window.
			WebUtil.PopupWindow(this.Page, script, false);
		}

		private void xbtCancel_Click(object sender, System.EventArgs e)
		{                                                                                                                     
			// close current window.
			WebUtil.CloseWindow(this.Page);
		
		}
		
		/// <summary>
		/// This postback also lets Page_Load pick up a finished report from Session and send it.
		/// </summary>
		private void xbtRefresh_Click(object sender, System.EventArgs e)
		{
			xdlReportType.Enabled = true;
			xbtDownload.Enabled = true;
			xbtClose.Enabled = true;
			            
			xrdAll.Enabled = true;
			xrdRange.Enabled = true;
			xbtBrowse.Enabled = true;
		}

		private void Page_Reports_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();	
		}

		private void xbtClose_Click(object sender, System.EventArgs e)
		{                                                                                                                     
			// close current window.
			WebUtil.CloseWindow(this.Page);
		}
		
		private void xbnRefresh_Click(object sender, System.EventArgs e)
		{
		}
	}
}
