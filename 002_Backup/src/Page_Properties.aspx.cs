using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;

namespace Backup
{
	/// <summary>
	/// Summary description for PropertiesPage.
	/// </summary>
	public class Page_Properties : System.Web.UI.Page
	{
		protected Global			App ;
		protected TabStrip			TabStrip;
		protected System.Web.UI.WebControls.PlaceHolder PageContainer;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		protected System.Web.UI.WebControls.Button	XbtOK;
		protected System.Web.UI.WebControls.Button	XbtCancel;
		protected System.Web.UI.WebControls.Button	XbtApply;
		protected System.Web.UI.WebControls.Button	XbtHelp;
		protected System.Web.UI.WebControls.Button	xbnRefresh;

		//PropertySheet Data
		private Dtb.cDTB_PID[]	PropertyPageId = new Dtb.cDTB_PID[16];
		/// <summary>
		/// Each array has 16 slots, so a sheet holds at most 16 pages; PropertyPage_ChangePage also
		/// stops searching after slot 15.
		/// </summary>
		private uint[]			PropertyPageFlags = new uint[16];
		private uint 			PropertyPageCount;

		private uint			ObjectId;
		private Dtb.cDTB_PID	activeTab;
		private string			ObjectName;
		private string			ViewName;
		/// <summary>
		/// Not stored in ViewState, so it starts false on every postback. The lock is held only
		/// within one request: SaveProp locks again and Page_Unload releases it.
		/// </summary>
		private bool			objectLocked;

		private void AddTab(string tabName, Dtb.cDTB_PID pageId)
		{
			Tab tbItem = new Tab();

			//Set the appearance of the tab item
			WebColors wColors = new WebColors(App);
			tbItem.DefaultStyle.CssText = wColors.GetTabStripCssString();
			tbItem.HoverStyle.CssText = wColors.GetTabStripHoverColors();
			tbItem.SelectedStyle.CssText = wColors.GetTabStripSelectedColors();
        
			// The tab ID is the numeric page id, e.g. 0x41000001 gives "1090519041".
			uint tmp = (uint)pageId;
			tbItem.Text = tabName;
			tbItem.ID = tmp.ToString();

			TabStrip.Items.Add((TabItem) tbItem);

		}

		/// <summary>
		/// Returns the position of the control with this page id, or -1. Every child of
		/// PageContainer must be a Property_Page, or the cast throws.
		/// </summary>
		private int GetPageIndex(Dtb.cDTB_PID pageId)
		{
			Backup.PropertyPages.Property_Page 	control;

			for (int i=0;i<PageContainer.Controls.Count;i++)
			{	
				control = (Backup.PropertyPages.Property_Page)PageContainer.Controls[i];
				if (control.GetPropertyId() == pageId )
					return i;
			}
			return -1;
		}


		private Backup.PropertyPages.Property_Page GetPageControl(Dtb.cDTB_PID pageId)
		{
			int	index = GetPageIndex(pageId);

			if (index == -1)
				return null;		
			else
				return (Backup.PropertyPages.Property_Page) PageContainer.Controls[index];

		}
		  

		/// <summary>
		/// Returns false when no control exists for pageId, so no tab is added for that page.
		/// </summary>
		private bool LoadPage(uint hContext, Dtb.cDTB_PID pageId, uint pageFlags)
		{
			Backup.PropertyPages.Property_Page	pageControl = GetPageControl(pageId);

			if (pageControl==null)
				return false;
		

			bool			bReadOnly;

			
			// Bit 0 of the page flags selects read-only mode; other bits are not used here.
			if ((pageFlags & 1u) != 0u)
				bReadOnly = true;
			else
				bReadOnly = false;

			pageControl.GetProperty(App, hContext, ObjectId, bReadOnly);

			AddTab(pageControl.GetPropertyName(), pageId);

						
			return true;		
		}

		private void SavePage(uint hContext, Dtb.cDTB_PID pageId, uint other)
		{
			Backup.PropertyPages.Property_Page pageControl = GetPageControl(pageId);
			if (pageControl==null)
				return;
			
			pageControl.PutProperty(App, hContext, ObjectId, other);
		}


