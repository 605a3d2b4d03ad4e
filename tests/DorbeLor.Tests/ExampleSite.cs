/*
 * Starts the example site as a child process with bash running example/run, passing a free
 * loopback port in PORT, and blocks until "/" answers 200 OK. The constructor tries once a second
 * and gives up after three minutes or when the script exits. Get and PostBack then send requests
 * to BaseUrl through Send, which never follows redirects and turns error statuses into an Answer
 * holding status, Location and body. ExampleSiteCollection has xUnit create one instance for every
 * test class in the "Example site" collection and dispose it after them, and Dispose sends the
 * script SIGTERM.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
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
            // Climbs from the test output directory to the first ancestor that holds DorbeLor.sln,
            // and that directory is used as the root for example/run, so the solution file must
            // sit above the build output.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "DorbeLor.sln"))) root = Path.GetDirectoryName(root);
            int port = Site.FreePort();
            // Set before the process starts because the polling loop below calls Get, which builds
            // its URLs from BaseUrl.
            BaseUrl = "http://127.0.0.1:" + port;

            // UseShellExecute must be false, or ProcessStartInfo refuses to pass the PORT entry in
            // EnvironmentVariables.
            var startInfo = new ProcessStartInfo("bash", Path.Combine(root, "example", "run")) { UseShellExecute = false };
            startInfo.EnvironmentVariables["PORT"] = port.ToString();
            _run = Process.Start(startInfo);
            // The loop has no end condition: it ends by break on a 200 or by throwing.
            // Thread.Sleep runs only after an attempt that did not break.
            for (DateTime until = DateTime.Now.AddMinutes(3); ; Thread.Sleep(1000))
            {
                try
                {
                    // A refused connection has no response, so Send rethrows its WebException and
                    // it is ignored here. A non-OK status comes back as an Answer and also counts
                    // as not started.
                    if (Get("/").Status == HttpStatusCode.OK) break;
                }
                catch (WebException)
                {
                }
                // Checked after each attempt, so a script that has exited still gets one last
                // request before the throw.
                if (DateTime.Now > until || _run.HasExited) throw new InvalidOperationException("The example site did not start.");
            }
        }

        public string BaseUrl { get; private set; }

        /// <summary>The answer to a GET, without following redirects.</summary>
        public Answer Get(string path)
        {
            return Send((HttpWebRequest)WebRequest.Create(BaseUrl + path));
        }

        public string GetText(string path)
        {
            return Get(path).Body;
        }

        private static Answer Send(HttpWebRequest request)
        {
            // Redirects are left unfollowed so callers can assert on a 3xx status and its Location
            // header.
            request.AllowAutoRedirect = false;
            request.Timeout = 120000;
            HttpWebResponse response;
            try
            {
                // GetResponse throws for 4xx and 5xx statuses. The filter keeps the attached
                // response so error pages come back as Answers. Failures with no response, such as
                // timeouts or refused connections, propagate.
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            // The whole body is read before the response is disposed, so the Answer outlives the
            // connection.
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return new Answer { Status = response.StatusCode, Location = response.Headers["Location"], Body = reader.ReadToEnd() };
            }
        }

        /// <summary>Posts a Web Forms page back (multipart) with its hidden fields, the given fields and an optional file.</summary>
        public Answer PostBack(string path, string[] fields, string fileField = null, string fileContent = null)
        {
            // The page is fetched first so that its hidden fields, named with two underscores and
            // capitals, can be echoed back. The regex only matches inputs whose attributes appear
            // in the order type, name, id, value.
            string page = GetText(path);
            var body = new StringBuilder();
            const string boundary = "----DorbeLorTestBoundary";
            // Values are HTML-decoded because the markup carries them attribute-encoded.
            foreach (Match hidden in Regex.Matches(page, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                body.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, hidden.Groups[1].Value, WebUtility.HtmlDecode(hidden.Groups[2].Value));
            // fields is a flat list of name/value pairs and must have an even length. For example,
            // { "a", "1", "b", "2" } adds two parts, a=1 and b=2.
            for (int i = 0; i < fields.Length; i += 2)
                body.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, fields[i], fields[i + 1]);
            if (fileField != null)
                body.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"upload.json\"\r\nContent-Type: application/json\r\n\r\n{2}\r\n", boundary, fileField, fileContent);
            // The boundary followed by two dashes closes the multipart body.
            body.AppendFormat("--{0}--\r\n", boundary);

            var request = (HttpWebRequest)WebRequest.Create(BaseUrl + path);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
            using (Stream stream = request.GetRequestStream()) stream.Write(bytes, 0, bytes.Length);
            return Send(request);
        }

        public void Dispose()
        {
            // Waits for the kill command itself, then gives the bash process up to 30 seconds to
            // exit.
            Process.Start("kill", "-TERM " + _run.Id).WaitForExit();
            _run.WaitForExit(30000);
        }
    }

    /// <summary>
    /// Location is null when the response has no Location header.
    /// </summary>
    public class Answer
    {
        public HttpStatusCode Status { get; set; }
        public string Location { get; set; }
        public string Body { get; set; }
    }

    [CollectionDefinition("Example site")]
    public class ExampleSiteCollection : ICollectionFixture<ExampleSite>
    {
    }
}
