/*
 * A wizard step that shows the media requirements text and offers it as a plain-text download. On
 * every request, Page_Load opens the media requirements object of the DATABASE view and its hive.
 * It reads the hive size, reads that many characters into a buffer, closes the hive and puts the
 * text into the text box. The download button sends the text box content as an attachment and ends
 * the response.
 */
using static Backup.Dtb;
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace Backup.wizards {
	public abstract class Instructions_Item : System.Web.UI.UserControl, Backup.wizards.Wizard_Item {

		protected System.Web.UI.WebControls.TextBox XtbInstruction;
		protected System.Web.UI.WebControls.Button xbtDownLoad;
		
		private Backup.Global App;

		public int GetItemId() {
			return 10;
			}
		public string GetJobName() {
			return UI.Message(UI.cMSGID.IDM_WIZ_VIEW_INSTRUCTIONS);
			}

		public void SetOptions(uint hContext, uint wizardId, uint jobObjectId) {

			}

		public uint GetOptions() {
      return 0;
		}

    private void Page_Load(object sender, System.EventArgs e) {

			uint							errorCode							= 0;
			uint							m_hContext						= 0;
			uint							m_objectId						= 0;
			uint							m_hiveId							= 0;
			uint							m_hive								= 0;
			uint							m_ioSize							= 0;
			
			App																= (Global)Context.ApplicationInstance;
			m_hContext				  		=	App.GetView("DATABASE");
			xbtDownLoad.Text					= UI.Message(UI.cMSGID.IDM_WIZ_SERVER_DOWNLOAD);
			errorCode									= Dtb.DtbOpenMediaRequirements(m_hContext, 0, ref m_objectId, ref m_hiveId);
			errorCode									= Dtb.DtbOpenObjectHive(m_hContext, m_objectId, m_hiveId, 0, ref m_hive);
			errorCode									= Dtb.DtbGetObjectHiveSize(m_hContext, m_objectId, m_hive, ref m_ioSize);

			// The buffer capacity comes from the hive size, and that size is also passed by ref to
			// the read call.
			System.Text.StringBuilder sb	= new System.Text.StringBuilder((int)m_ioSize);
			errorCode									= Dtb.DtbReadObjectHive(m_hContext, m_hive, 0, ref m_ioSize, sb);
			// The hive is closed right after the read, before the text is used.
			Dtb.DtbCloseObjectHive(m_hContext, m_objectId, m_hive);

			XtbInstruction.Text   = sb.ToString();
		  XtbInstruction.Style["Width"] = "600";
		  XtbInstruction.Style["Height"] = "300";

			}
		
		/// <summary>
		/// App is set in Page_Load, which runs before the postback click event is raised.
		/// </summary>
		private void xbtDownLoad_Click(object sender, System.EventArgs e) {

		  String data = XtbInstruction.Text;
		  int length = data.Length;
		  byte[] tmpbytearray = new byte[length + 1];
			App.DownLoadingFile = true;
		  // ASCII encoding turns every non-ASCII character into '?'.
		  tmpbytearray  = System.Text.Encoding.ASCII.GetBytes(data);

			Response.Clear();
			Response.ContentType = "text/plain";
			string disp = "attachment; filename=Instructions.txt";
			Response.AddHeader("content-disposition", disp);
			Response.BinaryWrite(tmpbytearray);
		  // Ending the response here keeps the page's own markup out of the downloaded file.
		  Response.End();
			}


    override protected void OnInit(EventArgs e) {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent() {    
      this.xbtDownLoad.Click += new System.EventHandler(this.xbtDownLoad_Click);
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
