/*
 * Edits the job-option flags of one database object in a popup, identified by the objectId,
 * hContext and pid query values. On a first request it locks the object, reads its name and
 * cDTB_PRPJOBOPTIONS, and maps bits of openMode and jobOptions onto checkboxes. It then disables
 * some boxes for two pid values and unlocks. On OK it locks again, rereads the stored options and
 * clears the bits this page manages. It sets them from the checkboxes, writes with DtbPutProperty,
 * and updates option-page copies held in session before unlocking and closing. Most flags are
 * stored inverted: a set NEW_* or COLLECT_FILE_LISTING bit means its box is cleared.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;



namespace Backup.PropertyPages
{
	public class Page_AdvancedOptions : System.Web.UI.Page
	{
		/// <summary>
		/// Bits of cDTB_PRPJOBOPTIONS.openMode, while DTB_JOBOPT_AUTO_PRINT is the one jobOptions
		/// bit used here. The two PROHIBIT flags map straight to their boxes; every other openMode
		/// flag here is read and written as the inverse of its box.
		/// </summary>
		private const uint DTB_OPENMODE_COLLECT_FILE_LISTING = 0x00000080;
		private const uint DTB_OPENMODE_NEW_HARD_COMP = 0x00002000;
		private const uint DTB_OPENMODE_PROHIBIT_AUTO_RETEN = 0x00004000;
		private const uint DTB_OPENMODE_PROHIBIT_AUTO_EJECT = 0x00008000;
		private const uint DTB_OPENMODE_NEW_NDMP = 0x00400000;
		private const uint DTB_OPENMODE_NEW_PARENTSEC = 0x00800000;
		private const uint DTB_OPENMODE_NEW_FILESYSTEM = 0x01000000;
		private const uint DTB_OPENMODE_NEW_VOLUMERES = 0x02000000;
		private const uint DTB_OPENMODE_NEW_SPACERES = 0x04000000;
		private const uint DTB_OPENMODE_NEW_EXTATTRIB = 0x08000000;
		private const uint DTB_OPENMODE_NEW_MACFINDER = 0x10000000;
		private const uint DTB_OPENMODE_NEW_NFSINFORMATION = 0x20000000;
		private const uint DTB_OPENMODE_NEW_OBJECT_OWNER = 0x40000000;
		private const uint DTB_JOBOPT_AUTO_PRINT = 0x00200000;

		protected System.Web.UI.WebControls.CheckBox xcbExtAttrib;
		protected System.Web.UI.WebControls.CheckBox xcbParentSec;
		protected System.Web.UI.WebControls.CheckBox xcbChildSec;
		protected System.Web.UI.WebControls.CheckBox xcbNFSInform;
		protected System.Web.UI.WebControls.CheckBox xcbVolumeRes;
		protected System.Web.UI.WebControls.CheckBox xcbObjectOwner;
		protected System.Web.UI.WebControls.CheckBox xcbSpaceRes;
		protected System.Web.UI.WebControls.CheckBox xcbHardComp;
		protected System.Web.UI.WebControls.CheckBox xcbAutoEject;
		protected System.Web.UI.WebControls.CheckBox xcbAutoRetension;
		protected System.Web.UI.WebControls.CheckBox xcbAutoPrint;
		protected System.Web.UI.WebControls.Button 	xbtOk;
		protected System.Web.UI.WebControls.CheckBox 			xcbMacFinder;
		protected System.Web.UI.WebControls.CheckBox xcbNativeData;
		/// <summary>
		/// These three are parsed from the query string on every request, postbacks included,
		/// because the page object is new each time and xbtOk_Click reads them.
		/// </summary>
		private uint objectId;
		private uint hContext;
		private uint pid;
		/// <summary>
		/// True only while this request holds the lock from DtbLockObject. It decides whether each
		/// exit path unlocks.
		/// </summary>
		private bool objectLocked;
		protected System.Web.UI.HtmlControls.HtmlTableCell		xltObjectName;
		protected System.Web.UI.HtmlControls.HtmlGenericControl	PageTitle;
		protected System.Web.UI.WebControls.CheckBox xcbMountPoint;
		protected System.Web.UI.HtmlControls.HtmlTableCell xltNoteAdvOpt;
		protected System.Web.UI.WebControls.Button xbtCancel;
		protected Global App;

		/// <summary>
		/// On postback this handler only reparses the identifiers, and the controls keep their
		/// posted state.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			App = (Global) Context.ApplicationInstance;
			if (App.IsConnected() == false)
			{
				WebUtil.CloseWindow(this.Page);
				return;
			}

			uint ccode;

			// If any identifier is missing the page stops here and the three fields keep their
			// default of 0. A non-numeric value makes uint.Parse throw, which raises the page's
			// Error event.
			if (Request["objectId"] == null) return;
			if (Request["hContext"] == null) return;
			if (Request["pid"] == null) return;
						
			objectId = uint.Parse(Request["objectId"]);
			hContext = uint.Parse(Request["hContext"]);
			pid = uint.Parse(Request["pid"]);
			Dtb.cDTB_PRPJOBOPTIONS prpJobOptions = new Dtb.cDTB_PRPJOBOPTIONS();
			Dtb.cDTB_PRPGENERIC objInfo = new Dtb.cDTB_PRPGENERIC();
			if (!this.IsPostBack)
			{
				// Get labels for the checkbox entries
				
				xcbNativeData.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_NATIVEDATA);
				xcbExtAttrib.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_EXTATTRIB);
				xcbParentSec.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_PARENTSEC);
				xcbChildSec.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_CHILDSEC);
				xcbNFSInform.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_NFSATTRIB);
				xcbVolumeRes.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_VOLUMERES);
				xcbObjectOwner.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_OBJOWNER);
				xcbSpaceRes.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_SPACERES);
				xcbHardComp.Text = UI.Message(UI.cMSGID.MSG_POPUP_MEDIADETAIL_HARDCOMPRESSION);
				xcbMountPoint.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_MOUNTPOINT);
				xcbAutoEject.Text = UI.Message(UI.cMSGID.MSG_POPUP_MEDIADETAIL_AUTOEJECT);
				xcbAutoRetension.Text = UI.Message(UI.cMSGID.MSG_POPUP_MEDIADETAIL_AUTORETENSION);
				xcbAutoPrint.Text = UI.Message(UI.cMSGID.MSG_POPUP_COMMON_ENABLEPRINT);
				xbtOk.Text = UI.Message(UI.cMSGID.MSG_POPUP_COMMON_OK);
				xcbMacFinder.Text = UI.Message(UI.cMSGID.MSG_POPUP_JOBOPT_MACFINDER);
				xbtCancel.Text = UI.Message(UI.cMSGID.MSG_POPUP_COMMON_CANCEL);
				xltNoteAdvOpt.InnerText = UI.Message(UI.cMSGID.MSG_POPUP_COMMON_NOTE);
				PageTitle.InnerHtml = UI.Message( UI.cMSGID.MSG_POPUP_COMMON_NOTE);
				
				// A failed lock does not stop the reads. objectLocked records the outcome so that
				// only a lock actually taken is released.
				ccode = Dtb.DtbLockObject(hContext, objectId);
				if (ccode != 0) objectLocked = false; else objectLocked = true;
				
				// objInfo supplies only the name shown in xltObjectName. On failure the page
				// returns with labels set but every box unchecked.
				ccode = Dtb.DtbGetProperty(hContext, objectId, objInfo);
				if (ccode != 0)
				{
					if (objectLocked) Dtb.DtbUnlockObject(hContext, objectId);
					return;
				}

				xltObjectName.InnerText = objInfo.name;

				ccode = Dtb.DtbGetProperty(hContext, objectId, prpJobOptions);
				if(ccode != 0)
				{
					if (objectLocked) Dtb.DtbUnlockObject(hContext, objectId);
					return;
				}
			
				// Boxes start unchecked on a first request, so only the checked case is set.
				// Example: openMode 0x00008000 checks Auto eject, and because every NEW_* bit and
				// COLLECT_FILE_LISTING is clear, it also checks every inverted box.
				if((prpJobOptions.openMode & DTB_OPENMODE_PROHIBIT_AUTO_EJECT) != 0)
					xcbAutoEject.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_PROHIBIT_AUTO_RETEN) != 0)
					xcbAutoRetension.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_FILESYSTEM) == 0) // CHECKED VALUES ARE COMPLIMENTED: di bugs when is off
					xcbChildSec.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_EXTATTRIB) == 0)
					xcbExtAttrib.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_HARD_COMP) == 0)
					xcbHardComp.Checked  = true;
				// THIS IS COMPLEMINTED TO AVOID UPGRADE PROBLEMS
				if((prpJobOptions.openMode & DTB_OPENMODE_COLLECT_FILE_LISTING) == 0)
					xcbMountPoint.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_MACFINDER) == 0)
					xcbMacFinder.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_NDMP) ==0)
					xcbNativeData.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_NFSINFORMATION) == 0)
					xcbNFSInform.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_OBJECT_OWNER) == 0)
					xcbObjectOwner.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_PARENTSEC) == 0)
					xcbParentSec.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_SPACERES) == 0)
					xcbSpaceRes.Checked  = true;
				if((prpJobOptions.openMode & DTB_OPENMODE_NEW_VOLUMERES) == 0)
					xcbVolumeRes.Checked  = true;
				if((prpJobOptions.jobOptions & DTB_JOBOPT_AUTO_PRINT) != 0)
					xcbAutoPrint.Checked  = true;

				// Both of these pid values disable native data, auto eject and hardware
				// compression. 16777238 also disables the eight boxes listed below.
				if( (pid == 16777239) || (pid == 16777238))
				{
					xcbNativeData.Enabled = false;
					xcbAutoEject.Enabled = false;
					xcbHardComp.Enabled = false;
				}
				if(pid == 16777238)
				{
					xcbParentSec.Enabled = false;
					xcbChildSec.Enabled = false;
					xcbSpaceRes.Enabled = false;
					xcbVolumeRes.Enabled = false;
					xcbMacFinder.Enabled = false;
					xcbNFSInform.Enabled = false;
					xcbObjectOwner.Enabled = false;
					xcbExtAttrib.Enabled = false;
				}
				// Reached only when both reads succeeded; the earlier returns unlock for
				// themselves.
				if (objectLocked) Dtb.DtbUnlockObject(hContext, objectId);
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
			xbtOk.Click += new System.EventHandler(this.xbtOk_Click);
			xbtCancel.Click += new System.EventHandler(this.xbtCancel_Click);
			this.Error += new System.EventHandler(this.Page_AdvancedOptions_Error);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Closes without writing, so the stored options stay as they were.
		/// </summary>
		private void xbtCancel_Click(object sender, System.EventArgs e)
		{
			WebUtil.CloseWindow(this.Page);
		}

		/// <summary>
		/// Writes the checkbox states back. Unlike Page_Load, a failed lock aborts here: App.Check
		/// gets the code and nothing is written.
		/// </summary>
		private void xbtOk_Click(object sender, System.EventArgs e)
		{
			uint ccode;

			ccode = Dtb.DtbLockObject(hContext, objectId);
			if (ccode != 0)
			{
				objectLocked = false;
				App.Check(ccode);
				return;
			}
			objectLocked = true;
			Dtb.cDTB_PRPJOBOPTIONS prpJobOptions = new Dtb.cDTB_PRPJOBOPTIONS();

			// The options are reread instead of kept from the first request, so bits this page
			// does not manage keep their current stored values.
			ccode = Dtb.DtbGetProperty(hContext, objectId, prpJobOptions);
			if (ccode != 0)
			{
				if (objectLocked) Dtb.DtbUnlockObject(hContext, objectId);
				return;
			}

			// Clears every bit set below, plus the top bit 0x80000000, so these flags end up
			// reflecting only the current boxes. Example: with Auto eject as the only checked
			// direct box and Child security as the only unchecked inverted box, this range of
			// openMode becomes 0x00008000 | 0x01000000 = 0x01008000.
			prpJobOptions.openMode &=
					~(DTB_OPENMODE_PROHIBIT_AUTO_EJECT |
					  DTB_OPENMODE_PROHIBIT_AUTO_RETEN |
						DTB_OPENMODE_NEW_FILESYSTEM |
						DTB_OPENMODE_NEW_EXTATTRIB |
						DTB_OPENMODE_NEW_HARD_COMP |
						DTB_OPENMODE_COLLECT_FILE_LISTING |
						DTB_OPENMODE_NEW_MACFINDER |
						DTB_OPENMODE_NEW_NDMP |
						DTB_OPENMODE_NEW_NFSINFORMATION |
						DTB_OPENMODE_NEW_OBJECT_OWNER |
						DTB_OPENMODE_NEW_PARENTSEC |
						DTB_OPENMODE_NEW_SPACERES |
						DTB_OPENMODE_NEW_VOLUMERES |
						0x80000000);
			// Auto print lives in jobOptions, so it is cleared and set apart from the openMode
			// bits.
			prpJobOptions.jobOptions &= ~DTB_JOBOPT_AUTO_PRINT;
			if(xcbAutoEject.Checked) prpJobOptions.openMode |= DTB_OPENMODE_PROHIBIT_AUTO_EJECT;
			if(xcbAutoPrint.Checked) prpJobOptions.jobOptions |= DTB_JOBOPT_AUTO_PRINT;
			if(xcbAutoRetension.Checked) prpJobOptions.openMode |= DTB_OPENMODE_PROHIBIT_AUTO_RETEN;
			// Inverted flags: an unchecked box sets its bit.
			if(!xcbChildSec.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_FILESYSTEM;
			if(!xcbExtAttrib.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_EXTATTRIB;
			if(!xcbHardComp.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_HARD_COMP;
			// THIS IS COMPLEMINTED TO AVOID UPGRADE PROBLEMS
			if(!xcbMountPoint.Checked) prpJobOptions.openMode |= DTB_OPENMODE_COLLECT_FILE_LISTING;
			if(!xcbMacFinder.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_MACFINDER;
			if(!xcbNativeData.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_NDMP;
			if(!xcbNFSInform.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_NFSINFORMATION;
			if(!xcbObjectOwner.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_OBJECT_OWNER;
			if(!xcbParentSec.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_PARENTSEC;
			if(!xcbSpaceRes.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_SPACERES;
			if(!xcbVolumeRes.Checked) prpJobOptions.openMode |= DTB_OPENMODE_NEW_VOLUMERES;
			// The result code is held and acted on only after the session copies are updated and
			// the lock is released.
			ccode = Dtb.DtbPutProperty(hContext, objectId, pid, prpJobOptions);

			// The options page that opened this one writes its session copy back on OK: give
			// that copy the flags set here, or they are lost.
			foreach (string page in new string[] { "Property_BackupOption_", "Property_RestoreOption_", "Property_VerifyOption_" })
			{
				// Each copy is keyed by page prefix plus objectId, and a missing key is skipped.
				// openMode is copied whole, but only the auto-print bit is merged into jobOptions,
				// so the copy's other jobOptions bits stay. Example: a copy holding 0x00000003,
				// with auto print set here, becomes 0x00200003.
				Dtb.cDTB_PRPJOBOPTIONS copy = (Dtb.cDTB_PRPJOBOPTIONS)Session[page + objectId.ToString()];
				if (copy == null) continue;
				copy.openMode = prpJobOptions.openMode;
				copy.jobOptions = (copy.jobOptions & ~DTB_JOBOPT_AUTO_PRINT) | (prpJobOptions.jobOptions & DTB_JOBOPT_AUTO_PRINT);
			}

			// Unlocking before the error check means a failed DtbPutProperty does not leave the
			// lock held.
			if (objectLocked) Dtb.DtbUnlockObject(hContext, objectId);

			if (ccode != 0)
			{
				App.Check(ccode);
				return;
			}

			// The window closes only after a successful write; on failure it stays open once
			// App.Check has the code.
			WebUtil.CloseWindow(this.Page);
		}

		/// <summary>
		/// Records this page's type name for err.aspx.
		/// </summary>
		private void Page_AdvancedOptions_Error(object sender, System.EventArgs e)
		{
			Session["ErrorPage"] = this.ToString();
		}
	}
}