		private void CancelPage(uint hContext, Dtb.cDTB_PID pageId)
		{            
			Backup.PropertyPages.Property_Page pageControl = GetPageControl(pageId);
			if (pageControl==null)
				return;
			pageControl.OnCancel(App, hContext, ObjectId);
		}

		/// <summary>
		/// newIndex is a position in PageContainer and must be in range, or Controls throws.
		/// </summary>
		private void ViewTab(int newIndex)
		{
			//	Make all property pages Invisible
			for (int i=0;i<PageContainer.Controls.Count;i++)
				PageContainer.Controls[i].Visible = false;

			//      Make the selected property page visisble
			PageContainer.Controls[newIndex].Visible = true;
		}

		private void ViewTab(Dtb.cDTB_PID pageId)
		{
			int	index = GetPageIndex(pageId);

			// An unknown page id leaves the current visibility unchanged.
			if (index == -1)
				return;
           
			ViewTab(index);
		}

		private void Page_Load(object sender, System.EventArgs e)
		{		  
			// Translation.
			XbtApply.Text = UI.Message(UI.cMSGID.MSG_BTN_BUT_APPLY); ;
			XbtCancel.Text = UI.Message(UI.cMSGID.MSG_BTN_BUT_CANCEL);
			XbtOK.Text = UI.Message(UI.cMSGID.MSG_BTN_BUT_OK);
			XbtHelp.Text = UI.Message(UI.cMSGID.MSG_BTN_BUT_HELP);


			Dtb.cDTB_OBJECT	obj = new Dtb.cDTB_OBJECT();
			//Retrieve the Global object
			App = (Global)(Context.ApplicationInstance);
            
			//If we are not Connected then close this window
			if (!App.IsConnected())
			{ 
				WebUtil.CloseWindow(this.Page);
				return ;
			}

			//Verify that we have at least an object ID and a view name
			if (Request["objectId"] == null)
				return;
			if (Request["view"] == null)
				return;

			//Retrieve the object Id, the view name and the active tab page Id
			ObjectId = uint.Parse(Request["objectId"]);
			ViewName = Request["view"];

			if (Request["activeTab"] != null)
				activeTab = (Dtb.cDTB_PID)uint.Parse(Request["activeTab"]);
			else
				activeTab = (Dtb.cDTB_PID)0x41000001;

			uint 				hContext;
			uint 				result;
			uint 				index;

			//Retrieve the handle on the view
			hContext = App.GetView(ViewName);
			
			//If the handle is NULL just close the window
			if (hContext == 0)
				return;


		
			// Only the first request locks the object, loads the pages and fills ViewState.
			// Postbacks just restore the ids, flags and names from ViewState.
			if (!IsPostBack)
			{
				//Get The "IsObjectTemporary" flag from the URL supplied
				if (Request["isObjectTemporary"] == null)
					ViewState["isObjectTemporary"]=0u;
				else
					ViewState["isObjectTemporary"]=uint.Parse(Request["isObjectTemporary"]);


				//try to lock the object
				result = Dtb.DtbLockObject(hContext, ObjectId);

				//keep in mind if we managed to lock the object
				if (result != 0)
					objectLocked = false;
				else
					objectLocked = true;

				//If we don't manage to lock that object (because of permission) 
				//disable the Ok and Apply buttons
				if (objectLocked == false)
				{
					XbtApply.Enabled = false;
					XbtOK.Enabled = false;
				}

				//Get the object pointed by objectId and retrieve its name
				result = Dtb.DtbGetObject(hContext, ObjectId, 0, obj);

				if (result != Dtb.DTB_ERROR_NONE)
					return;

				ObjectName = obj.name;
			


				//Retrieve the list of property pages for this object
				result = Dtb.DtbGetPropertyPages(
					hContext, 
					ObjectId, 
					ref PropertyPageCount, 
					PropertyPageId , 
					PropertyPageFlags
					);


				if (result != Dtb.DTB_ERROR_NONE)
					return;

				//We can now load each property page
				for(index = 0; index < PropertyPageCount; ++index)
				{
					//Replace in the list of property page old printing page by the new one.
					if (PropertyPageId[index] == Dtb.cDTB_PID.PID_PRINTER_PUB)
							PropertyPageId[index] = Dtb.cDTB_PID.PID_PRINTER_PRI;
                    
					//Load the page
					if (!LoadPage(hContext, PropertyPageId[index], PropertyPageFlags[index]))
					{
						// A page that fails to load keeps its slot as id 0, so the ViewState keys
						// still match array positions; zero slots get no tab.
						PropertyPageId[index] = 0;
						PropertyPageFlags[index] = 0;
					}

				}


				// Exception to load the printing page if it's not included in the list
				if ((uint)obj.classId == (uint)Dtb.cDTB_OBJECTS.OBJ_PRINTER)
				{
					//Add the printing page at the end of the list of property pages.
					PropertyPageId[index] = (Dtb.cDTB_PID)Dtb.cDTB_PID.PID_PRINTING;
					PropertyPageCount++;

					//Load the property page
					LoadPage(hContext, PropertyPageId[index], PropertyPageFlags[index]);
				} 

				// Store the properties page setting in view state.
				this.ViewState["PropertyPageCount"] = PropertyPageCount ;
				this.ViewState["ObjectId"] = ObjectId ;
				this.ViewState["ObjectName"] = ObjectName ;
				this.ViewState["ViewName"] = ViewName ;

				// Keys are built per slot, e.g. "PropertyPageId0" and "PropertyPageFlags0".
				for(index = 0; index < PropertyPageCount; ++index)
				{
					this.ViewState["PropertyPageId" + index.ToString()] = PropertyPageId[index];
					this.ViewState["PropertyPageFlags" + index.ToString()] = PropertyPageFlags[index];
				}

				// pageIndex counts only non-zero slots, because failed pages have no tab. For
				// example, ids [A, 0, B] with activeTab B select tab 1.
				int pageIndex = 0;
				//Select the right tab, depending on the the pages
				for(index=0;index<PropertyPageCount;++index)
				{
					if (PropertyPageId[index]==activeTab)
					{
						TabStrip.SelectedIndex = pageIndex;
						ViewTab(activeTab);
						break;
					}
					else
					{
						if (PropertyPageId[index] != ((Dtb.cDTB_PID)0))
							++pageIndex;
					}

				}

				// No page matched activeTab, so the first control is shown.
				if (index == PropertyPageCount)
					ViewTab(0);
			}
			else
			{

				// Restore the properties page setting in view state.
				PropertyPageCount = (uint)this.ViewState["PropertyPageCount"] ;
				ObjectId = (uint)this.ViewState["ObjectId"];
				ObjectName = this.ViewState["ObjectName"].ToString();
				ViewName = this.ViewState["ViewName"].ToString();


				for(index = 0; index < PropertyPageCount; ++index)
				{
					PropertyPageId[index] = (Dtb.cDTB_PID)this.ViewState["PropertyPageId" + index.ToString()];
					PropertyPageFlags[index] = (uint)this.ViewState["PropertyPageFlags" + index.ToString()];
				}

			} // end else


			// Set the page's title to the WASP object's name.
			PageTitle.InnerText = App.ProductName + " - " + UI.Message(UI.cMSGID.MSG_BTN_M_PROPS) +
				" - " + ObjectName;

		}

