/*
 * Shows one wizard entry as an image, a button and a description, and opens a popup for it when
 * the image or the button is clicked. SetWizardItem fills the controls but keeps the wizard id
 * only in a field, so it must run on every request, postbacks included, before a click handler
 * reads it. StartWizard picks the page and the window size from that id.
 */
namespace Backup.Components
{
  using System;
  using System.ComponentModel;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;

  /// <summary>
  ///		Summary description for WizardItem.
  /// </summary>
  public abstract class WizardItem : System.Web.UI.UserControl
  {
    protected System.Web.UI.WebControls.ImageButton ximWiz;
    protected System.Web.UI.HtmlControls.HtmlTable Xtb1;
    protected System.Web.UI.HtmlControls.HtmlInputButton xbtWiz;
    protected System.Web.UI.HtmlControls.HtmlTableCell xtdDesc;
    protected System.Web.UI.HtmlControls.HtmlTable Table1;

    /// <summary>
    /// Chooses the popup page in StartWizard; it is not kept across requests.
    /// </summary>
    private int wizardId;
    
    public void SetWizardItem(int wizardId, string wizardName, string imgSource, string desc)
    {
      this.wizardId = wizardId;
      ximWiz.ImageUrl = imgSource;
      xtdDesc.InnerHtml = desc;
      xbtWiz.Value = wizardName;
    }

    private void Page_Load(object sender, System.EventArgs e)
    {
      if (!IsPostBack)
      {
        // The default margin of 30 is scaled by the session's multiplier and the fraction is
        // dropped: 1.5 gives 45, 1.25 gives 37, and with no multiplier it stays 30.
        int marginHeightDefault = 30;
        double heightMultiplier = 1.0;
        if (Session["heightMultiplier"] != null)
          heightMultiplier = Double.Parse(Session["heightMultiplier"].ToString());
        marginHeightDefault = (int)(marginHeightDefault * heightMultiplier);
        Table1.Height  = marginHeightDefault.ToString();
        
      }

    }

    private void StartWizard()
    {
      string windowTitle;
      string popUpWindowURL = "";

      // The title joins the wizards label and the button text and is sent as WizardTitle in the
      // query string.
      windowTitle = UI.Message(UI.cMSGID.cMSG_WIZARDS) + " - " + xbtWiz.Value;

      // The logs and reports wizards get their own pages; the reports page gets no query string.
      if (wizardId == UI.cODIN_WIZARD_ID.cWIZARD_LOGS)
      {
        // The string holds three single-quoted arguments: the URL, an empty window name and the
        // window features.
        popUpWindowURL = "'Page_Instruction_Logs.aspx?WizardId=" + wizardId.ToString() +
          "&WizardTitle=" + windowTitle + "','','height=500, " +
          "width=700, scrollbars=yes, resizable=yes'";
      }
      else if (wizardId == UI.cODIN_WIZARD_ID.cWIZARD_REPORTS)
      {
        popUpWindowURL = "'Page_Reports.aspx','', 'height=520,width=700,scrollbars=yes, resizable=yes'";
      }
      else
      {
        popUpWindowURL = "'Page_Wizard.aspx?WizardId=" + wizardId.ToString() +
          "&WizardTitle=" + windowTitle + "','','height=520, " +
          "width=650, scrollbars=yes, resizable=yes'";
      }

      WebUtil.PopupWindow(this.Page, popUpWindowURL, false);

    }

    /// <summary>
    /// The image and the button both start the same wizard.
    /// </summary>
    private void ximWiz_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
      StartWizard();		
    }

    private void xbtWiz_ServerClick(object sender, System.EventArgs e)
    {
      StartWizard();		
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
    
      this.ximWiz.Click += new System.Web.UI.ImageClickEventHandler(this.ximWiz_Click);
      this.xbtWiz.ServerClick += new System.EventHandler(this.xbtWiz_ServerClick);
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

}
}
