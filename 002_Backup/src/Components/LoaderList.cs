using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Svc=Backup.Svc;
using UI=Backup.UI;
using Dtb=Backup.Dtb;
using Dtb2=Backup.Dtb2;
using DtbLoader=Backup.DtbLoader;

namespace Backup.Components {
	/// <summary>
	///		Summary description for LoaderList.
	/// </summary>
	public abstract class LoaderList : System.Web.UI.UserControl {
		public bool m_bListDevices = false;

		// LoaderList class variables
		public uint m_hContext = 0;
		public uint m_objectId = 0;
		public Global m_App = null;
		public string m_viewName = null;
		public DataView m_loaderDataView;
		public DataGrid xdgLoader;
		public System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl CreditDiv;
		public bool[] selectedItems;
		// User Control Internal variables
		public string viewName;
		public Dtb2.cDTB_PRPLOADER_GEOMETRY m_loaderGeometry;
		public Dtb2.cDTB_PRP_LOADER_STATUS m_loaderStatus;
		public System.Data.DataTable m_loaderStatTable = null;

		private uint m_enumMask = 0;
		public bool statTableIsDirty=false;

 		private string GetParentPage(){
			// The page type name is matched by substring and becomes part of the session keys, so
			// each host page keeps its own table and mask; an unknown page gives an empty suffix.
			if (this.Parent.Page.ToString().ToLower().IndexOf("page_properties") > 0)
				return "Page_Properties";
			else if (this.Parent.Page.ToString().ToLower().IndexOf("page_device") > 0)
				return "Page_Device";
			else if (this.Parent.Page.ToString().ToLower().IndexOf("page_move") > 0)
				return "Page_Move";
			else
				return "";
		}
		private void SetSelection(){
			uint selectedElements = 0;
			// The 666-slot array is only a default; it is replaced by the stored array whenever a
			// count exists, and the method returns otherwise.
			uint[] ElemArr = new uint[666];
			if (Session["elemCount"] != null){
				selectedElements = (uint) Session["elemCount"];
				ElemArr = (uint[])Session["elemArray"];
				// The stored selection is removed after reading, so checks are restored once only.
				Session.Remove("elemCount");
				Session.Remove("elemArray");
			}
			else
				return;
			for(int i=0;i<xdgLoader.Items.Count;i++){
				// Grid row i of the page shown is table row CurrentPageIndex * PageSize + i.
				uint elementId = ((uint)m_loaderStatTable.Rows[xdgLoader.CurrentPageIndex * xdgLoader.PageSize + i]["ELEMENT_ID"]);
				for(int sel = 0; sel < selectedElements; sel++)
					if(ElemArr[sel] == elementId){
						CheckBox cbSelected = (CheckBox)xdgLoader.Items[i].FindControl("ckSelected");
						cbSelected.Checked = true;
					}
			}

		}
		private void Page_Load(object sender, System.EventArgs e) {
			if (Request["view"] == null)
				return;
			m_viewName = Request["view"];
			if (m_viewName != "DEVICE")
				return;
			m_App = (Global)Context.ApplicationInstance; 
			if (!IsPostBack) {			
				//restore variables and set equipment list
				this.ViewState["hContext"] = m_hContext;
				this.ViewState["objectId"] = m_objectId;
				WebColors wc = new WebColors(m_App);
				xdgLoader.BorderColor = wc.GetDefaultBorderColor();
				xdgLoader.Columns[0].HeaderText = "";
				xdgLoader.Columns[1].HeaderText = "";
				xdgLoader.Columns[2].HeaderText = UI.Message(UI.cMSGID.MID_PROP_LOADER_STATUS);
				xdgLoader.Columns[3].HeaderText = UI.Message(UI.cMSGID.MID_PROP_DRIVE_STATUS);
				xdgLoader.Columns[4].HeaderText = UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_DETAILS);
				InitializeList();
			}
			else {
				//get changed context and list of elements
				//checks are set back after form reset in SetSelection function
				if (this.ViewState["hContext"]== null || this.ViewState["objectId"] == null)
					return;
				// On postback the context and object come from view state and the table from the
				// session, keyed as LdrTable_ plus object id plus page name, for example
				// LdrTable_12Page_Device.
				m_hContext = (uint)this.ViewState["hContext"]; //Save Property page view state object id
				m_objectId = (uint)this.ViewState["objectId"];
				string parentPage=GetParentPage();
				if (Session["enumMask_"+parentPage] != null)
					m_enumMask = (uint) Session["enumMask_"+parentPage];
				if (Session["LdrTable_"+m_objectId.ToString()+parentPage] != null)
					m_loaderStatTable = (DataTable) Session["LdrTable_"+m_objectId.ToString()+parentPage]; //Take over session property from previous pageview
			}

		}

