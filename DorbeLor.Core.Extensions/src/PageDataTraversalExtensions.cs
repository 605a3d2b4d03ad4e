/*
 * Extension methods on PageData that walk the page tree. Child and descendant lists come from
 * IContentRepository, fetched from ServiceLocator on each call. Parent walks move up one
 * ParentLink at a time through the GetPage helper from PageReferenceExtensions. The ancestor
 * searches repeat GetParentPage until it returns null, and sibling lookups take the parent's
 * children and can drop the source page. Each page loaded along a walk is its own repository call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EPiServer;
using EPiServer.Core;
using EPiServer.Framework.Localization;
using EPiServer.ServiceLocation;

namespace DorbeLor.Core.Extensions
{
    public static class PageDataTraversalExtensions
    {
        public static PageDataCollection GetChildren(this PageData page)
        {
            // Wraps the repository's child list in a new PageDataCollection, so callers get a list
            // they can change.
            return new PageDataCollection(ServiceLocator.Current.GetInstance<IContentRepository>().GetChildren<PageData>(page.PageLink));
        }

        /// <summary>
        /// Unlike the overload above, this returns the repository's enumerable as it is, with
        /// children of type T only.
        /// </summary>
        public static IEnumerable<T> GetChildren<T>(this PageData page) where T : PageData
        {
            return ServiceLocator.Current.GetInstance<IContentRepository>().GetChildren<T>(page.PageLink);
        }

        public static PageDataCollection GetAllDescendants(this PageData page)
        {
            // GetDescendents gives references for every level below the page, not loaded pages;
            // each one is loaded separately in the loop.
            var children = ServiceLocator.Current.GetInstance<IContentRepository>().GetDescendents(page.PageLink);

            PageReference pageReference;
            var pageCollection = new PageDataCollection();
            foreach (var contentReference in children)
            {
                pageReference = contentReference.ToPageReference();
                // References that turn out empty are skipped, which keeps null entries out of the
                // collection.
                if (!PageReference.IsNullOrEmpty(pageReference))
                {
                    pageCollection.Add(pageReference.GetPage());
                }
            }

            return pageCollection;
        }

        public static PageData GetParentPage(this PageData rootPage)
        {
            // A null page and a page with an empty ParentLink both give null, which is what ends
            // the upward loops below.
            if (rootPage != null && !PageReference.IsNullOrEmpty(rootPage.ParentLink))
            {
                return rootPage.ParentLink.GetPage();
            }

            return null;
        }

        public static PageDataCollection GetAllParents(this PageData rootPage, PageReference stopPageReference = null)
        {
            PageDataCollection parents = new PageDataCollection();

            PageData currentPageData = rootPage;
            // With no stop reference, the walk ends at the site start page.
            PageReference stopPageRef = PageReference.IsNullOrEmpty(stopPageReference) ? PageReference.StartPage : stopPageReference;

            // The stop test runs on the page just added, so the stop page is in the result and
            // rootPage never is. Example: for C under B under Start, the result is [B, Start]. If
            // the stop page is not an ancestor, the walk goes on until a ParentLink is empty.
            while (currentPageData != null && currentPageData.PageLink != stopPageRef)
            {
                if (!PageReference.IsNullOrEmpty(currentPageData.ParentLink))
                {
                    currentPageData = currentPageData.ParentLink.GetPage();
                    parents.Add(currentPageData);
                }
                else
                {
                    // Without this break the loop would spin forever, because currentPageData
                    // would not change.
                    break;
                }
            }

            return parents;
        }

        public static T FindFirstParentOfType<T>(this PageData rootPage, bool includeRootPage = true) where T : PageData
        {
            PageData currentPageData = rootPage;
            // Starting one level up skips rootPage itself; a null rootPage makes GetParentPage
            // return null, and the method then returns null.
            if (!includeRootPage)
            {
                currentPageData = currentPageData.GetParentPage();
            }

            while (currentPageData != null)
            {
                if (currentPageData is T)
                {
                    // The match is loaded again through the typed GetPage<T> instead of casting
                    // the instance already in hand.
                    return currentPageData.PageLink.GetPage<T>();
                }

                currentPageData = currentPageData.GetParentPage();
            }

            return null;
        }

        public static T FindFirstParentImplementingInterface<T>(this PageData rootPage, bool includeRootPage = true)
        {
            PageData currentPageData = rootPage;
            if (!includeRootPage)
            {
                currentPageData = currentPageData.GetParentPage();
            }

            while (currentPageData != null)
            {
                if (currentPageData.ImplementsInterface(typeof(T)))
                {
                    // The cast goes through object because C# does not allow a direct cast from
                    // PageData to an unconstrained T.
                    return (T)(object)currentPageData;
                }

                currentPageData = currentPageData.GetParentPage();
            }

            // For interface or class types T this is null, the same as the non-generic overload.
            return default(T);
        }

        public static PageData FindFirstParentImplementingInterface(this PageData rootPage, Type interfaceType, bool includeRootPage = true)
        {
            PageData currentPageData = rootPage;
            if (!includeRootPage)
            {
                currentPageData = currentPageData.GetParentPage();
            }

            while (currentPageData != null)
            {
                if (currentPageData.ImplementsInterface(interfaceType))
                {
                    return currentPageData;
                }

                currentPageData = currentPageData.GetParentPage();
            }

            return null;
        }

        public static PageDataCollection GetAllSiblings(this PageData rootPage, bool excludeSourcePage = true)
        {
            // A page directly under the root returns a collection holding only itself, whatever
            // excludeSourcePage says.
            if (rootPage.ParentLink == PageReference.RootPage)
            {
                return new PageDataCollection { rootPage };
            }

            // Expects a non-empty ParentLink, since GetChildren is called on whatever
            // GetParentPage returns.
            var childPages = rootPage.GetParentPage().GetChildren();

            if (excludeSourcePage)
            {
                // Matching is by PageLink, so the source page is dropped even when the child list
                // holds a different instance of it.
                childPages = new PageDataCollection(childPages.Where(s => s.PageLink != rootPage.PageLink));
            }

            return childPages;
        }

        public static PageDataCollection GetSiblings<T>(this PageData rootPage, bool excludeSourcePage = true)
        {
            // OfType<T> works for both page classes and interfaces; Cast<PageData> restores the
            // element type the collection constructor needs.
            return new PageDataCollection(rootPage.GetAllSiblings(excludeSourcePage).OfType<T>().Cast<PageData>());
        }
    }
}
