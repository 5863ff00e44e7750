using System.Collections;
using System.Web;
using System.Web.SessionState;
using Microsoft.Web.UI.WebControls;


namespace Backup
{
	/// <summary>
	/// Static table shared by every request and session for the life of the application.
	/// </summary>
	static public class probeCustomMessages
	{

		/// <summary> List of custom messages that do not exist in util.cs </summary>	
		static public Hashtable m_customMessages = new Hashtable();


		/// <summary> Resets the hashtable containing the custom messages
		///   This must be called whenever defines.jxo changes	</summary>
		/// <returns> void	</returns>
		static public void ResetCustomMessagesList()
		{
			// Clears the shared table at once for every session.
			probeCustomMessages.m_customMessages.Clear();	
		}

	}
}