		private void Page_PreRender(object sender, System.EventArgs e)
		{
			//---bind the data to the datagrid

			BindDataGridToTable();
			
			// Call elements selection function here, 
			// only first time after form changed (by switching radio button in tree view)
			// For SetSelection to work the list should be properly initialized by inialize list function

			if (Session["EnableCheck"] == null)
				return;
			if (bool.Parse(Session["EnableCheck"].ToString())){
				SetSelection();
				
			}
		}

		public uint InitializeList() {
			// This function initializes the user control for use.
			//
			// INPUTS
			//	 N/A
			//
			// RETURNS
			//   S_OK (0) if successful
			//
			uint ret = 0;
		
			//---clear out the lists
			string parentSessionStr = GetParentPage();
			if (Session["LdrTable_" + m_objectId.ToString()+parentSessionStr] ==null)
				MakeStatisticsTable();	// first initialization
			else
				m_loaderStatTable = (DataTable)Session["LdrTable_"+ m_objectId.ToString()+parentSessionStr];
			// The table is emptied before the parameter check, so a zero object or context leaves
			// an empty grid instead of stale rows.
			m_loaderStatTable.Clear();
			//---make sure all parameters are okay
			if ((m_objectId == 0) || (m_hContext == 0))
				return ret;
			//---generate the list
			RefreshLists(null);
			SaveStatTable();
			return ret;
		}
		void LoadStatTable(){
			string parentSessionStr = GetParentPage();
			if (Session["LdrTable_"+m_objectId.ToString()+parentSessionStr] == null)
				MakeStatisticsTable();
			else
				m_loaderStatTable = (DataTable) Session["LdrTable_"+m_objectId.ToString()+parentSessionStr];
		}
		void SaveStatTable(){
			statTableIsDirty=false;
			string parentSessionStr = GetParentPage();
			if (m_loaderStatTable !=null){
				Session["LdrTable_"+m_objectId.ToString()+parentSessionStr] = m_loaderStatTable;
				statTableIsDirty=true;
				// The dirty flag is set whenever a table exists, marking that the grid holds
				// uncommitted content loaded from the session.
				this.ViewState["statTableIsDirty"]= true;//re-load media table from session, mark dirty sate because control is on edit mode/uncommited changes
			}
		}
		public uint EnumLdrElementsCallback(uint elementId, 
			DtbLoader.cDTB_ELEMINFO pElemInfo,
			DtbLoader.cDTB_DCSOPHDR pHdr, uint nIndex) {
			// This function is the callback funtion for the enumerate loader elements of a loader.
			//
			// INPUTS
			//	 See SDK documentation
			//
			// RETURNS
			//   S_OK (0) if successful
			//
			//---vars for selection statistics
			DataRow dr;
			string strImage;
			string header = pElemInfo.header;
			string status = pElemInfo.status;
			string statDetails = pElemInfo.statusDetl;
			// This code overwrites the default cartridge message if there was a load error
			if (pElemInfo.statusDesc.Length > 0 && pHdr != null) {
				if (pHdr.elementOpStatus[elementId] == (uint)DtbLoader.cDCS_OPSTATUS.cDCSOP_ESTATUS_ERROR ||
					pHdr.elementErrorCode[elementId] == (uint)DtbLoader.cDTB_LDROPERROR.DCSOPERROR_LOADFAIL)
					statDetails = pElemInfo.statusDesc;			
			} else if (pHdr == null) {
				statDetails = pElemInfo.statusDesc;
			}
				
			// tableIndex is read from the grid before rebinding and is never used afterwards.
			uint tableIndex = (uint) xdgLoader.Items.Count;	// to mark the first m_tableIndex to enumerate
			// set the image url
			if (elementId < (uint)Dtb.DTB_LDRELEMENTID.LDR_ELEMENT_DRIVEID_MIN)
				strImage = ImageClass.GetImageUrl(Dtb.cDTB_CLASS.LOADER_MEDIACONTAINER, 0, true);
			else
				strImage = ImageClass.GetImageUrl(Dtb.cDTB_CLASS.LOADER_MEDIADRIVE, 0, true);

			// The session copy may be gone when the callback runs, so the table is reloaded or
			// recreated before adding a row.
			if (m_loaderStatTable == null)	// Session problem hotfix
				LoadStatTable();
			//---add the information to the datatable
			dr = m_loaderStatTable.NewRow();
			dr[0] = "<img runat=\"server\" src=\"" + strImage + "\" border=\"0\">";
			dr[1] = header;
			dr[2] = status;
			dr[3] = statDetails;
			dr["SLOT_NUMBER"] = nIndex;
			dr["ITEM_TYPE"] = "DEVICE";
			dr["ELEMENT_ID"] = elementId;
			m_loaderStatTable.Rows.Add(dr);
			// The whole table is written back to the session after each row, so a partial
			// enumeration stays stored.
			SaveStatTable();
			nIndex++;
			return ((uint)Svc.cSVCERROR.SUCCESS);
		}



