/*
 * Runs the per-session plumbing of a backup web front end on top of the Svc, Dtb and UI libraries.
 * Session_Start finds the admin executable through the registry, starts the service layer and
 * loads localized messages. Login opens a service connection and a database login, then saves the
 * connection handle and licence values in Session. Because the application object is pooled,
 * BeginRequest clears the per-request fields, and they are filled again from Session when needed.
 * Named database views are cached in Session under "View_" keys and released at logout. Session
 * end logs out, shuts the libraries down and deletes the session's temporary files.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using Microsoft.Win32;
using System.IO;
using System.Text;

namespace Backup
{
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// When true, Global_EndRequest writes no footer; BeginRequest sets it back to false on
		/// every request.
		/// </summary>
		public bool DownLoadingFile;
		public bool BrowserSupported;
		/// <summary>
		/// Set by Dtb.DtbLogin and read back from Session in Application_AcquireRequestState.
		/// </summary>
		public uint licenseFlags;
		public uint m_expire;
		/// <summary>
		/// At session end this is replaced by Session["TempFileArray"] when that entry exists, and
		/// every path in it is deleted.
		/// </summary>
		public ArrayList tempFileArray = new ArrayList();

		private string __ProductName;

		public string ProductName
		{
			get
			{
				// Expanded once and then kept for the life of this pooled application object.
				if (__ProductName == null)
				{
					StringBuilder strBuilder = new StringBuilder("$product$", 256);
					Svc.SvcExpandString(strBuilder);
					__ProductName = strBuilder.ToString();
				}
				return __ProductName;
			}
		}

		private string __ProductPrefix;

		public string ProductPrefix
		{
			get
			{
				if (__ProductPrefix == null)
				{
					StringBuilder strBuilder = new StringBuilder("$prefix$", 256);
					Svc.SvcExpandString(strBuilder);
					__ProductPrefix = strBuilder.ToString();
				}
				return __ProductPrefix;
			}
		}

		private string __installPath;
		/// <summary>
		/// If the registry lookup fails, the field stays null, so the lookup runs again on the next
		/// access.
		/// </summary>
		public string installPath
		{
			get
			{
				if (__installPath == null)
				{
					string fileName = "";
					GetInstallPath(ref __installPath, ref fileName);
				}
				return __installPath;
			}
		}

		public Global()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A nonzero code means failure and returns true. Only the first failure in a request,
		/// counted by numErrors and reset in BeginRequest, writes script that opens
		/// Page_Error.aspx. Later failures in the same request only return true.
		/// </summary>
		public bool Check(uint ccode, string message)
		{    
			if (ccode == 0) return false;

			numErrors++;
			if (numErrors > 1) return true;
			
			Response.Write("<script>");
			Response.Write("   window.open('Page_Error.aspx?errorCode=" + ccode + "&errorTitle=" + message + "', 'Error', 'height=300,width=400,alwaysRaised=yes,resizable=yes,scrollbars=yes');");
			Response.Write("</script>");

			return true;
		}

		public bool Check(uint ccode)
		{
			return Check(ccode, "");
		}

		public bool Check(Svc.cERROR ccode, string message)
		{
			return Check((uint) ccode, message);
		}

		public bool Check(Svc.cERROR ccode)
		{
			return Check((uint) ccode);
		}


		/// <summary>
		/// Sizes under 1024 come back as a bare number with no unit. From 0x00100000 (1048576) up,
		/// the megabyte message is used. The template's "%.1f" is turned into a .NET placeholder,
		/// so 1536 gives 1.5 in the kilobyte message and 3145728 gives 3.0 in the megabyte message.
		/// </summary>
		public string FormatSize(uint size)
		{
			double convValue;
			string message;
			if (size < 1024)
			{
				return size.ToString();
			}
			else if (size < 0x00100000)
			{
				message = UI.Message(UI.cMSGID.MSG_POPUP_UNITS_KILOBYTES);
				message = message.Replace("%.1f", "{0:F1}");
				convValue = size/1024.0;
				message = String.Format(message, convValue);
				return message;
			}
			else
			{
				message = UI.Message(UI.cMSGID.MSG_POPUP_UNITS_MEGABYTES_MEDIA);
				message = message.Replace("%.1f", "{0:F1}");
				convValue = size/1048576.0;
				message = String.Format(message, convValue);
				return message;
			}
		}

		/// <summary>
		/// Same as FormatSize except for small sizes, where "%d" becomes {0:F0} inside the bytes
		/// message, so 512 gives 512 with its unit.
		/// </summary>
		public string FormatMediaSize(uint size)
		{
			double convValue;
			string message;
			if (size < 1024)
			{
				message = UI.Message(UI.cMSGID.MSG_POPUP_UNITS_BYTES);
				message = message.Replace("%d", "{0:F0}");
				message = String.Format(message, (double)size);
				return message;
			}
			else if (size < 0x00100000)
			{
				message = UI.Message(UI.cMSGID.MSG_POPUP_UNITS_KILOBYTES);
				message = message.Replace("%.1f", "{0:F1}");
				convValue = size/1024.0;
				message = String.Format(message, convValue);
				return message;
			}
			else
			{
				message = UI.Message(UI.cMSGID.MSG_POPUP_UNITS_MEGABYTES_MEDIA);
				message = message.Replace("%.1f", "{0:F1}");
				convValue = size/1048576.0;
				message = String.Format(message, convValue);
				return message;
			}
		}

		/// <summary>
		/// Puts the page and error number in Session for err.aspx, then redirects there and ends
		/// the response.
		/// </summary>
		private void ThrowError(Dtb.cWEB_ERROR err)
		{
			Session["ErrorPage"] = this.ToString();
			Session["ErrorNumber"] = (int) err;
			Response.Redirect("err.aspx", true);
			Response.End();
		}

		/// <summary>
		/// Any nonzero expansion code returns early and leaves both ref arguments unchanged.
		/// fileName starts with a backslash, so Session_Start can append it straight onto the
		/// install path.
		/// </summary>
		private void GetInstallPath(ref string insPath, ref string fileName)
		{
			RegistryKey       subKey;
			Svc.cERROR         ccode;
			StringBuilder      fileNameString;
			StringBuilder      subKeyString;

			ccode = 0;

			subKeyString = new StringBuilder("Software\\$mfg$\\$product$", 256);
			try
			{
				ccode = (Svc.cERROR)Svc.SvcExpandString(subKeyString);
			}
			catch (Exception exp)
			{
				// Only an exception from this first expansion sends the user to the error page.
				ThrowError(Dtb.cWEB_ERROR.DTB_WEB_REGISTRY);
				return;
			}
			if (ccode != 0) return;

			fileNameString = new StringBuilder("\\$prefix$admin.exe");
			ccode = (Svc.cERROR) Svc.SvcExpandString(fileNameString);
			if (ccode != 0) return;
			fileName = fileNameString.ToString();

			// A missing key returns early and leaves insPath unchanged.
			subKey = Registry.LocalMachine.OpenSubKey(subKeyString.ToString());
			if (subKey == null) return;
			insPath = (String)subKey.GetValue("InstallPath");

		}

		protected void Session_Start(Object sender, EventArgs e)
		{
			// Only the first entry is filled, with the full path of the admin executable; the
			// second is set to null.
			String[] services = new string[16];
			services[0] = "";
			string fileName = "";
			GetInstallPath(ref services[0], ref fileName);
			services[0] = services[0] + fileName;
			services[1] = null;
			uint ccode = 0;
			try
			{
				// The same init value is passed to SvcDeinitialize when the session ends.
				ccode = (uint) Svc.SvcInitialize((Svc.cINIT_TYPE)0x7FFFFF, 1, services);
			}
			catch (Exception exp)
			{
				ThrowError(Dtb.cWEB_ERROR.DTB_WEB_SVC_OTHERFAIL);
				return;
			}

			if (ccode != 0)
				ThrowError(Dtb.cWEB_ERROR.DTB_WEB_SVC_FAIL);
			else
			{
				// Messages are loaded only after the service layer has started successfully.
				ccode = UI.UILoadMessages();
				
				if (ccode != 0)
				{
					Check(ccode, "Unable to load localizations");
					Response.End();
				}

				hServerConn = 0;
			}
		}

		public void SessionDeinitialize()
		{
			// Logout must come first: it releases views and the connection through Svc and Dtb
			// before SvcDeinitialize shuts them down.
			Logout();
			UI.UIUnloadMessages();
			Svc.SvcDeinitialize((Svc.cINIT_TYPE)0x7FFFFF);

			if (Session["TempFileArray"] != null)
				tempFileArray = (ArrayList)Session["TempFileArray"];
			for (int i = 0; i < tempFileArray.Count; i++)
				File.Delete((string)tempFileArray[i]);
		}

		protected void Session_End(Object sender, EventArgs e)
		{
			SessionDeinitialize();
		}

		/// <summary>
		/// Pooled application objects serve many requests, so connection, error count and download
		/// state are cleared before each one.
		/// </summary>
		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
			numErrors = 0;
			hServerConn = 0;
			DownLoadingFile = false;
			// Major plus minor version: 5 + 0.5 gives 5.5, which is supported, while 4 + 0.0 gives
			// 4, which is not.
			double bVer = Request.Browser.MajorVersion + Request.Browser.MinorVersion;
			if (bVer < 5)
				BrowserSupported = false;
			else
				BrowserSupported = true;
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// The licence of this session's login: a pooled application object may have served
		/// another session's request last.
		/// </summary>
		protected void Application_AcquireRequestState(Object sender, EventArgs e)
		{
			if (Context.Session == null)
				return;
			// A missing session entry gives 0.
			licenseFlags = Session["LicenseFlags"] == null ? 0 : (uint)Session["LicenseFlags"];
			m_expire = Session["LicenseExpire"] == null ? 0 : (uint)Session["LicenseExpire"];
		}

		uint hServerConn;
		int numErrors;

		/// <summary>
		/// Zero means not connected. The handle is loaded lazily from Session because BeginRequest
		/// clears the field.
		/// </summary>
		public bool IsConnected()
		{
			if (hServerConn == 0) // retrieve the server connection id stored in session var
			{
				object conn = Session["ServerConn"];
				if (conn == null) return false;
				else hServerConn = (uint) conn;
			}
			if (hServerConn == 0) return false;
			return true;
		}

		public uint GetConn()
		{
			if (!IsConnected()) return 0;
			return hServerConn;
		}
		public bool CheckConnected()
		{
			if (!IsConnected())
			{
				Check((uint) Svc.cERROR.ERR_NOT_CONNECTED, "Not connected to " + ProductName + " server");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Logging out first releases any earlier views and connection. Session entries are written
		/// only when both steps succeed.
		/// </summary>
		public uint Login(string serverName, string userName, string password)
		{
			Logout();	// always make sure we are logged out before login

			// login to the device service

			uint ccode = Svc.SvcAllocateServiceConnection(serverName,
				Svc.cSVCID.cSVCID_DATABASE,
				"ASP.NET Web Access",
				0,
				ref hServerConn);

			if (Check(ccode, "Unable to find server"))
			{
				hServerConn = 0;
				return ccode;
			}
			
			// A login failure releases the new connection without showing the error popup; the
			// caller receives the code instead.
			ccode = Dtb.DtbLogin(hServerConn, userName, password, ref licenseFlags, ref m_expire);
			if (ccode != 0) 
			{
				Svc.SvcReleaseServiceConnection(hServerConn);
				hServerConn = 0;
				return ccode;
			}

			Session["ServerConn"] = hServerConn;
			Session["LicenseFlags"] = licenseFlags;
			Session["LicenseExpire"] = m_expire;
			return 0;
		}


		public void Logout()
		{
			// The views are released while hServerConn is still set, because GetView goes through
			// CheckConnected.
			if (IsConnected())
			{
				// release all the database views
				ReleaseView("DATABASE");
				ReleaseView("BACKUP");
				ReleaseView("QUEUE");
				ReleaseView("RESTORE");
				ReleaseView("VERIFY");
				ReleaseView("DEVICE");
				ReleaseView("MEDIA");
				ReleaseView("SECURITY");
				ReleaseView("SELECT_BACKUP");
				// release the connection to the server
				
				Dtb.DtbLogout(hServerConn);
				Svc.SvcReleaseServiceConnection(hServerConn);

				hServerConn = 0;
				Session.Remove("ServerConn");
			}
		}

		/// <summary>
		/// Returns 0 when not connected (after reporting that error) or when nothing is stored
		/// under the name.
		/// </summary>
		public uint GetView(string viewName)
		{
			if (!CheckConnected()) return 0;

			object view = Session["View_" + viewName];
			if (view == null) return 0;
			return (uint) view;
		}
		public uint AllocateView(string viewName, Dtb.cDTB_VIEWTYPE viewType, uint viewFlags)
		{
			uint newView = 0;
			if (!CheckConnected()) return 0;
			
			// first make sure the view is not already allocated
			newView = GetView(viewName);
			// Returns 0 when the name is already allocated, the same value a failure gives; the
			// existing handle comes from GetView.
			if (newView  != 0) return 0;

			uint ccode = Dtb.DtbAllocateContext(hServerConn, viewType, viewFlags, ref newView);
			if (Check(ccode, "Unable to allocate database view"))
				return 0;
			Session.Add("View_" + viewName, newView);
			return newView;
		}
		public void ReleaseView(string viewName)
		{
			uint view = GetView(viewName);
			if (view == 0) return;
			Dtb.DtbReleaseContext(view);
			Session.Remove("View_" + viewName);
		}	
		
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Error += new System.EventHandler(this.Global_Error);
			this.EndRequest += new System.EventHandler(this.Global_EndRequest);
		}
		#endregion

		private void Global_Error(object sender, System.EventArgs e)
		{

		}

		private void Global_EndRequest(object sender, System.EventArgs e)
		{
			// The footer is left off the thanks page (matched without regard to case), err.aspx
			// (matched with case) and file downloads.
			if( Request.Path.ToLower().IndexOf("page_thanks") >= 0 )
				return;
			if (Request.Path.IndexOf("err.aspx") >= 0)
				return;
			if (!DownLoadingFile)
			{
				string lastUpdate;
				try
				{
					lastUpdate = "<br><center><font size=\"-3\">" + UI.Message(UI.cMSGID.MSG_HTML_LAST_UPDATE) +
						"</font></center>";
				}
				catch
				{
					// If the message lookup throws, the footer is empty.
					lastUpdate = "";
				}
				Response.Write(lastUpdate); 
			}
		}
	}
}
