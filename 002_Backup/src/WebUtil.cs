/*
 * Static helpers for ASP.NET pages: startup scripts, each under a fixed key, open a popup, close
 * the window or point its opener at a URL; one method redirects server-side; one fills a drop-down
 * from a newline-separated message.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Backup
{
    public class WebUtil
    {
        public static uint PopupWindow( Page page, string propWindow, bool closeMe )
        {
            StringBuilder startScript = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            startScript.Append("<!--\n");
            // propWindow is inserted verbatim as window.open's argument list, so callers pass
            // quoted script arguments, e.g. 'Props.aspx','props'.
            startScript.Append("\twindow.open(" + propWindow + ");\n");
            if (closeMe == true)
                startScript.Append("\twindow.close();\n");
            startScript.Append("//-->\n");
			startScript.Append("</script>");

            page.RegisterStartupScript( "OpenWindow", startScript.ToString() );
            return 0;
        }

        public static uint CloseWindow( Page page )
        {
            StringBuilder startScript = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
            startScript.Append("<!--\n");
            startScript.Append("\twindow.close();\n");
            startScript.Append("//-->\n");
            startScript.Append("</script>");
            page.RegisterStartupScript("CloseWindow", startScript.ToString());
            return 0;
        }

        public static uint RedirectWindow( Page page, string redirectUrl, bool endResponse)
        {
            // With endResponse true the request ends here, and code after this call does not run.
            page.Response.Redirect( redirectUrl, endResponse );
            return 0;
        }

        public static uint RefreshParentWindow(Page page, string parentUrl, bool closeMe)
        {
            StringBuilder startScript = new StringBuilder("<script language=\"JavaScript\" type=\"text/javascript\">\n");
			startScript.Append("<!--\n");
            // The if guards only the next statement, so window.close below runs even when the
            // opener is closed.
            startScript.Append("if(!opener.closed)");
			startScript.Append("\twindow.opener.document.location.href=\"" + parentUrl + "\";");
            if( closeMe == true )
                startScript.Append("window.close();\n");
			startScript.Append("//-->\n");
			startScript.Append("</script>");
            page.RegisterStartupScript("RefreshParentWindow", startScript.ToString());
            return 0;
        }

        public static void AddListItems( DropDownList DlList, UI.cMSGID msgid )
        {
            // parse the resource text
            String resSource = UI.Message( msgid );
            String[] itemSource = new String[40];
            // The split result replaces the 40-slot array, so "A\nB" yields two entries, two items
            // are added, and the loop then stops.
            itemSource = resSource.Split( '\n' );

            // add each item to the dropdownlist
            for (int i=0; i<40; i++)
            {	
				ListItem li = new ListItem();
				try
				{
					if( itemSource[i] != null )
					{
						li.Text = itemSource[i];
						DlList.Items.Add(li);
					}
				} catch {
					// Indexing past the split length throws, which ends the loop; lines beyond the
					// fortieth are never added.
					break;
				}
			}
        }

    }
}