		public void RefreshLists(DtbLoader.cDTB_DCSOPHDR pHdr) {
			// This function refreshes the loader lists
			//
			// INPUTS
			//	 pHdr - Memory structure that hold statistics for the loader elements
			//
			// RETURNS
			//   N/A
			//
			object[] ctrlArray = new object[8];
			int a = 0;
			IntPtr pUserContext = (IntPtr)a;
			DtbLoader.cDTB_ELEMINFO pElemInfo = new DtbLoader.cDTB_ELEMINFO();
			uint ret = 0;
			
			m_loaderStatTable.Clear();
			
			DtbLoader.EnumLdrElementsDelegate edLoader = 
				new DtbLoader.EnumLdrElementsDelegate(EnumLdrElementsCallback);

			uint localEnumMask;
			// A supplied operation header forces the fixed mask 0x3FB; otherwise the mask set from
			// the toolbar is used.
			if (pHdr != null) localEnumMask = 0x3FB;
			else localEnumMask = m_enumMask;
			ret = DtbLoader.CallDtbEnumLdrElements(m_hContext, m_objectId, localEnumMask, 
				pHdr, edLoader, 0, pElemInfo);
		}
		private void GetStatusString(uint mediaStatus, ref StringBuilder strBuffer) {
			switch ((Dtb2.cDTB_LOADERSTATUS) mediaStatus) {
				case Dtb2.cDTB_LOADERSTATUS.cES_UNKNOWN:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_UNKNOWN));
					break;
				case Dtb2.cDTB_LOADERSTATUS.ONLINE:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_LOADED));
					break;
				case Dtb2.cDTB_LOADERSTATUS.EJECTED:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_EMPTY));
					break;
				case Dtb2.cDTB_LOADERSTATUS.MEDIA_RETURNED_UNKNOWN:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_RETURNED));
					break;
				case Dtb2.cDTB_LOADERSTATUS.MEDIA_CONTAINED:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_CONTAINED));
					break;
				case Dtb2.cDTB_LOADERSTATUS.EJECTED_TO_CONTAINED:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_EJECTED_TO_CONTAINED));
					break;
				case Dtb2.cDTB_LOADERSTATUS.ERROR:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_ERROR));
					break;
				case Dtb2.cDTB_LOADERSTATUS.EXPORT32:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_EXPORT32));
					break;
				case Dtb2.cDTB_LOADERSTATUS.LOADING:
					strBuffer = new StringBuilder(Svc.SvcGetMessagePtr((uint)UI.cMSGID.MID_PROP_LDR_STATUS_LOADING));
					break;
				default:
					strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_LDR_STATUS_UNKNOWN));
					break;
			}
			return;
		}
		
		private void GetMessageString(uint mediaStatus, uint mediaObjectId, ref StringBuilder strBuffer) {
			Dtb.cDTB_OBJECT obj = new Dtb.cDTB_OBJECT();
			strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_NO_DETAILS));
			string errorString;

			// Bits in 0x43 give the reason text, bits in 0x85 the media name, and the value 1
			// exactly, not caught by the first test since 1 is in 0x43, would give the slot text.
			if ((mediaStatus & 0x43) != 0) {
				//get the reason code
				errorString = Svc.SvcGetErrorMessagePtr(mediaObjectId);
				strBuffer = new StringBuilder(errorString);
			} else if ((mediaStatus & 0x85) != 0) {
				//get the media name
				uint ret = Dtb.DtbGetObject(m_hContext, mediaObjectId, 0, obj);
				if (m_App.Check(ret, "LoaderList:436"))
					errorString = Svc.SvcGetErrorMessagePtr(ret);
				else
					errorString = obj.name;
				strBuffer = new StringBuilder(errorString);
			} else if (mediaStatus == 1) {
				//get the online media slot
				String cMediaidNum=UI.Message(UI.cMSGID.MID_LDR_MEDIA_IN_SLOT);
				// The message uses a C-style %ld placeholder, turned into a .NET format item so
				// String.Format can fill in the id.
				cMediaidNum=cMediaidNum.Replace("%ld", "{0:D}");
				strBuffer = new StringBuilder(String.Format(cMediaidNum, mediaObjectId));
			} else
				strBuffer = new StringBuilder(UI.Message(UI.cMSGID.MID_PROP_LDR_STATUS_NO_DETAILS));			
			return;

		}
		private void MakeStatisticsTable() {
			// This function makes the loader statistics datatable.
			//
			// INPUTS
			//	 N/A
			//
			// RETURNS
			//   N/A
			//
			m_loaderStatTable = new DataTable("STATISTICS");
			//---define the table columns
			m_loaderStatTable.Columns.Add(new DataColumn("HyperLink", System.Type.GetType("System.String")));
			m_loaderStatTable.Columns.Add(new DataColumn("DEVICE", System.Type.GetType("System.String")));
			m_loaderStatTable.Columns.Add(new DataColumn("STATUS", System.Type.GetType("System.String")));
			m_loaderStatTable.Columns.Add(new DataColumn("MESSAGE", System.Type.GetType("System.String")));
			m_loaderStatTable.Columns.Add(new DataColumn("SLOT_NUMBER", System.Type.GetType("System.UInt32")));
			m_loaderStatTable.Columns.Add(new DataColumn("ITEM_TYPE", System.Type.GetType("System.String")));
			m_loaderStatTable.Columns.Add(new DataColumn("ELEMENT_ID", System.Type.GetType("System.UInt32")));
			m_loaderStatTable.Columns.Add(new DataColumn("SELECTED", System.Type.GetType("System.Boolean")));
			
			string parentPage=GetParentPage();
			//---add the table to the session state
			Session["LdrTable_"+ m_objectId.ToString()+parentPage] = m_loaderStatTable; //To manage state for highlighted lib when leaving page
		}
		
		private void OnPageChange(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// This function is called when the datagrid page is changed using the
			// page controls.
			//
			// INPUTS
			//   source - The sending object.
			//	 e - The event handler arguments.
			//
			// RETURNS
			//	 N/A
			//

			//---get the new page index
			xdgLoader.CurrentPageIndex = e.NewPageIndex;
			//---bind the data
			BindDataGridToTable();
		}

		private void BindDataGridToTable() {
			// This function binds the statistics table to the datagrid.
			//
			// INPUTS
			//	 N/A
			//
			// RETURNS
			//   N/A
			//
			bool[] tHoldArray = new bool[xdgLoader.Items.Count];
			//---check there is information in the statistics table
			if (m_loaderStatTable == null || m_loaderStatTable.Rows.Count == 0)
				return;
			//---bind the data
			m_loaderDataView = new DataView(m_loaderStatTable);
			xdgLoader.DataSource = m_loaderDataView;
			xdgLoader.DataBind();
			//--clear items right after binding - highlighting hutches after media prepped on the fly
			xdgLoader.SelectedIndex=-1;
		}

		public void SetEnumMask(uint enumMask, string sessionStr){	// to communicate with parent toolbar
			m_enumMask = enumMask;			
			Session["enumMask_"+sessionStr]=m_enumMask;
			// The list is rebuilt at once because the mask alone only takes effect on the next
			// enumeration.
			InitializeList();		// leaving the page does not update our list
		}
		private void OnSelectedIndexChange(object sender, System.EventArgs e) {
			String parentPageName=Parent.Page.ToString();
			if (parentPageName.ToLower().IndexOf("page_properties") < 0)
				return;
			Backup.PropertyPages.Property_Status pf = (Backup.PropertyPages.Property_Status)Parent;
			if (pf == null)
				return;
			Ldr_tool loaderToolbar = pf.loaderToolbar;
			// getting objectid from source list not commited yet 
			int tblIndex= xdgLoader.CurrentPageIndex * xdgLoader.PageSize + xdgLoader.SelectedIndex; 
			// Only the Property_Status parent has the loader toolbar; elements below the first
			// drive id are flagged as devices before reloading the toolbar.
			if (loaderToolbar !=null && tblIndex <m_loaderStatTable.Rows.Count) {

				loaderToolbar.isDevice=  ((uint)m_loaderStatTable.Rows[tblIndex]["ELEMENT_ID"] < (uint)Dtb.DTB_LDRELEMENTID.LDR_ELEMENT_DRIVEID_MIN);
				loaderToolbar.LoadObject(loaderToolbar.m_hContext, loaderToolbar.m_objectId);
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
		private void InitializeComponent() {
			xdgLoader.PageIndexChanged += 
				new DataGridPageChangedEventHandler(this.OnPageChange);
			xdgLoader.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChange);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.Page_PreRender);
		}
		#endregion
	}
}
