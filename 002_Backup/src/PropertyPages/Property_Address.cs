namespace Backup.PropertyPages
{
  using System;
  using System.Web;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using Microsoft.Web.UI.WebControls;

  /// <summary>
  ///		Summary description for Property_Address.
  /// </summary>
  public class Property_Address : System.Web.UI.UserControl, Property_Page
  {
    protected System.Web.UI.HtmlControls.HtmlTableCell XltProtocol;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltAddress;
    protected System.Web.UI.WebControls.Literal Protocol;
    protected System.Web.UI.WebControls.Literal Address;

    #region Property_Page

    public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
    {
      Dtb.cDTB_PRPADDRESS prp = new Dtb.cDTB_PRPADDRESS();
      // Both buffers hold 256 characters, which caps the length of the text the address call can
      // return.
      System.Text.StringBuilder strProtocol = new System.Text.StringBuilder(256);
      System.Text.StringBuilder strName = new System.Text.StringBuilder(256);

      XltProtocol.InnerText = UI.Message(UI.cMSGID.cMSG_PROTOCOL);
      XltAddress.InnerText = UI.Message(UI.cMSGID.cMSG_ADDRESS);

      uint status = Dtb.DtbGetProperty(hContext, objectId, prp);
      // On failure the labels are still set and the value fields are left untouched.
      if (status != Dtb.DTB_DB_STATUS.DTB_STATUS_OK)
        return;

      // call twlib for protocol number and address number
      Svc.SvcGetAddressString(prp.address, strProtocol, strName);     
      Protocol.Text = strProtocol.ToString();
      Address.Text = strName.ToString();
    }

    public void PutProperty(Global app, uint hContext, uint objectId, uint other)
    {
      // nothing to write
    }

    public void OnCancel(Global pApp, uint hContext, uint objectId)
    {
      // nothing to cancel
    }

    public string GetPropertyName()
    { 
      return UI.Message(UI.cMSGID.cMSG_ADDRESSPAGE);
    }

    public Dtb.cDTB_PID GetPropertyId()
    {
      return Dtb.cDTB_PID.cPID_ADDRESS;
    }
    #endregion

    private void Page_Load(object sender, System.EventArgs e)
    {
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
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
  }
}
