using DorbeLor.Core.Helpers;
using EPiServer.Configuration;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using DorbeLor.Core.Infrastructure.CustomRedirects;
using System.Collections.Specialized;

namespace DorbeLor.Core.Infrastructure
{
    /// <summary>
    /// Provide implementation for handling HTTP status codes.
    /// </summary>
    public class HttpExceptionHandler
    {
        public string ErrorPage404Url { get; set; }
        public string ErrorPage500Url { get; set; }

        /// <summary>
        /// Only StatusCodeIsException reads this list; HandleStatusCode acts on 404 and 500 alone.
        /// </summary>
        public static readonly List<int> ErrorHttpStatusCodes =
                            new List<int> { (int)HttpStatusCode.BadRequest, (int)HttpStatusCode.NotFound, (int)HttpStatusCode.InternalServerError }; //MVC does not throw exceptions on 403 by default

        public static bool StatusCodeIsException(int statusCode)
        {
            return ErrorHttpStatusCodes.Contains(statusCode);
        }

        public static bool CustomErrorsEnabled
        {
            get
            {
                //Should Custom Errors be used explicitly through redirect rather than just letting CustomErrors handle redirect automatically?
                var config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
                var section = (System.Web.Configuration.CustomErrorsSection)config.GetSection("system.web/customErrors");
                if (section != null)
                {
                    return section.Mode == System.Web.Configuration.CustomErrorsMode.On ||
                            (section.Mode == System.Web.Configuration.CustomErrorsMode.RemoteOnly && IsRemoteUser);
                }
                else
                    return false;
            }
        }

        private static bool IsRemoteUser
        {
            get
            {
                // Needs a current request. Only the literal IPv4 and IPv6 loopback addresses count
                // as local.
                string requestHost = HttpContext.Current.Request.UserHostAddress;
                return requestHost != "127.0.0.1" && requestHost != "::1";
            }
        }

        /// <summary>
        /// A statusCode of -1 means the code is taken from the response.
        /// </summary>
        public void HandleStatusCode(HttpResponse response, int statusCode = -1)
        {
            if (IsUtilOrCmsRequest())
            {
                //do not handle status code error for CMS or Util web requests. This prevents interference with custom
                //Edit-Mode communications.
                return;
            }

            // Error pages are fetched with this marker, so a failing error page is never itself
            // handled and cannot recurse.
            if (HttpContext.Current.Request.QueryString["epi-error-internal"] != null)
            {
                //To avoid possible infinite loop
                //The Error Page should not cause a redirect, so will throw an internal server error on exception within Error Page
                return;
            }

            statusCode = statusCode == -1 ? response.StatusCode : statusCode;

            //custom redirects for 404
            switch(statusCode)
            {
                // A matching custom redirect is tried before the 404 page is written.
                case (int)HttpStatusCode.NotFound:
                    //custom redirects helper
                    if (CustomRedirectHandler.Current.TryRedirect(true)) break;

                    //redirect to error page
                    SetResponse(response, ErrorPage404Url, statusCode);
                    break;
                case (int)HttpStatusCode.InternalServerError:
                    // The 500 page is written only when customErrors applies to this client;
                    // otherwise the response is left untouched.
                    if (CustomErrorsEnabled)
                    {
                        SetResponse(response, ErrorPage500Url, statusCode);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ignores request if the request originates from the Core, which should not be affected by custom errors handling
        /// </summary>
        /// <returns>returns true when request comes from Util or Core (CMS). Otherwise false</returns>
        internal bool IsUtilOrCmsRequest()
        {
            if (HttpContext.Current != null)
            {
                Uri requestUrl = HttpContext.Current.Request.Url;
                Uri uiUrl = Settings.Instance.UIUrl;
                Uri utilUrl = Settings.Instance.UtilUrl;

                //need to cast to lowercase to do comparison
                if (requestUrl.ToString().ToLower().Contains(uiUrl.ToString().TrimStart('~').ToLower()) ||
                    requestUrl.ToString().ToLower().Contains(utilUrl.ToString().TrimStart('~').ToLower()))
                {
                    return true;
                }
            }

            return false;
        }

        public void SetResponse(HttpResponse response, string url, int statusCode)
        {
            // A null or empty url leaves the response untouched.
            if (!string.IsNullOrEmpty(url)) //if error page is set
            {
                //if virtual path (~/) then convert to the site-relative path, which the block below
                //turns into an absolute url
                if (url.StartsWith("~/"))
                {
                    url = VirtualPathUtility.ToAbsolute(url);
                }

                //if url starts with '/' then relative web path so convert to url from current request to enable function
                //and then error code logging on redirect
                if (url.StartsWith("/"))
                {
                    //replace relative path with absolute url
                    EPiServer.UrlBuilder errorPageUrlBuilder = new EPiServer.UrlBuilder(HttpContext.Current.Request.Url);
                    errorPageUrlBuilder.Path = url;

                    //avoid possible infinite loop
                    if (errorPageUrlBuilder.QueryCollection == null) { errorPageUrlBuilder.QueryCollection = new NameValueCollection(); }
                    errorPageUrlBuilder.QueryCollection.Add("epi-error-internal", "true");
                    url = errorPageUrlBuilder.ToString();
                }

                // This body is sent when fetching the page throws.
                string errorPageResponse = "Error Page could not be loaded from " + url;

                try
                {
                    errorPageResponse = DorbeLor.Core.Helpers.ResponseHelper.GetResponseFromUrl(url);
                }
                catch (Exception) { }

                // The error page is fetched server-side and written in place, so the client keeps
                // the original URL but still receives the original status code.
                response.ClearContent();
                response.Write(errorPageResponse);
                response.StatusCode = (int)HttpStatusCode.OK;
                // Stops IIS from replacing this body with its own error page.
                response.TrySkipIisCustomErrors = true;
                response.StatusCode = statusCode;
            }
        }
    }
}
