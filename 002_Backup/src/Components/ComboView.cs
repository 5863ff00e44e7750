/*
 * Ties a tree view, a list view and a toolbar into one control and keeps them in step. On every
 * load it copies its own view name, root object id and checkbox flag into each child, so these
 * must be set before Load. When a tree node gains focus, the list view, the toolbar and the page's
 * "MenuBar" control all load that object. When a list item gains focus, only the toolbar and menu
 * bar do. SetHeight and SetWidth scale a size by per-session multipliers before sizing both panes.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup.Components
{
	public abstract class ComboView : System.Web.UI.UserControl
	{
		public TreeView TreeView;
		public uint ViewRootObjectId = 0;
		public ListView ListView;
		public Toolbar Toolbar;
		public string ViewName;
		public bool ViewEnableCheckBox = false;

		protected System.Web.UI.HtmlControls.HtmlTableCell TreeViewTD;
		protected System.Web.UI.HtmlControls.HtmlTableCell ListViewTD;
		protected System.Web.UI.HtmlControls.HtmlTable	TreeViewTable;
		protected System.Web.UI.HtmlControls.HtmlTable	ListViewTable;

		public void TreeView_SetObjectFocus( uint hContext, uint objectId )
		{
			// Each target is refreshed only when present, so a page without a list view, toolbar
			// or "MenuBar" control still works.
			if( ListView != null )	ListView.LoadObject( hContext, objectId );
			if( Toolbar != null )	Toolbar.LoadObject( hContext, objectId );
			MenuBar m = (MenuBar)Page.FindControl( "MenuBar" );
			if( m != null )			m.LoadObject( hContext, objectId );
		}

		/// <summary>
		/// The list view is not reloaded here, since it already shows the object being focused.
		/// </summary>
		public void ListView_SetObjectFocus( uint hContext, uint objectId )
		{
			if( Toolbar != null ) Toolbar.LoadObject( hContext, objectId );
			MenuBar m = (MenuBar)Page.FindControl( "MenuBar" );
			if( m != null ) m.LoadObject( hContext, objectId );
		}

		/// <summary>
		/// The toolbar gets no checkbox flag; only the tree and list views take ViewEnableCheckBox.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
				TreeView.ComboView		= this;
				TreeView.ViewName		= ViewName;
				TreeView.ViewRootObjectId = ViewRootObjectId;
				TreeView.ViewEnableCheckBox = ViewEnableCheckBox;

				ListView.ComboView		= this;
				ListView.ViewName		= ViewName;
				ListView.ViewRootObjectId = ViewRootObjectId;
				ListView.ViewEnableCheckBox = ViewEnableCheckBox;

				Toolbar.ComboView		= this;
				Toolbar.ViewName		= ViewName;
				Toolbar.ViewRootObjectId = ViewRootObjectId;
		}

		public void SetHeight(int newHeight)
		{
			double heightMultiplier = 1;
			if(Session["heightMultiplier"] != null)
				heightMultiplier = double.Parse(Session["heightMultiplier"].ToString());
			// For example, 400 with a session multiplier of 1.5 gives 600, so both panes are set
			// to 575 below; with no session value the multiplier stays 1.
			newHeight = (int)(newHeight * heightMultiplier);

			// Browsers other than IE get a raw style string, while IE gets the typed Height
			// property.
			if(Request.Browser.Browser != "IE"){
				//editing for Netscape
				ListView.ListControl.Style["height"] = (newHeight-25).ToString();
				TreeView.TreeControl.Style["height"] = (newHeight-25).ToString();
			}
			else{
				//default for IE
				ListView.ListControl.Height = (Unit)( newHeight - 25 );
				TreeView.TreeControl.Height = (Unit)( newHeight - 25 );
			}
		}
		public void SetWidth(int newWidth)
		{
			double widthMultiplier = 1;
			if(Session["widthMultiplier"] != null)
				widthMultiplier = double.Parse(Session["widthMultiplier"].ToString());
			newWidth = (int)(newWidth * widthMultiplier);

			if(Request.Browser.Browser != "IE"){
				//editing for Netscape
				ListView.ListControl.Style["width"] = (0.60*(newWidth-25)).ToString();
				TreeView.TreeControl.Style["width"] = (0.40*(newWidth-25)).ToString();
			}
			else{
				//default for IE
				ListView.ListControl.Width = (Unit)(int)( 0.60 * ( newWidth - 25 ) );
				TreeView.TreeControl.Width = (Unit)(int)( 0.40 * ( newWidth - 25 ) );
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
