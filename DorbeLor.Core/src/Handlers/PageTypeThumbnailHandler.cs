using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using ContentReference = EPiServer.Core.ContentReference;
using PageData = EPiServer.Core.PageData;
using DataFactory = EPiServer.DataFactory;
using UrlBuilder = EPiServer.UrlBuilder;
using EPiServer;
using EPiServer.DataAbstraction;
using System.Drawing;
using System.Drawing.Imaging;
using DorbeLor.Core.Helpers;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Filters;
using Configuration = DorbeLor.Configuration;
using EPiServer.Security;
using EPiServer.DataAnnotations;
using System.Web.Mvc;
using DorbeLor.Core.DataAnnotations;

namespace DorbeLor.Core.Handlers {
    /// <summary>
    /// This handler is used by the <see cref="AutoImageThumbnailAttribute"/> in order to
    /// provide a generated thumbnail of a page of the requested page type.
    /// </summary>
    public class PageTypeThumbnailHandler : IHttpHandler{
         
        #region Properties

        /// <summary>
        /// Determines whether another instance of the same IHttpHandler, can be used concurrently.
        /// </summary>
        /// 
        /// <returns>
        /// <c>true</c> if the managed object can be shared; otherwise, <c>false</c>.
        ///   </returns>
        public bool IsReusable {
            get {
                return false;
            }
        }
        #endregion Properties
        
        #region Methods

        /// <summary>
        /// Enables creation of reference to URL via AutoImageThumbnailAttribute.
        /// </summary>
        internal static string GetPath(Type type) {
            //Only return the thumbnail if we've enabled thumbnails
            if(Configuration.Core.Handlers.PageTypeThumbnailHandler.Enabled)
            {
                // The path carries "FullName,AssemblyName" so that ProcessRequest can pass it to
                // Type.GetType across assemblies. Type A.B.Article in assembly A.Web gives
                // /DorbeLor/PageTypeThumbnailHandler/A.B.Article,A.Web.ptthumb.
                string output = "/DorbeLor/PageTypeThumbnailHandler/" + type.FullName + "," + type.Assembly.GetName().Name + ".ptthumb";
                if(HttpContext.Current != null)
                {
                    return UrlHelper.GenerateContentUrl("~" + output, new HttpContextWrapper(HttpContext.Current));
                }
                // Without a request there is no application root, so a relative path is returned
                // instead.
                return "../.." + output;
            }
            return "404.jpg";
        }//eof method 


        public void ProcessRequest(HttpContext context) {
            // e.g. /Templates/Thumbnail/Foobar.Page.ptthumb
            string url = context.Request.RawUrl;
            // The last segment must end in an extension. Cutting at the last '.' strips only
            // ".ptthumb" and keeps the dots in the type and assembly names. RawUrl includes any
            // query string, which would end up in this segment.
            string pageTypeName = url.Substring(url.LastIndexOf('/') + 1);

            // e.g. Foobar.Page
            pageTypeName = pageTypeName.Substring(0, pageTypeName.LastIndexOf('.'));

            // An unknown or unloadable name gives null here, and the request ends in 404.
            Type pageType = Type.GetType(pageTypeName);
            if (pageType != null) {
                PageTypeRepository pageTypeRepository = ServiceLocator.Current.GetInstance<PageTypeRepository>();
                PageType pt = pageTypeRepository.Load(pageType);
                if (pt != null) {
                    PageData page = GetFirstPageOfType(pt);
                    if (page != null) {
                        WriteThumbnail(page, context);
                        return ;
                    }
                }
            }
            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
        }//eof method


        private void WriteThumbnail(PageData page, HttpContext context) {
            Bitmap webSiteThumbnail = null;
            int browserWidth = Configuration.Core.Handlers.PageTypeThumbnailHandler.BrowserWidth;
            int browserHeight = Configuration.Core.Handlers.PageTypeThumbnailHandler.BrowserHeight;
            // The page is rendered at the configured browser size, then scaled to a fixed 120x90.
            int outWidth = 120;
            int outHeight = 90;
            // Uses the same scheme, host and port as this request with the page's link as the
            // path, so the capture comes from this site.
            UrlBuilder builder = new UrlBuilder(context.Request.Url);
            builder.Path = page.LinkURL;
            context.Response.ContentType = "image/jpeg";
            webSiteThumbnail = WebPageThumbnail.GetWebSiteThumbnail(builder.ToString(), browserWidth, browserHeight, outWidth, outHeight);
            try
            {
                using (Image thumbnail = webSiteThumbnail.GetThumbnailImage(outWidth, outHeight, null, IntPtr.Zero))
                {
                    thumbnail.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            finally
            {
                webSiteThumbnail.Dispose();
            }
        }//eof method 

        /// <summary>
        /// Here we perform the ordering logic relied upon to
        /// locate a relevant page of the same page.
        /// </summary>
        private static PageData GetFirstPageOfType(PageType pt) {
            // Let's build the filters
            IContentLoader loader = ServiceLocator.Current.GetInstance<IContentLoader>();
            // Pages are looked up in the start page's language, with fallback, from the root down.
            PageData start = loader.Get<PageData>(ContentReference.StartPage);
            string languagebranch = start.LanguageBranch;
            ILanguageSelector languageSelector = LanguageSelector.Fallback(languagebranch, true);
            PropertyCriteriaCollection pageCriteriaCollection = new PropertyCriteriaCollection();
            PropertyCriteria pageTypeCriteria = new PropertyCriteria();
            pageTypeCriteria.Condition = CompareCondition.Equal;
            pageTypeCriteria.Name = "PageTypeID";
            pageTypeCriteria.Type = EPiServer.Core.PropertyDataType.PageType;
            pageTypeCriteria.Value = pt.ID.ToString();
            pageTypeCriteria.Required = true;
            pageCriteriaCollection.Add(pageTypeCriteria);
            PageDataCollection pages = DataFactory.Instance.FindAllPagesWithCriteria(ContentReference.RootPage, pageCriteriaCollection, languagebranch, languageSelector);
            // The most recently saved page of the type is used; the result is null when none
            // exists.
            return pages.OrderByDescending(d => d.Saved).FirstOrDefault();
        }//eof method

        #endregion Methods
    }//eof class 
}//eof namespace 
