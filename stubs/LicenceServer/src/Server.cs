// Stand-in for the licence server that 023's Manager.Model.OnlineActivator calls (the vendor's
// activation service cannot be had). It listens on this machine, reads the login form of each
// request (user, password, version, request code) and always refuses (403). It never hands out
// a key. Run as a program (`mono LicenceServer.exe [prefix]`) or started in-process by a test.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace LicenceServer
{
    public class Server : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:18123/";
        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        public Server(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string user = form["user"];

            int status = 403;
            string message = "Aktivierung abgelehnt: für " + user + " besteht keine gültige Lizenz (Version " + form["version"] + ").";
            Console.WriteLine(DateTime.Now.ToString("s") + " " + context.Request.RawUrl + " user=" + user + " -> " + status);

            byte[] bytes = Encoding.UTF8.GetBytes(message);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
