using System;

using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup
{
	/// <summary>
	/// Summary description for Page_ViewLog.
	/// </summary>
	public class Page_ViewLog : System.Web.UI.Page
	{
		private uint ObjectId;
		protected System.Web.UI.WebControls.TextBox XtbLogFile;
		protected System.Web.UI.WebControls.Button xbtDownLoad;
		protected System.Web.UI.WebControls.Image ximgLog;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		private uint HiveId;
		protected System.Web.UI.WebControls.Label xlblName;
		private Dtb.cDTB_OBJECT obj;
		private Global App;

		private void Page_Load(object sender, System.EventArgs e)
		{
			obj	= new Dtb.cDTB_OBJECT();
			
			uint hContext, hObjectHive;
			uint err			= 0;
			hObjectHive			= 0;
			uint hiveSize		= 0;

			// Put user code to initialize the page here
			App = (Global) this.Context.ApplicationInstance;
			if (App.IsConnected() == false)
				WebUtil.CloseWindow(this.Page);
			else
			{				
				// Get the obj id of the job def
				if (Request["objectId"] == null)
					return;
				if (Request["hiveId"] == null)
					return;
				if (Request["hContext"] == null)
					return;

				// All three values must parse as uint, or Parse throws.
				ObjectId	= System.UInt32.Parse(Request["objectId"]);
				HiveId		= System.UInt32.Parse(Request["hiveId"]);
				hContext	= System.UInt32.Parse(Request["hContext"]);

				if (hContext == 0)
					return;

				err = Dtb.DtbGetObject(hContext, ObjectId, 0, obj);
				if (err != 0)
					return;

				// The hive is read only on the first request. The download postback uses the text
				// posted back in XtbLogFile, while obj is fetched again on every load.
				if (!IsPostBack)
				{
					if(err==0)
					{
						// HiveID are internally set from 0
						uint hiveId = HiveId + 1;
						// The request's hiveId is one lower than the id the hive calls take, so
						// hiveId=0 opens hive 1.
						err = Dtb.DtbOpenObjectHive(hContext,ObjectId,hiveId,0, ref hObjectHive);
						if (err!=0)
							return;
					}
	
					if(err==0)
					{
						err = Dtb.DtbGetObjectHiveSize(hContext, ObjectId, hObjectHive, ref hiveSize);
					}

					if(err==0)
					{
						System.Text.StringBuilder sb1 = new System.Text.StringBuilder((int)hiveSize);
						err = Dtb.DtbReadObjectHive(hContext, hObjectHive, 0, ref hiveSize, sb1);
						// The hive is closed straight after the read, before err is checked, so a
						// failed read still closes it.
						Dtb.DtbCloseObjectHive(hContext, ObjectId, hObjectHive);
						XtbLogFile.Text = sb1.ToString();
					}

					if(err==0)
					{
						xlblName.Text			= obj.name;
						xbtDownLoad.Text		= UI.Message(UI.cMSGID.STRID_DOWNLOAD);
						PageTitle.InnerText		= UI.Message(UI.cMSGID.STRID_CAPTION_LOG) + " - " + obj.name;
					}
				}
			}
		}

		/// <summary>
		/// Download the text data
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void xbtDownLoad_Click(object sender, System.EventArgs e)
		{
			string		sTextData	= XtbLogFile.Text;
			int			textSize	= sTextData.Length;
			// The same +1 as on load, so the file is numbered like the opened hive.
			uint		HiveIdRev	= HiveId + 1;

			byte[] bytes = new byte[textSize + 1];

			// Indicate that we are downloading a file so on disconnect we don't reset the
			// site
			App.DownLoadingFile = true;

			// Assign the result to a byte array
			bytes = System.Text.Encoding.ASCII.GetBytes(sTextData);

			// Empty the response object
			Response.Clear();

			// Set the content type
			Response.ContentType = "text/plain";

			// Set the header tags
			string sHeaderContent = "attachment; filename=" + obj.name + "_Log" + HiveIdRev + ".txt";
			// For example, object "Job1" with hiveId 2 downloads as "Job1_Log3.txt".
			Response.AddHeader("content-disposition", sHeaderContent);
			   
			// Write the file to the buffer
			Response.BinaryWrite(bytes);
      
			// Free resources
			Response.End();
		}

		private void Page_ViewLog_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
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
			this.xbtDownLoad.Click += new System.EventHandler(this.xbtDownLoad_Click);
			this.Error += new System.EventHandler(this.Page_ViewLog_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}
}
