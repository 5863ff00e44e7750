/*
 * Shows a confirmation popup for deleting, moving or copying one database object, and carries out
 * that action when OK is pressed. On first load, Page_Load reads the action, view name and object
 * id from the request and looks up the view context through the Global application instance. It
 * then shows the object's name in ObjectsTree and sets the captions for the action; delete also
 * hides the destination folder tree. OKButton_Click reads the same request values again and runs
 * the matching Dtb call. On success it makes the opener post back and closes this window. If
 * App.IsConnected is false, the page just closes the window.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

namespace Backup
{
  /// <summary>
  ///		Summary description for Page_Confirm.
  /// </summary>
  public class Page_Confirm : System.Web.UI.Page
  {
    protected System.Web.UI.HtmlControls.HtmlTableCell XltTarget;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltMessage;
    protected System.Web.UI.WebControls.Button OKButton;
    protected System.Web.UI.WebControls.Button CancelButton;
    protected System.Web.UI.WebControls.Button OtherButton;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltCaption;
    protected Microsoft.Web.UI.WebControls.TreeView ObjectsTree;
    protected Backup.Components.TreeView MediaFolders;

    /// <summary>
    /// These are filled from the request during a single request only and do not survive to a
    /// postback, so OKButton_Click reads them again.
    /// </summary>
    protected string action;
    protected string ViewName;
    protected string currentObjectId;
    private uint ObjectId;
    public uint ViewRootObjectId = 0;
    public bool ViewEnableCheckBox = false;
    private uint hContext;
    protected System.Web.UI.HtmlControls.HtmlTableCell XltObjects;
    protected System.Web.UI.HtmlControls.HtmlTable MediaFoldersTable;
    protected Global App;

    private void Page_Load(object sender, System.EventArgs e)
    {
      Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
      uint result = 0;

      App = (Global) this.Context.ApplicationInstance;

      if( !App.IsConnected() )
      {
        WebUtil.CloseWindow(this.Page);
        return;
      }

      // The view settings are passed to MediaFolders on every request, postbacks included, so the
      // folder tree always works against the same view.
      ViewName = Request["view"];
      MediaFolders.ViewName = ViewName;
      MediaFolders.ViewRootObjectId = ViewRootObjectId;
      MediaFolders.ViewEnableCheckBox = ViewEnableCheckBox;

      if (!IsPostBack)
      {
        action = Request["action"];
        // uint.Parse throws if objectId is missing or is not a whole number that fits in 32 bits.
        ObjectId = uint.Parse(Request["objectId"]);
        hContext = App.GetView(ViewName);

        // A zero context from GetView stops setup here, so the page renders without the localized
        // captions or the object name.
        if (hContext == 0)
          return;

        result = Dtb.DtbGetObject(hContext,ObjectId,0,obj);

        Microsoft.Web.UI.WebControls.TreeNode node = new Microsoft.Web.UI.WebControls.TreeNode();      
        node.Text = obj.name;
        ObjectsTree.Nodes.Add(node);

        OKButton.Text = UI.Message(UI.cMSGID.MSG_OK_STRING0); // 459269
        CancelButton.Text = UI.Message(UI.cMSGID.MSG_CANCEL_STRING0); // 459307
        OtherButton.Text = UI.Message(UI.cMSGID.MSG_OTHER_STRING0); // 459308

        XltTarget.InnerText = UI.Message(UI.cMSGID.MSG_PAGE_CONFIRM_STRING_0); // 459306
        XltObjects.InnerText = UI.Message(UI.cMSGID.MSG_PAGE_CONFIRM_STRING_1); // 459305

        MediaFolders.SetHeight(200);

        // The action parameter is compared with localized message text, so the request must carry
        // exactly the text UI.Message returns for delete, move or copy. Any other value leaves the
        // default captions and makes OK do nothing.
        if (action == UI.Message(UI.cMSGID.MSG_DELETE_STRING1)) // 460037
        {
          XltCaption.InnerText = UI.Message(UI.cMSGID.MSG_CONFIRM_DELETE_OBJECT_TITLE_STRING0); // 460212
          XltMessage.InnerText = UI.Message(UI.cMSGID.MSG_CF_SELECT_ACTION_STRING_3); // 460213
          XltTarget.Visible = false;
          MediaFolders.Visible = false;
          MediaFoldersTable.Visible = false;
          OtherButton.Visible = false;
        }

        if (action == UI.Message(UI.cMSGID.MSG_MOVE_STRING1)) // 460036
        {
          XltCaption.InnerText = UI.Message(UI.cMSGID.MSG_CONFIRM_MOVE_OBJECT_TITLE_STRING0); // 460210
          XltMessage.InnerText = UI.Message(UI.cMSGID.MSG_CF_SELECT_ACTION_STRING_1); // 460211
          OtherButton.Visible = false;
        }

        if (action == UI.Message(UI.cMSGID.MSG_COPY_STRING1)) // 460034
        {
          XltCaption.InnerText = UI.Message(UI.cMSGID.MSG_CONFIRM_COPY_OBJECT_TITLE_STRING0); // 460208
          XltMessage.InnerText = UI.Message(UI.cMSGID.MSG_CF_SELECT_ACTION_STRING_2); // 460209
          OtherButton.Visible = false;
        }
      }
    }

    /// <summary>
    /// Runs the confirmed action. The request values are read again because the fields set in
    /// Page_Load on first load are not kept into this postback. When App.Check returns true, the
    /// handler returns early and the window stays open. Only success refreshes the opener and
    /// closes the popup.
    /// </summary>
    private void OKButton_Click(object sender, System.EventArgs e)
    {
      uint newObjectId = 0;
      uint result = 0;

        action = Request["action"];
        ViewName = Request["view"];
        ObjectId = uint.Parse(Request["objectId"]);
        
      App = (Global) this.Context.ApplicationInstance;
      hContext = App.GetView(ViewName);

      if (hContext == 0)
        return;

        if (action == UI.Message(UI.cMSGID.MSG_DELETE_STRING1)) // 460037
        {
          result = Dtb.DtbDeleteObject(hContext,ObjectId,0);

          if (App.Check(result))
            return;

          CloseAndRefreshParent();
        }

        if (action == UI.Message(UI.cMSGID.MSG_MOVE_STRING1)) // 460036
        {
          // For move and copy, the destination is the item currently selected in MediaFolders,
          // whose id is passed ahead of the object id. uint.Parse throws if that id is not
          // numeric.
          result = Dtb.DtbMoveObject(hContext, uint.Parse(MediaFolders.GetCurrentItemId()),ObjectId,0);
          
          if (App.Check(result) )
            return;

          CloseAndRefreshParent();
        }

        if (action == UI.Message(UI.cMSGID.MSG_COPY_STRING1)) // 460034
        {
          result = Dtb.DtbCopyObject(hContext, uint.Parse(MediaFolders.GetCurrentItemId()),ObjectId,0,ref newObjectId);

          if (App.Check(result))
            return;

          CloseAndRefreshParent();
        }
    }

    private void CancelButton_Click(object sender, System.EventArgs e)
    {
      CloseWindow();
    }

    private void CloseWindow()
    {
      WebUtil.CloseWindow(this.Page);
    }
    /// <summary>
    /// The script posts the opener's first form back with __EVENTTARGET set to xbnRefresh, so the
    /// opener handles a postback for that target, then closes this popup. The opener check skips
    /// the repost when the parent window has already been closed.
    /// </summary>
    private void CloseAndRefreshParent()
    {
      StringBuilder js = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
      js.Append("<!--\n");
      js.Append("if(!opener.closed){"); // if opener is open according to JavaScript
      js.Append("var thisForm = opener.document.forms[0];\n");
      js.Append("thisForm.__EVENTTARGET.value = \"xbnRefresh\" \n");
      js.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
      js.Append("thisForm.submit();\n");
      js.Append("}");
      js.Append("window.close();\n");
      js.Append("//-->\n");
      js.Append("</script>");
      RegisterClientScriptBlock("Startup", js.ToString() );
    }

    /// <summary>
    /// Adds a script that focuses this window. It uses the same Startup key as
    /// CloseAndRefreshParent. Click handlers run before PreRender, and only the first block
    /// registered under a key is emitted, so after a successful action the close script is the one
    /// sent.
    /// </summary>
    private void Page_PreRender(object sender, System.EventArgs e)
    {
      StringBuilder js = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
      js.Append("<!--\n");
      js.Append("\tfocus();\n");
      js.Append("//-->\n");
      js.Append("</script>");
      this.Page.RegisterClientScriptBlock("Startup", js.ToString() );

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
      this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
      this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
      this.Error += new System.EventHandler(this.Page_Confirm_Error);
      this.Load += new System.EventHandler(this.Page_Load);
      this.PreRender += new System.EventHandler(this.Page_PreRender);

    }
    #endregion

    /// <summary>
    /// Records this page's ToString result in Session under ErrorPage when an unhandled error
    /// reaches the page.
    /// </summary>
    private void Page_Confirm_Error(object sender, System.EventArgs e)
    {
      Session["ErrorPage"] = this.ToString();
    }

  }
}
