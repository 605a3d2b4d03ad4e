using System.Web;

namespace DorbeLor.Core.Infrastructure.CustomRedirects
{
    /// <summary>
    /// Holds the stored custom redirect rules and answers requests that match them with a 301.
    /// </summary>
    public class CustomRedirectHandler
    {
        private static CustomRedirectHandler _current;
        private readonly CustomRedirectCollection _customRedirects = new CustomRedirectCollection();

        private CustomRedirectHandler()
        {
            foreach (CustomRedirect customRedirect in CustomRedirectsDataStoreHandler.GetCustomRedirects())
            {
                _customRedirects.Add(customRedirect);
            }
        }

        /// <summary>
        /// The rules as stored; loaded again after every change to the store.
        /// </summary>
        public static CustomRedirectHandler Current
        {
            get { return _current ?? (_current = new CustomRedirectHandler()); }
        }

        internal static void Reload()
        {
            _current = new CustomRedirectHandler();
        }

        public CustomRedirectCollection CustomRedirects
        {
            get { return _customRedirects; }
        }

        /// <summary>
        /// Redirects the current request (301) when a rule with a redirect URL matches its path and either
        /// the page was not found, or the rule overrides existing URLs and that is switched on.
        /// </summary>
        public bool TryRedirect(bool notFound)
        {
            if (!Configuration.Core.CustomRedirects.Enabled)
                return false;

            HttpContext context = HttpContext.Current;
            CustomRedirect customRedirect = CustomRedirects.Find(context.Request.Url.AbsolutePath);
            if (customRedirect == null || !customRedirect.HasRedirectUrl
                || !(notFound || (Configuration.Core.CustomRedirects.OverrideExistingUrls && customRedirect.OverrideExisting)))
                return false;

            string newUrl = customRedirect.NewUrl;
            if (customRedirect.MaintainQuerystring)
            {
                newUrl += context.Request.Url.Query;
            }
            context.Response.RedirectPermanent(newUrl, false);
            context.Response.End();
            return true;
        }//eof method

        public void SaveCustomRedirects(string oldUrl, bool matchStart, string newUrl, bool append, bool overrideExisting, bool maintainQuerystring)
        {
            var customRedirect = new CustomRedirect(oldUrl, newUrl, !append, 0, matchStart)
            {
                OverrideExisting = overrideExisting,
                MaintainQuerystring = maintainQuerystring
            };
            new CustomRedirectsDataStoreHandler().SaveCustomRedirect(customRedirect);
        }//eof method
    }//eof class
}//eof namespace
