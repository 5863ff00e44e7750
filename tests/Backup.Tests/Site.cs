using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Backup.Tests
{
    // The real site, started once per test run with the project's own start command.
    public class SiteFixture : IDisposable
    {
        Process serve;
        public string BaseUrl;

        public SiteFixture()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            var info = new ProcessStartInfo("bash", Path.Combine(root, "serve") + " " + port) { UseShellExecute = false };
            serve = Process.Start(info);
            for (int i = 0; i < 240; i++)
            {
                try
                {
                    if (new Browser(BaseUrl).Get("err.aspx?status=404").Contains("<form")) return;
                }
                catch (WebException) { }
                Thread.Sleep(500);
            }
            throw new Exception("the site did not start");
        }

        public void Dispose()
        {
            // serve stops both servers when it is told to end.
            Process.Start("kill", "-TERM " + serve.Id).WaitForExit();
            serve.WaitForExit(10000);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    // A browser: one session (cookies), the page it shows, and its form posted back as the page's
    // script would post it.
    public class Browser
    {
        readonly string baseUrl;
        readonly CookieContainer cookies = new CookieContainer();
        public string Url, Html;

        public Browser(string baseUrl) { this.baseUrl = baseUrl; }

        // Logs in on the login page as a user does; the page it leads to is left showing.
        public Browser LogIn(string user, string password)
        {
            Get("Page_Login.aspx");
            PostBack("Login1$LoginButton", "", new Dictionary<string, string> { { "Login1$UserName", user }, { "Login1$Password", password } });
            return this;
        }

        // Logs in and goes on past the licence warning to the console.
        public static Browser AtConsole(SiteFixture site)
        {
            var browser = new Browser(site.BaseUrl).LogIn("admin", "admin");
            browser.PostBack("btnContinue");
            return browser;
        }

        public string Get(string path) { return Send(new Uri(new Uri(Url ?? baseUrl), path).ToString(), null); }

        // Posts the page's form back with __EVENTTARGET set, as __doPostBack does; a button's name
        // as the target posts it as a submit button instead.
        public string PostBack(string target, string argument = "", IDictionary<string, string> values = null)
        {
            var form = Fields();
            if (form.ContainsKey(target) || Regex.IsMatch(Html, "name=\"" + Regex.Escape(target) + "\"[^>]*type=\"(submit|image)\"|type=\"(submit|image)\"[^>]*name=\"" + Regex.Escape(target) + "\""))
                form[target] = "x";
            else
            {
                form["__EVENTTARGET"] = target;
                form["__EVENTARGUMENT"] = argument;
            }
            if (values != null) foreach (var v in values) form[v.Key] = v.Value;
            var body = new StringBuilder();
            foreach (var f in form) body.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value)).Append('&');
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            return Send(new Uri(new Uri(Url), action).ToString(), body.ToString());
        }

        // The form's fields as the browser would send them (text, hidden, checked boxes, selected options).
        public Dictionary<string, string> Fields()
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = Attr(m.Value, "name"), type = Attr(m.Value, "type").ToLower();
                if (name == "" || type == "submit" || type == "button" || type == "image") continue;
                if ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked")) continue;
                // A checked box without a value is sent as "on", as browsers do.
                form[name] = (type == "checkbox" || type == "radio") && Attr(m.Value, "value") == "" ? "on" : Attr(m.Value, "value");
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (option.Success) form[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
            }
            return form;
        }

        // The URLs that the page opens with window.open, in order.
        public List<string> Popups()
        {
            var urls = new List<string>();
            foreach (Match m in Regex.Matches(Html, "window\\.open\\(\\s*['\"]([^'\"]+)['\"]"))
                urls.Add(WebUtility.HtmlDecode(m.Groups[1].Value));
            return urls;
        }

        // The text the page shows, tags removed.
        public string Text()
        {
            string body = Regex.Replace(Html, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(body, "<[^>]*>", " ")), "[\\s\u00a0]+", " ");
        }

        static string Attr(string tag, string name)
        {
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : "";
        }

        string Send(string url, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = cookies;
            request.UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0.0.0 Safari/537.36";
            request.Timeout = 60000;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                var bytes = Encoding.UTF8.GetBytes(body);
                using (var s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                Url = response.ResponseUri.ToString();
                Html = reader.ReadToEnd();
            }
            return Html;
        }
    }
}
