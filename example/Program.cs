// The host page: serves panel UID02603E on 127.0.0.1 and, for each request, does what the
// application's page does: OnInit, Process and Render on an HttpContext of the request's fields.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using Ixlelin.UserPanel;

public static class Program
{
    public static void Main()
    {
        string prefix = "http://127.0.0.1:" + ConfigurationManager.AppSettings["Port"] + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("Listening on " + prefix);
        while (true)
        {
            HttpListenerContext http = listener.GetContext();
            byte[] page;
            try
            {
                // The URL query and the posted form body make one query string.
                string query = http.Request.Url.Query.TrimStart('?');
                string body = new StreamReader(http.Request.InputStream, Encoding.UTF8).ReadToEnd();
                if (body != "") query = query == "" ? body : query + "&" + body;
                var writer = new StringWriter();
                var context = new HttpContext(new HttpRequest("", http.Request.Url.GetLeftPart(UriPartial.Path), query), new HttpResponse(writer));
                HttpContext.Current = context;
                var panel = new UID02603EUI();
                panel.OnInit(context);
                panel.Process();
                panel.Render(new HtmlTextWriter(writer));
                page = Encoding.UTF8.GetBytes(writer.ToString());
                http.Response.ContentType = "text/html; charset=utf-8";
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                http.Response.StatusCode = 500;
                page = Encoding.UTF8.GetBytes(e.Message);
            }
            http.Response.OutputStream.Write(page, 0, page.Length);
            http.Response.Close();
        }
    }
}