		/// <summary>
		/// Unlocks only if this request obtained the lock.
		/// </summary>
		private void Page_Unload(object sender, System.EventArgs e)
		{
			uint	viewHandle = App.GetView(ViewName);
            
			if (viewHandle == 0) 
				return;
			if (objectLocked)
				Dtb.DtbUnlockObject(viewHandle, ObjectId);	
		}


		/// <summary>
		/// Starts at slot 0 and counts only non-zero ids until the selected tab index is reached. Past
		/// slot 15 it stops with id 0, which ViewTab ignores.
		/// </summary>
		private void PropertyPage_ChangePage(object sender, System.EventArgs e)
		{
			int tabIndex=TabStrip.SelectedIndex;
			int index=0;
			Dtb.cDTB_PID pageId =(Dtb.cDTB_PID)ViewState["PropertyPageId" + index.ToString()];

			// Get the valid pageId of the selected tab (some propertys page are not available (permission...)).
			while ((int)pageId == 0 || tabIndex > 0)
			{    
				if ((int)pageId != 0)
					tabIndex--;
				index++;
				if (index > 15)
				{
					pageId = 0 ;
					break;
				}
				pageId =(Dtb.cDTB_PID)ViewState["PropertyPageId" + index.ToString()];
			}
			
			ViewTab(pageId);
		}

