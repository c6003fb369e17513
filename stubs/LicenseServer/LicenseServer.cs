// Stand-in for the licence server. It listens on the addresses of the setting "License Server" on
// this machine, answers every check with a refusal and every confirm with an empty body, and prints
// what it was sent. It never accepts a licence.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace LicenseServer
{
    public sealed class LicenseServerHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string checkPath;
        private readonly TextWriter log;

        public LicenseServerHost(string checkUrl, string confirmUrl, TextWriter log)
        {
            this.log = log;
            checkPath = new Uri(checkUrl).AbsolutePath;
            listener.Prefixes.Add(new Uri(checkUrl).GetLeftPart(UriPartial.Authority) + "/");
            var confirmRoot = new Uri(confirmUrl).GetLeftPart(UriPartial.Authority) + "/";
            if (!listener.Prefixes.Contains(confirmRoot))
                listener.Prefixes.Add(confirmRoot);
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// Starts a server on the addresses of a "License Server" setting file.
        /// </summary>
        public static LicenseServerHost FromSetting(string settingFile, TextWriter log)
        {
            var setting = JObject.Parse(File.ReadAllText(settingFile));
            return new LicenseServerHost((string)setting["CheckURL"], (string)setting["ConfirmURL"], log);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = await reader.ReadToEndAsync();
                var path = context.Request.Url.AbsolutePath;
                lock (log)
                    log.WriteLine("licence server: " + path + " " + WebUtility.UrlDecode(body));
                var answer = path == checkPath ? "{\"Result\":\"DoesNotExist\"}" : "";
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var settingFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "License Server.json");
            using (LicenseServerHost.FromSetting(settingFile, Console.Out))
            {
                Console.WriteLine("licence server: listening; press Ctrl+C to stop");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
