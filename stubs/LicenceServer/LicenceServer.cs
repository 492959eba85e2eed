// Stand-in for the publisher's licence server (not to be had): it refuses every serial, so no
// licence can be validated. Run it and point the program's LicenceServerUrl setting at it.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LicenceServer
{
    public static class Program
    {
        /// <summary>
        /// Listens on the prefix (e.g. http://127.0.0.1:8735/) and answers every request 403.
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    new StreamReader(context.Request.InputStream).ReadToEnd();
                    var body = Encoding.UTF8.GetBytes("Serial refused");
                    context.Response.StatusCode = 403;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return listener;
        }

        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8735/";
            Start(prefix);
            Console.WriteLine("Licence server stand-in on " + prefix + " (refuses every serial)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
