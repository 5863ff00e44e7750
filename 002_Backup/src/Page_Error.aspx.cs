/*
 * Shows an error page built from two request values, a numeric code and an optional title. The
 * code is looked up twice through Svc, once for a short message and once for longer text, and on
 * Load the results are written into three table cells.
 */
namespace Backup
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
   
    public class Page_Error : System.Web.UI.Page
    {
        protected Global App;
        protected System.Web.UI.HtmlControls.HtmlTableCell ErrorTitle;
        protected System.Web.UI.HtmlControls.HtmlTableCell ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlTableCell ErrorText;

        private void Page_Load(object sender, System.EventArgs e)
        {
            App = (Global)Context.ApplicationInstance;
            String title;
            uint code;

            // transfer params into page controls

            if (Request["ErrorCode"] != null)
                code = UInt32.Parse(Request["ErrorCode"]);
            else
                code = (uint)0;

            if (Request["ErrorTitle"] != null)
                title = Request["ErrorTitle"];
            else
                title = "";

            // A missing ErrorCode gives code 0, which is still looked up and shown as "Error 0".
            String brief_message = Svc.SvcGetErrorMessagePtr(code);
            StringBuilder sb = new StringBuilder(16384);

            // Bit 15 is set on the code for this second lookup, so code 5 is requested as 32773.
            // The size argument matches the builder's 16384 capacity.
            Svc.SvcGetErrorLoadableMessage((code | (uint)32768), 16384u, sb);

            // With an empty or missing title, the cell keeps the text from the page markup.
            if (title.Length != 0)
                ErrorTitle.InnerText = title;

            ErrorMessage.InnerText = "Error " + code.ToString() + ": " + brief_message;
            ErrorText.InnerText = sb.ToString();
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so that Page_Load is attached before the
            // Load event is raised.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