		/// <summary>
		/// other is passed to every page's PutProperty: 0 from OK, 1 from Apply. If the lock cannot
		/// be taken (App.Check returns true), nothing is saved.
		/// </summary>
		private void SaveProp(uint other)
		{
			uint	index;

			//Get the handle on the DATABASE view
			uint	viewHandle = App.GetView(ViewName);

			if (viewHandle == 0) 
				return;
			
			if (objectLocked == false)
			{
				uint		result = Dtb.DtbLockObject(viewHandle, ObjectId);

				if (App.Check (result, "Page_Properties:424"))
					return;
				objectLocked = true;
			}

			// Zero slots are passed too; SavePage skips ids with no control.
			for( index = 0; index < PropertyPageCount; ++index)
				SavePage(viewHandle, PropertyPageId[index], other);
		}

		private void CancelProp()
		{
			uint		index;

			//Get the handle on the DATABASE view
			uint		viewHandle = App.GetView(ViewName);

			if (viewHandle == 0) 
				return;

			for( index = 0; index < PropertyPageCount; ++index)
				CancelPage(viewHandle, PropertyPageId[index]);
		}

		/// <summary>
		/// Posts the opener's form with __EVENTTARGET "xbnRefresh" so the opener runs its refresh
		/// handler, then closes this window. The opener is posted only if it is still open.
		/// </summary>
		private void RefreshParentCloseThisWindow()
		{
			System.Text.StringBuilder sJavaScript = new System.Text.StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			sJavaScript.Append("var wndParent = window.opener;\n");
			sJavaScript.Append("if(wndParent != null && wndParent.closed == false){\n");
			sJavaScript.Append("var thisForm = wndParent.document.forms[0];\n");
			sJavaScript.Append("thisForm.__EVENTTARGET.value = \"xbnRefresh\" \n");
			sJavaScript.Append("thisForm.__EVENTARGUMENT.value = \"\"\n");
			sJavaScript.Append("thisForm.submit();\n");
			sJavaScript.Append("}\n");
			sJavaScript.Append(" window.close();\n");
			sJavaScript.Append("</script>");
			this.Page.RegisterStartupScript("RefreshParent", sJavaScript.ToString());
		}

	#region web event processing

		private void XbtOK_Click(object sender, System.EventArgs e)
		{
			SaveProp(0);
			RefreshParentCloseThisWindow();
		}

		private void XbtApply_Click(object sender, System.EventArgs e)
		{
			//If Apply then write the object and set the flag to false
			ViewState["isObjectTemporary"] = 0u;
			SaveProp(1);
		}

		private void XbtCancel_Click(object sender, System.EventArgs e)
		{
			//if the cancel case then first look at the isObjectTemporary state

			uint	result;

			uint				isTemporary = (uint)ViewState["isObjectTemporary"];

			// A temporary object that was never applied is deleted. If the delete fails, the
			// window stays open and the pages are not cancelled.
			if (isTemporary > 0)
			{
				//if the object is non applied yet, then we just remove it
				uint hContext = App.GetView(ViewName);
				result = Dtb.DtbDeleteObject(hContext, ObjectId, 0);
                
				if (App.Check(result))
					return;			
			}
						
			// canceling the modification just unlock the object
			CancelProp();

			WebUtil.CloseWindow(this.Page);
			
		}


