using System.IO;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Provides utility methods to handle HTTP responses.
    /// </summary>
    public static class ResponseHelper
    {
        /// <summary>
        /// Serves another URL's content within the same response, without a client redirect.
        /// </summary>
        public class TransferResult : ActionResult
        {
            public string Url
            {
                get;
                private set;
            }

            public TransferResult(string url)
            {
                Url = url;
            }

            public override void ExecuteResult(ControllerContext context)
            {
                HttpContext httpContext = HttpContext.Current;
                // The integrated pipeline can rerun the full request pipeline for the new URL.
                // Classic mode cannot, so the path is rewritten and the MVC handler runs in place.
                if (HttpRuntime.UsingIntegratedPipeline)
                {
                    httpContext.Server.TransferRequest(Url);
                }
                else
                {
                    httpContext.RewritePath(Url, false);
                    IHttpHandler httpHandler = new MvcHttpHandler();
                    httpHandler.ProcessRequest(httpContext);
                }
            }
        }

        /// <summary>
        /// Gets a response back from the given URL.
        /// </summary>
        /// <param name="url">Url to get the response from</param>
        /// <returns>A response (usually HTML) from the requested URL.</returns>
        public static string GetResponseFromUrl(string url)
        {
            // The request is synchronous and the whole body is read into memory. Error status
            // codes surface as a WebException from GetResponse.
            WebRequest request = WebRequest.Create(url);
            // The response is closed so that its connection goes back to the pool.
            using (WebResponse response = request.GetResponse())
            {
                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(receiveStream);

                return readStream.ReadToEnd();
            }
        }
    }
}
