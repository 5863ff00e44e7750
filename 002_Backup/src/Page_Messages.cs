/*
 * Shows the end of the product's trace file in a popup page and lets the user download the whole
 * file. Page_Load closes the window when the application is not connected, then builds the trace
 * path from the install path and product prefix. On the first request it also sets the localized
 * captions and reads the file. Refresh re-reads the file, and Download streams every byte as a
 * text attachment. A read failure puts the IOException message in the text box and disables
 * Download.
 */
namespace Backup
{
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;

	/// <summary>
	/// Summary description for Page_Messages.
	/// </summary>
	public class Page_Messages : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox xtbMessages;
		protected System.Web.UI.WebControls.Button xbnDownload;
		protected System.Web.UI.WebControls.Button xbnCancel;
		protected System.Web.UI.WebControls.Button xbtRefresh;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		protected Backup.Global m_App;

		/// <summary>
		/// Set on every Page_Load, which runs before the button click handlers, so both readers
		/// always see a built path.
		/// </summary>
		private string insPath;

		private void ReadTraceFile()
		{
			FileStream	fs;
			char[]		chars;
			byte[]		bytes;
			long		length;
			long		offset = 0;
			// Only the last 32768 bytes are shown; for a 40000-byte file the offset becomes 7232,
			// and for a 1000-byte file the offset stays 0 and 1000 bytes are read.
			long		maxLength = 0x8000;

			try
			{

				// FileShare.ReadWrite lets the file open while another process still has it open
				// for writing.
				fs = new FileStream(insPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				if (fs == null)
				{
					Response.Write("<b>File doen't exists<b><br>");
					xbnDownload.Enabled = false;
					return;
				}

				length = fs.Length;
				if (length > maxLength)
					offset = length - maxLength;
				else
					maxLength = length;

				chars = new char[maxLength];
				bytes = new byte[maxLength + 1];

				fs.Seek(offset, SeekOrigin.Begin);
				fs.Read(bytes, 0, (int)maxLength);
				fs.Close();

				// ASCII decoding turns any byte above 127 into '?' in the displayed text.
				System.Text.Encoding.ASCII.GetChars(bytes, 0, (int)maxLength, chars, 0);

				xtbMessages.Text = new String (chars);
			}
			catch(IOException e)
			{
				if (e != null)
					xtbMessages.Text = e.Message;
				xbnDownload.Enabled = false;
			}
		}
		private void Page_Load(object sender, System.EventArgs e)
		{
			m_App = (Global)Context.ApplicationInstance;

			if (!m_App.IsConnected ())
			{
				WebUtil.CloseWindow (this.Page);
				return;
			}

			insPath = m_App.installPath;
			insPath += "\\" + m_App.ProductPrefix + "Trace.txt";

			if (!this.IsPostBack)
			{
				xbnCancel.Text = UI.Message (UI.cMSGID.MSGID_COMMON_CANCEL);
				xbnDownload.Text = UI.Message (UI.cMSGID.MSGID_DOWNLOAD);
				xbtRefresh.Text = UI.Message (UI.cMSGID.MSGID_REFRESH);
				PageTitle.InnerText = UI.Message (UI.cMSGID.MSGID_VIEW_MESSAGES);

				ReadTraceFile();
			}
		}

		private void OnDownload(object sender, System.EventArgs e)
		{
			FileStream	fs;
			byte[]		bytes;
			long		length;

			try
			{

				fs = new FileStream(insPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				if (fs == null)
				{
					Response.Write("<b>File doen't exists<b><br>");
					xbnDownload.Enabled = false;
					return;
				}

				length = fs.Length;

				// Unlike the view, the download reads the whole file with no size cap.
				bytes = new byte[length];
				fs.Read(bytes, 0, (int)length);
				fs.Close();

				m_App.DownLoadingFile = true;
				Response.Clear();
				Response.ContentType="text/plain";
				string strTitle = "attachment; filename=" + UI.Message (UI.cMSGID.MSGID_VIEW_MESSAGES) + ".txt";
				Response.AddHeader("content-disposition", strTitle);
				Response.BinaryWrite(bytes);
				// Ends the response so that no page markup follows the file bytes.
				Response.End();
			}
			catch(IOException exep)
			{
				if (exep != null)
					xtbMessages.Text = exep.Message;
				xbnDownload.Enabled = false;
			}

		}

		private void OnCancel(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow (this.Page);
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.xbtRefresh.Click += new System.EventHandler(this.xbtRefresh_Click);
			this.xbnDownload.Click += new System.EventHandler(this.OnDownload);
			this.xbnCancel.Click += new System.EventHandler(this.OnCancel);
			this.Error += new System.EventHandler(this.Page_Messages_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Set winControl.error = ToString() so don't end up in Global.asax.
		/// </summary>
		private void Page_Messages_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}

		/// <summary>
		/// The file is otherwise read only on the first load, so this is how a postback gets newer
		/// trace content.
		/// </summary>
		private void xbtRefresh_Click(object sender, System.EventArgs e)
		{
			ReadTraceFile();
		}
	}
}
