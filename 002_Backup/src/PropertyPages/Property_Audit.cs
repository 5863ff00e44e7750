namespace Backup.PropertyPages
{
  using System;
  using System.Text;
  using System.Data;
  using System.Web;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using System.Web.SessionState;

  /// <summary>
  ///		Summary description for Property_Audit.
  /// </summary>
  public abstract class Property_Audit : System.Web.UI.UserControl, Property_Page
  {
    protected System.Web.UI.WebControls.Button xbtDownload;
    protected System.Web.UI.WebControls.TextBox xtbAudit;
    protected System.Web.UI.WebControls.Button xbtClear;

    Dtb.cDTB_OBJECT obj;
    uint objectId;
    uint hContext;
    private Global App;

    #region Property_Page

    public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
    {
      uint status;
      uint hHive;
      uint hiveSize;

      hHive = 0;
      hiveSize = 0;

      this.ViewState["ObjectId"] = objectId;
      this.ViewState["Context"] = hContext;

      xbtClear.Text = UI.Message(UI.cMSGID.cSTR_PROP_AUDIT_CLEAR);
      
      if(readonlyFlag)
      {
        xbtClear.Enabled = false;
        xbtDownload.Enabled = false;
      }

      // If audit was clear, this clears it on the server side.
      if (Session["ClearAudit_" + objectId.ToString()] != null)
      {
        this.ViewState["ClearAudit_" + objectId.ToString()] = true;
        Session.Remove("ClearAudit_" + objectId.ToString());
      }
      // Once the clear flag is set, the text box is not filled, so the audit appears empty until
      // the changes are saved.
      if (this.ViewState["ClearAudit_" + objectId.ToString()] != null)
        return;		// early return: audit was cleared.
      
      status = Dtb.DtbOpenObjectHive(hContext, objectId,  Dtb.DTB_FLAG.DTB_FLAG_INCLUDE_PRIVATE
        | Dtb.DTB_FLAG.DTB_FLAG_INCLUDE_HIDDEN | Dtb.cHIVEID_AUDIT, 0, ref hHive);

      if (status != Dtb.DTB_DB_STATUS.DTB_STATUS_OK)
        return;

      // get size of hive  
      status = Dtb.DtbGetObjectHiveSize(hContext, objectId, hHive, ref hiveSize);
      
      if (status != Dtb.DTB_DB_STATUS.DTB_STATUS_OK)
        return;

      // allocate the memory and string
      StringBuilder strNodeValues = new StringBuilder((int)(hiveSize));

      // read the hive
      status = Dtb.DtbReadObjectHive(hContext, hHive, 0, ref hiveSize, strNodeValues);
      
      if (status != Dtb.DTB_DB_STATUS.DTB_STATUS_OK)
        return;

      // The read leaves hiveSize as the count of characters read; the last of them, the log's
      // closing line break, is removed.
      strNodeValues.Remove((int)hiveSize - 1, 1);

      // release the hive
      Dtb.DtbCloseObjectHive(hContext, objectId, hHive);

      xtbAudit.Text = strNodeValues.ToString();
    }

    public void PutProperty(Global app, uint hContext, uint objectId, uint other)
    {
      // first remove the current audit hive
      if(this.ViewState["ClearAudit_" + objectId.ToString()] != null)
      {
        uint status = Dtb.DtbRemoveObjectHive(hContext, objectId, Dtb.DTB_FLAG.DTB_FLAG_INCLUDE_PRIVATE
          | Dtb.DTB_FLAG.DTB_FLAG_INCLUDE_HIDDEN | Dtb.cHIVEID_AUDIT);
      }

      return;
    }

    public void OnCancel(Global pApp, uint hContext, uint objectId)
    {
      // nothing to cancel
    }

    public string GetPropertyName()
    {
      return UI.Message(UI.cMSGID.cSTR_PROP_AUDIT_PAGE);
    }

    public Dtb.cDTB_PID GetPropertyId()
    {
      return Dtb.cDTB_PID.DTB_PID_AUDITHIVE;
    }
    #endregion

    private void Page_Load(object sender, System.EventArgs e)
    {
      obj = new Dtb.cDTB_OBJECT();
      uint status = 0;

      // GetProperty fills these ViewState values, so on the first load they may be null and the
      // cached object stays empty.
      if (this.ViewState["Context"] == null)
        return ;

      if (this.ViewState["ObjectId"] == null)
        return ;

      if(!IsPostBack)
      {
        xbtClear.Text = UI.Message(UI.cMSGID.cSTR_PROP_AUDIT_CLEAR);
        xbtDownload.Text = UI.Message(UI.cMSGID.cSTR_PROP_AUDIT_DOWNLOAD);
      }

      hContext = (uint)this.ViewState["Context"];
      objectId = (uint)this.ViewState["ObjectId"];

      // The confirmation (Page_YesNo) posts this page back: its answer is taken now.
      if (IsPostBack && Session["ClearAudit_" + objectId.ToString()] != null)
      {
        GetProperty(App, hContext, objectId, false);
        xtbAudit.Text = "";
      }
    
      status = Dtb.DtbGetObject(hContext, objectId, 
        0, obj);

      if  (status != Dtb.DTB_DB_STATUS.DTB_STATUS_OK)
      {  
        return ;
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
      this.xbtClear.Click += new System.EventHandler(this.xbtClear_Click);
      this.xbtDownload.Click += new System.EventHandler(this.xbtDownload_Click);
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

    private void xbtClear_Click(object sender, System.EventArgs e)
    {
      // put a confirmation page in front
      string popupWindowURL;
      popupWindowURL = "'Page_YesNo.aspx?view=DATABASE" + 
        "&objectId=" + objectId.ToString() + "&messageId=" + ((uint)UI.cMSGID.cSTR_PROP_AUDIT_CLEAR_MSG).ToString() +
        "','Audit','scrollbars=true,alwaysRaised=yes,height=350,width=450,resizable=yes'";

     WebUtil.PopupWindow(this.Page, popupWindowURL, false); 
    }

    private void xbtDownload_Click(object sender, System.EventArgs e)
    {
      string stringToBeDownloaded = xtbAudit.Text;

	  int stringLength = stringToBeDownloaded.Length;
      // This array is replaced by the result of GetBytes, so its size is irrelevant. ASCII turns
      // any non-ASCII character into '?'.
      byte[] stringBytes= new byte[stringLength+1];
		
      App = (Global)this.Context.ApplicationInstance;
      App.DownLoadingFile = true; // This is used to Log Out the User when using a PoP Up Window as the Download Window.
		
      stringBytes = System.Text.Encoding.ASCII.GetBytes(stringToBeDownloaded);		

		
      // Clear all content output from the buffer stream
      Response.Clear();
		
      // Set response ContentType property to text/plain.
      Response.ContentType = "text/plain";
		      
      string strObjectName = obj.name;

      // Colons are replaced because they are not allowed in file names on common systems.
      strObjectName = strObjectName.Replace(':','_');
      string oDisposition; 
      oDisposition = "attachment; filename=" + strObjectName + "_Audit.txt";
      Response.AddHeader("content-disposition", oDisposition);

      //Write the string bytes to the HTTP output stream
      Response.BinaryWrite(stringBytes);		
      // Response.End stops the page, so only the audit text reaches the client.
      Response.End();
    }

}
}
