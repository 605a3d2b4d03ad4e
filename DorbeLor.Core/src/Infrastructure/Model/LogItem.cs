/*
 * Holds one log entry. Both constructors stamp LogDate with local time and set Exception to an
 * empty string. The request constructor also copies the response status code, the raw URL, any
 * referrer and the host part of the request URL, and it skips all of these when the context is
 * null.
 */
using System;
using DorbeLor.Core.Infrastructure.Interfaces.Model;

namespace DorbeLor.Core.Infrastructure.Model
{
    public class LogItem : ILogItem
    {
        public DateTime LogDate{ get; set; }
        public int Priority{ get; set; }
        public string Category{ get; set; }
        public string Message{ get; set; }
        public string Exception{ get; set; }
        public string Host{ get; set; }
        public string Uri{ get; set; }
        public string UrlReferrer{ get; set; }
        public string SourceMethod{ get; set; }
        public int HttpStatusCode{ get; set; }
        
        public LogItem() {
            Exception = string.Empty;
            LogDate = DateTime.Now;
        }

        public LogItem(System.Web.HttpContext context)
        {
            Exception = string.Empty;
            LogDate = DateTime.Now;
            if (context != null)
            {
                HttpStatusCode = context.Response.StatusCode;
                // GetLeftPart(UriPartial.Authority) keeps the scheme, host and any port, and drops
                // the path and query.
                Host = context.Request.Url.GetLeftPart(UriPartial.Authority);
                Uri = context.Request.RawUrl;
                if (context.Request.UrlReferrer != null)
                    UrlReferrer = context.Request.UrlReferrer.AbsoluteUri;
            }          
        }
      
    }
}
