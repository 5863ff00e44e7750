using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Backup;
using Backup.Components;
using static Backup.Dtb;

namespace Backup.PropertyPages
{
	/// <summary>
	///		Summary description for Property_Equivalencies.
	/// </summary>
	public abstract class Property_Equivalencies : System.Web.UI.UserControl, Property_Page
	{
		protected AddRemove AddRemoveEquiv;

		public void GetProperty(Global app, uint hContext, uint objectId, bool readonlyFlag)
		{
		
			// The AddRemove control does the reading; this page only supplies the property id and
			// its captions.
			AddRemoveEquiv.GetProperty(app, hContext, objectId, Dtb.cDTB_PID.cPID_EQUIV, readonlyFlag);
		
			// set the labeling
			AddRemoveEquiv.SetLeftCaption(UI.Message(UI.cMSGID.MID_NAME_EQUIV_POOLS));
			AddRemoveEquiv.SetRightCaption(UI.Message(UI.cMSGID.MID_NAME_EQUIVALENCES));
		}

		public void PutProperty(Global app, uint hContext, uint objectId, uint other)
		{

			// Must use the same property id as GetProperty so the edited list is written back to
			// the pool it was read from.
			AddRemoveEquiv.PutProperty(app, hContext, objectId, Dtb.cDTB_PID.cPID_EQUIV);
		
		}

		public void OnCancel(Global pApp, uint hContext, uint objectId)
		{
			// do nothing
		}

		public string GetPropertyName()
		{
			return UI.Message(UI.cMSGID.MID_NAME_EQUIVALENCE);
		}

		public Dtb.cDTB_PID GetPropertyId()
		{
		
			return cDTB_PID.cPID_EQUIV;
		}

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
