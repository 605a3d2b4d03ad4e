/*
 * Turns EPiServer Url values into pages or hrefs. GetHref first tries to read the Url as a
 * permanent page link and, if that gives a page, returns the page's href. Otherwise it returns the
 * URL text, resolving '~' paths against the current HTTP request when there is one. GetPage and
 * the public TryParseToPageData both end in the internal string overload. That overload maps the
 * link's GUID to a page reference, loads the page and turns any exception into false.
 */
using System;

using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;

namespace DorbeLor.Core.Extensions
{
    public static class UrlExtensions
    {
        public static string GetHref(this Url url)
        {
            if (url != null)
            {
                PageData page = url.GetPage();
                if (page != null)
                {
                    // INTERNAL LINK
                    return page.GetHref();
                }
                else
                {
                    string urlString = url.ToString();

                    // IF THE PATH STARTS WITH '~' - RESOLVE IT TO THE APPLICATION PATH
                    if (urlString[0] == '~' && System.Web.HttpContext.Current != null)
                    {
                        return System.Web.Mvc.UrlHelper.GenerateContentUrl(urlString, new System.Web.HttpContextWrapper(System.Web.HttpContext.Current));
                    }
                    else
                    {
                        return urlString;
                    }
                }
            }

            return null;
        }

        public static PageData GetPage(this Url url)
        {
            PageData pageData = null;

            // The bool result is ignored; pageData is null on any failure because the parser sets
            // result to null first.
            TryParseToPageData(url, out pageData);
            
            return pageData;
        }

        public static bool TryParseToPageData(this Url url, out PageData result)
        {
            if (url != null)
            {
                // A null languageBranch picks the repository Get that takes no LanguageSelector.
                return TryParseToPageData(url.ToString(), out result, null);
            }

            result = null;
            return false;
        }

        internal static bool TryParseToPageData(string url, out PageData result, string languageBranch)
        {
            result = null;
            Guid pageGuid = EPiServer.Web.PermanentLinkUtility.GetGuid(url);
            // A string without a permanent-link GUID fails here, before any repository call.
            if (pageGuid == Guid.Empty)
            {
                return false;
            }

            try
            {
                PageReference pageRef = EPiServer.Web.PermanentLinkUtility.FindPageReference(pageGuid);
                IContentRepository repo = ServiceLocator.Current.GetInstance<IContentRepository>();
                if (languageBranch != null)
                {
                    result = repo.Get<PageData>(pageRef, new LanguageSelector(languageBranch));
                    // Only the language-branch load is checked for null; both loads report an
                    // exception through the catch below.
                    if (result == null)
                    {
                        return false;
                    }
                }
                else
                {
                    result = repo.Get<PageData>(pageRef);
                }

                return true;
            }
            catch (Exception)
            {
                // If the lookup or load throws, result keeps the null set at the start, so callers
                // never see a partial value.
                return false;
            }
        }
    }
}