		private void XbtHelp_Click(object sender, System.EventArgs e)
		{
			string	helpName = "index";
			int	index = TabStrip.SelectedIndex;

			Dtb.cDTB_PID pageId =(Dtb.cDTB_PID)ViewState["PropertyPageId" + index.ToString()];

			// Page ids without an entry open the "index" help page.
			switch(pageId)
			{
				case Dtb.cDTB_PID.cPID_NONE:
					helpName = "00307";
					break;
				case Dtb.cDTB_PID.PID_SECURITY:
				case Dtb.cDTB_PID.PID_SECURITY_EXTENTION:
				case Dtb.cDTB_PID.PID_SECURITY_ADVANCED:
					helpName = "00324";
					break;
				case Dtb.cDTB_PID.cPID_CONNECTIONS:
					helpName = "00321";
					break;
				case Dtb.cDTB_PID.PID_TAPE_DRIVE:
					helpName = "00322";
					break;
				case Dtb.cDTB_PID.PID_MEDIA_OPTIONS:
					helpName = "00309";
					break;
				case Dtb.cDTB_PID.PID_TIME_SCHEDULE: 
					helpName = "00320";
					break;
				case Dtb.cDTB_PID.PID_OBJECT:
					helpName = "00316";
					break;
				case Dtb.cDTB_PID.PID_ENGINE_STATUS:
					helpName = "00329";
					break;
				case Dtb.cDTB_PID.PID_TAPE_DEVICE:
					helpName = "00328";
					break;
				case Dtb.cDTB_PID.PID_DEFN_BACKUP:
					helpName = "00312";
					break;
				case Dtb.cDTB_PID.PID_DEFN_BACKUP_QUICK:
					helpName = "00311";
					break;
				case Dtb.cDTB_PID.PID_DEFN_BACKUP_STATUS:
					helpName = "00332";
					break;
				case Dtb.cDTB_PID.PID_DEFN_RESTORE:
					helpName = "00308";
					break;
				case Dtb.cDTB_PID.PID_DEFN_COPY:
					helpName = "00319";
					break;
				case Dtb.cDTB_PID.PID_DEFN_TRASH:
					helpName = "00317";
					break;
				case Dtb.cDTB_PID.PID_DEFN_VERIFY:
					helpName = "00323";
					break;
				case Dtb.cDTB_PID.PID_DEFN_ERASE:
					helpName = "00315";
					break;
				case Dtb.cDTB_PID.PID_DEFN_PRINT:
					helpName = "00326";
					break;
				case Dtb.cDTB_PID.PID_DEFN_PRINT_REPORT:
					helpName = "00310";
					break;
				case Dtb.cDTB_PID.PID_PRINTING:
					helpName = "00313";
					break;
				case Dtb.cDTB_PID.PID_PRINTER_PRI:
					helpName = "00325";
					break;
				default:
					helpName = "index";
					break;
			}	

			string script = "'Page_Help.aspx?helpId=" + helpName + "','Help','width=600,height=650,scrollbars=true,alwaysRaised=yes,resizable=yes'" ;

			WebUtil.PopupWindow(this.Page, script, false);
		}

		private bool m_alreadyLoaded = false;
		/// <summary>
		/// The flag kept in ViewState makes focus() register only on the first render, not on
		/// postbacks.
		/// </summary>
		private void Page_PreRender(object sender, System.EventArgs e)
		{
			// Restore 'm_alreadyLoaded'.
			if (ViewState["alreadyLoaded"] != null)
				m_alreadyLoaded = (bool)ViewState["alreadyLoaded"];

			if (!m_alreadyLoaded)
			{	
				// Client side code for giving focus to the window.
				// It is here in order to give focus only once which is when 
				// the page is loaded.
				System.Text.StringBuilder sJavaScript = new System.Text.StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
				sJavaScript.Append("<!--\n");
				sJavaScript.Append("\tfocus();\n");
				sJavaScript.Append("//-->\n");
				sJavaScript.Append("</script>");
				this.Page.RegisterClientScriptBlock("Startup", sJavaScript.ToString());

				// Save 'm_alreadyLoaded' in the view state.
				ViewState["alreadyLoaded"] = true;
			}
		}

		private void Page_Properties_Error(object sender, System.EventArgs e)
		{
			// Stores the page object's string form in Session under "ErrorPage".
			Session["ErrorPage"] = this.ToString();	
		}

		private void OnRefresh(object sender, System.EventArgs e)
		{		
		}

		#endregion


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
			this.TabStrip.SelectedIndexChange += new System.EventHandler(this.PropertyPage_ChangePage);
			this.xbnRefresh.Click += new System.EventHandler(this.OnRefresh);
			this.XbtOK.Click += new System.EventHandler(this.XbtOK_Click);
			this.XbtCancel.Click += new System.EventHandler(this.XbtCancel_Click);
			this.XbtApply.Click += new System.EventHandler(this.XbtApply_Click);
			this.XbtHelp.Click += new System.EventHandler(this.XbtHelp_Click);

			this.Error += new System.EventHandler(this.Page_Properties_Error);
			this.Unload += new System.EventHandler(this.Page_Unload);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion
	
	}
}
