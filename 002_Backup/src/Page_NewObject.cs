namespace Backup
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Backup.Components;
	using Microsoft.Web.UI.WebControls;
	

	/// <summary>
	/// Our new object page - allow users to create objects.
	/// </summary>
	public class Page_NewObject : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageTitle;
		private string ViewName;
		private uint hContext;
		private uint objectId;
		private Backup.Global app;
		private Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
		protected System.Web.UI.WebControls.Button xbtCancel;
		protected System.Web.UI.WebControls.Button xbtOk;
		protected Microsoft.Web.UI.WebControls.TreeView xtvObjects;
		protected System.Web.UI.WebControls.Label xlblType;

		/// <summary>
		/// For each class that has a non-zero element of the 
		/// array, add it to the visible tree structure.
		/// </summary>
		public void AddNode(uint[] classId)
		{
			string strClassName="";
			for (int x=0; x < 32; x++)
			{
				// Keep going if this isn't type of our mask
				if (classId[x] == 0)
					continue;

				Microsoft.Web.UI.WebControls.TreeNode node;
				node = new Microsoft.Web.UI.WebControls.TreeNode();
				
				Dtb.DtbGetClassName(hContext, classId[x], ref strClassName);
				
				node.Text = strClassName;
				node.CheckBox = false;
				node.ID = classId[x].ToString();
				node.ImageUrl = ImageClass.GetImageUrl ((Dtb.cDTB_CLASS)classId[x], 0, true);
				xtvObjects.Nodes.Add(node);
			}
			return;
		}

		/// <summary>
		/// Configure ourself when the page loads.  Handle post-back and
		/// set session variables when needed.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 32 slots, matching the 32 entries that AddNode reads.
			uint[]	availClasses = new uint[32];

			// If view or objectId is missing, loading stops and the tree stays empty.
			if (Request["view"] == null)
			{
				return;
			}
			
			if (Request["objectId"] == null)
			{
				return;
			}			
			
			// Parse throws when objectId is not numeric.
			objectId = UInt32.Parse(Request["objectId"]);

			// Retrieve this page's specific view and verify it

			ViewName = Request["view"];

			app = (Global)this.Context.ApplicationInstance;
			if (!app.IsConnected ())
			{
				WebUtil.CloseWindow (this.Page);
				return;
			}
			
			hContext = app.GetView(ViewName);

			// Load up our tree control with what's valid from this context.
            
			uint retVal = Dtb.DtbGetObject(hContext, objectId, 0, obj);

			// If DtbGetObject returns non-zero, loading stops before the tree is filled and the
			// labels are set.
			if(retVal != 0)
				return;

			// Nodes are added only on the first load. The OK handler looks up the selected node on
			// the postback.
			if (!this.IsPostBack)
			{
				// If we're visiting the page for the first time,
				// initialize the server-side controls.
				Dtb.DtbGetContextNewClassIds ( hContext, objectId, availClasses );
				AddNode (availClasses);

				PageTitle.InnerText = UI.Message (UI.cMSGID.MSGID_OT_NEWOBJECT);
				
				xlblType.Text = UI.Message (UI.cMSGID.MSGID_OT_NEWOBJECTTYPE);
				xbtOk.Text = UI.Message (UI.cMSGID.MSGID_COMMON_OK);
				xbtCancel.Text = UI.Message (UI.cMSGID.MSGID_COMMON_CANCEL);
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.xbtOk.Click += new System.EventHandler(this.xbtOk_Click);
			this.xbtCancel.Click += new System.EventHandler(this.xbtCancel_Click);
			this.Error += new System.EventHandler(this.Page_NewObject_Error);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Create the new object if OK has been pressed.
		/// </summary>
		private void xbtOk_Click(object sender, System.EventArgs e)
		{
			Microsoft.Web.UI.WebControls.TreeNode selectedNode = new Microsoft.Web.UI.WebControls.TreeNode();

			// With no selected node, nothing is created and the window stays open.
			if((selectedNode = xtvObjects.GetNodeFromIndex (xtvObjects.SelectedNodeIndex.ToString())) == null)
				return;

			uint	classId;
			uint	newObjectId = 0;
			uint	retVal;

			classId  = UInt32.Parse (selectedNode.ID);

			// The object is created with an empty name under the current object. A true result
			// from app.Check ends the handler without opening a window.
			retVal = Dtb.DtbAddSimpleObject(hContext, objectId, 0, classId, "", ref(newObjectId));
			
			if (app.Check(retVal))
				return;

			// UrlEncode leaves apostrophes as they are, and an unescaped one would end the
			// single-quoted URL in the script below.
			string viewParam = HttpUtility.UrlEncode (ViewName).Replace ("'", "%27");

			Response.Write ("<script>\n");

			// Format objects open Page_Device with the localized format action. Every other class
			// opens Page_Properties in a window named after the new object id.
			if (classId == (uint)Dtb.cDTB_CLASS.DTB_CLASS_FORMAT)
				Response.Write ("   var newWindow = window.open('Page_Device.aspx?view=" + 
					viewParam + "&objectId=" + newObjectId.ToString () + 
					"&action=" + UI.Message (UI.cMSGID.MSGID_OT_FORMAT) + 
					"&isObjectTemporary=1','Format','alwaysRaised=yes,scrollbars=yes,resizable=yes');");
			else
				Response.Write ("   var newWindow = window.open('Page_Properties.aspx?view=" +
					viewParam + "&objectId=" + newObjectId + 
					"&isObjectTemporary=1','Properties_" + newObjectId.ToString () + 
					"','height=650,width=800,alwaysRaised=yes,scrollbars=yes,resizable=yes');");
			// The new window takes this window's opener as its own, because this window closes on
			// the next line.
			Response.Write ("   newWindow.opener = this.opener;\n");
			Response.Write ("window.close();\n");
			Response.Write ("</script>\n");
		}

		/// <summary>
		/// CLose our window.
		/// </summary>
		private void xbtCancel_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow (this.Page);
		}

		/// <summary>
		/// We didn't know where to send it, so just don't.
		/// </summary>
		private void Page_NewObject_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}
	}
}
