using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace DorbeLor.Tests
{
    /// <summary>The example site, started as example/run starts it, on a free port of 127.0.0.1.</summary>
    public sealed class ExampleSite : IDisposable
    {
        private readonly Process _run;

        public ExampleSite()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "DorbeLor.sln"))) root = Path.GetDirectoryName(root);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port;

            var startInfo = new ProcessStartInfo("bash", Path.Combine(root, "example", "run")) { UseShellExecute = false };
            startInfo.EnvironmentVariables["PORT"] = port.ToString();
            _run = Process.Start(startInfo);
            for (DateTime until = DateTime.Now.AddMinutes(3); ; Thread.Sleep(1000))
            {
                try
                {
                    Get("/");
                    break;
                }
                catch (WebException) when (DateTime.Now < until && !_run.HasExited)
                {
                }
            }
        }

        public string BaseUrl { get; private set; }

        /// <summary>The answer to a GET, without following redirects.</summary>
        public HttpWebResponse Get(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(BaseUrl + path);
            request.AllowAutoRedirect = false;
            request.Timeout = 120000;
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                return (HttpWebResponse)e.Response;
            }
        }

        public string GetText(string path)
        {
            using (var reader = new StreamReader(Get(path).GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + _run.Id).WaitForExit();
            _run.WaitForExit(30000);
        }
    }

    [CollectionDefinition("Example site")]
    public class ExampleSiteCollection : ICollectionFixture<ExampleSite>
    {
    }
}
