using System;

using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Backup
{
	/// <summary>
	/// Summary description for Page_TreeView.
	/// </summary>
	public class Page_TreeView : System.Web.UI.Page
	{
		private Global App;
		protected System.Web.UI.WebControls.Button OKButton;
		protected System.Web.UI.WebControls.Button CancelButton;
		protected Backup.Components.TreeView TreeControl;
		public string ViewName;
		public string targetControlName;
		public string targetControlId;
		public uint ViewRootObjectId = 0;
		public bool ViewEnableCheckBox = false;	 
		protected string m_sParentIdControl;
		protected string m_sParentNameControl;       
		protected System.Web.UI.WebControls.Image classImage;
		protected System.Web.UI.HtmlControls.HtmlTableCell XltInstructions;

		/// <summary>
		/// Carries a call between a calling page and this one through session. The caller stores it
		/// under a key and puts that key in "treeViewBeingCalled". Because it is a struct, the
		/// unboxed copy is separate from the session copy, so results reach the caller only because
		/// OK and Cancel store it again.
		/// </summary>
		public struct TREEVIEWXFERSTRUCT 
		{
			public bool updateFromChild;
			public uint returnedObjectId;
			public uint callingObjectId;
			public uint viewRootObjectId;
			public string itemType;
			public string callingPage;
			public string view;
			
		} ;
		private TREEVIEWXFERSTRUCT m_transferStruct;


		private void Page_Load(object sender, System.EventArgs e)
		{
			String sPageTransferParam;

			// Put user code to initialize the page here
			App = (Global) this.Context.ApplicationInstance;
			if (App.IsConnected() == false)
				WebUtil.CloseWindow(this.Page);
			else
			{
				// This is transfer mode. Page_Load reruns on the OK and Cancel postbacks, which
				// refills m_transferStruct before those handlers use it. Without the key the page
				// runs as a query-string popup.
				if (Session["treeViewBeingCalled"] != null) 
				{
					sPageTransferParam = (String) Session["treeViewBeingCalled"];
					m_transferStruct = new Page_TreeView.TREEVIEWXFERSTRUCT();
					// Unboxing throws if the named key is missing or holds another type.
					m_transferStruct = (TREEVIEWXFERSTRUCT) Session[sPageTransferParam];
					ViewName = m_transferStruct.view;
					uint objectId = m_transferStruct.callingObjectId;
					ViewRootObjectId = m_transferStruct.viewRootObjectId;
					m_sParentIdControl = null;
					m_sParentNameControl = null;
				} 
				else 
				{
					// View name parameter
					ViewName = Request["view"];
					// Object id parameter
					uint objectId = System.UInt32.Parse(Request["objectId"]);
					// Parent Object id control (also optional should be passed in where the target control name <> ApplicationDefinitionId)
					m_sParentIdControl = Request["parentIdControl"];
					// Optional
					m_sParentNameControl = Request["parentNameControl"];
					// Get view handle
					uint hContext = App.GetView(ViewName);
					// A zero handle or a failed App.Check leaves the tree unconfigured.
					if (hContext == 0)
						return;
					// Get the name of the root application definition
					Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
					uint retVal = Dtb.DtbGetObject(hContext, objectId, 0 , obj);
					if (App.Check(retVal, "Page_TreeView:173"))
						return;
				}   
				this.TreeControl.ViewName = ViewName;
				this.TreeControl.SetHeight(200);
				this.TreeControl.ViewRootObjectId = this.ViewRootObjectId;
				this.TreeControl.ViewEnableCheckBox = this.ViewEnableCheckBox;
				TreeControl.m_bStandAlone = true;

				OKButton.Text					= UI.Message(UI.cMSGID.STRID_OK);
				CancelButton.Text				= UI.Message(UI.cMSGID.STRID_CANCEL);
				XltInstructions.InnerText	= UI.Message(UI.cMSGID.STRID_SEL_SET_ITEM);
			}
		}
		
		/// <summary>
		/// When the user presses OK
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// A non-numeric item id makes Parse throw.
			uint returnedObjectId = System.UInt32.Parse(TreeControl.GetCurrentItemId());
			Dtb.cDTB_OBJECT retObj = new Dtb.cDTB_OBJECT();
			String sPageTransferParam;
			uint hContext;
			uint retVal;

			if (Session["treeViewBeingCalled"] != null) 
			{
				m_transferStruct.updateFromChild = true;
				m_transferStruct.returnedObjectId = returnedObjectId;
				sPageTransferParam = (String) Session["treeViewBeingCalled"].ToString();
				Session[sPageTransferParam] = m_transferStruct;
				// The key is removed so a later load of this page falls back to popup mode.
				// Redirect with true ends the request.
				Session.Remove("treeViewBeingCalled");
				Response.Redirect(m_transferStruct.callingPage,true);
			}
			else 
			{
				// Get view handle
				hContext = App.GetView(ViewName);
				if (hContext == 0)
					return;
				// Get the name of the returned object
				retVal = Dtb.DtbGetObject(hContext, (uint) returnedObjectId, 0 , retObj);
				if (App.Check(retVal))
					return;		
				// Write back the id and the name into the appropriate controls
				Response.Write("<script>");
				// Control paths go through JsMemberPath and the name through JsEscape, so quotes,
				// backslashes, line breaks or "<" cannot end the script string or block. The id is
				// numeric.
				Response.Write("	window.opener.document"+JsMemberPath(m_sParentIdControl)+".value='" + returnedObjectId + "';");
				Response.Write("	window.opener.document"+JsMemberPath(m_sParentNameControl)+".value='" + JsEscape(retObj.name) + "';");
				Response.Write("	window.close();");
				Response.Write("</script>");
			}
		}

		/// <summary>
		/// Escapes a value for use inside a single quoted script string
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string JsEscape(string value)
		{
			if (value == null)
				return value;
			// Backslashes are doubled first; doing it later would double the ones added for quotes
			// and line breaks. "<" becomes \x3C so a value containing "</script>" cannot close the
			// element. Null is returned unchanged.
			return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("<", "\\x3C");
		}

		/// <summary>
		/// Builds a bracketed member access chain from a dotted control path
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private static string JsMemberPath(string path)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// "[n]" indexes become ".n" before splitting, so "forms[0].txtId" gives
			// ['forms']['0']['txtId']. A null path gives [''].
			string normalized = System.Text.RegularExpressions.Regex.Replace(path == null ? "" : path, @"\[(\d+)\]", ".$1");
			foreach (string part in normalized.Split('.'))
				sb.Append("['").Append(JsEscape(part)).Append("']");
			return sb.ToString();
		}
		
		/// <summary>
		/// Cancel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			String sPageTransferParam;
			if (Session["treeViewBeingCalled"] != null) 
			{
				m_transferStruct.updateFromChild = false;
				// uint.MaxValue, with updateFromChild false, tells the caller nothing was chosen.
				m_transferStruct.returnedObjectId = uint.MaxValue; 
				sPageTransferParam = (String) Session["treeViewBeingCalled"].ToString();
				Session[sPageTransferParam] = m_transferStruct;
				Session.Remove("treeViewBeingCalled");
				// Because Redirect ends the request, the CloseWindow below runs only in popup
				// mode.
				Response.Redirect(m_transferStruct.callingPage,true);
			}
			WebUtil.CloseWindow(this.Page);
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
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			this.Error += new System.EventHandler(this.Page_TreeView_Error);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_TreeView_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}

	}
}
