/*
 * Loads pages from PageReferences through IContentRepository. A null or empty reference gives null
 * without any repository call. The URL helpers build on that load, so an empty reference hands
 * null to the PageData GetExternalUrl and GetHref extensions.
 */
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;

namespace DorbeLor.Core.Extensions
{
    public static class PageReferenceExtensions
    {
        public static PageData GetPage(this PageReference pageReference)
        {
            if (!PageReference.IsNullOrEmpty(pageReference))
            {
                var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
                return contentRepository.Get<PageData>(pageReference);
            }

            return null;
        }

        public static T GetPage<T>(this PageReference pageReference) where T : PageData
        {
            if (!PageReference.IsNullOrEmpty(pageReference))
            {
                var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
                return contentRepository.Get<T>(pageReference);
            }

            return null;
        }

        public static string GetExternalUrl(this PageReference pageReference)
        {
            return pageReference.GetPage().GetExternalUrl();
        }

        public static string GetHref(this PageReference pageReference)
        {
            return pageReference.GetPage().GetHref();
        }
    }
}
