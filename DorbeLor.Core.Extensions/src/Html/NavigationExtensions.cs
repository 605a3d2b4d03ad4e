namespace DorbeLor.Core.Extensions.Html
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using DorbeLor.Core.Model;
    using EPiServer;
    using EPiServer.Core;
    using EPiServer.ServiceLocation;
    using EPiServer.Web.Routing;

    /// <summary>
    /// Extensions to make navigation easier.
    /// </summary>
    public static class NavigationExtensions
    {
        /// <summary>
        /// Returns the parent chain (breadcrumb) of the current page.
        /// </summary>
        /// <param name="htmlHelper">HTML helper.</param>
        /// <param name="includeCurrent">True if current page should be included, false otherwise.</param>
        /// <param name="maxParents">The maximum number of parents to return.</param>
        /// <param name="selectedNode"> The optionally specified node to generate links from. </param>
        /// <param name="contentLoader"> 
        ///     Content loader used to retrieve page data.
        ///     This class usually won't be injected into the view.
        ///     By default it will get it from the service locator.
        /// </param>
        /// <param name="displayWhen">Defines whether or not a page should be visible to current user. 
        /// By default it only shows pages which are visible top visitors (nothing to do with read access rights or current authenticated user).</param>
        /// <returns>Links to parents navigation.</returns>
        public static IEnumerable<NavigationLink> GetBreadcrumbNavigation(
            this HtmlHelper htmlHelper,
            bool includeCurrent = false,
            int maxParents = 0,
            IContent selectedNode = null,
            IContentLoader contentLoader = null,
            Func<IContent, bool> displayWhen = null)
        {
            // Each default is only filled when the caller passes null, so tests can inject their
            // own loader and node.
            contentLoader = contentLoader ?? ServiceLocator.Current.GetInstance<IContentLoader>();
            var language = htmlHelper.ViewContext.RequestContext.GetLanguage();
            var languageSelector = LanguageSelector.Fallback(language, true);
            // Without a selected node, the page routed for this request is used.
            selectedNode = selectedNode
                           ?? contentLoader.Get<IContent>(htmlHelper.ViewContext.RequestContext.GetContentLink(), languageSelector);

            // Ancestors the filter turns down are left out of the breadcrumb.
            displayWhen = displayWhen ?? htmlHelper.VisibleToVisitor();

            // Zero means no limit.
            if (maxParents == 0)
            {
                maxParents = int.MaxValue;
            }

            var parentPages = new List<NavigationLink>();
            var parent = selectedNode;
            var index = 0;

            // The loop ends when the walk reaches a node without a parent, so the root itself is
            // never added. At most maxParents links are collected. A selected node that is the
            // root page yields an empty list.
            while (parentPages.Count < maxParents
                   && selectedNode.ContentLink != ContentReference.RootPage
                   && !ContentReference.IsNullOrEmpty(parent.ParentLink))
            {
                // Index 0 is the selected node itself, skipped unless includeCurrent is set; the
                // ancestors above it are shown only when displayWhen allows.
                if (index == 0 ? includeCurrent : displayWhen(parent))
                {
                    // Links are collected from the current page upwards, so the first link added
                    // is the one closest to the current page; it is marked IsLast because it ends
                    // the trail once the list is reversed.
                    parentPages.Add(new NavigationLink
                                    {
                                        IsAncestorOfCurrentPage = true,
                                        Page = parent.GetPage(),
                                        IsCurrentPage = index == 0,
                                        IsLast = parentPages.Count == 0
                                    });
                }

                parent = contentLoader.Get<IContent>(parent.ParentLink, languageSelector); 
                index++;
            }

            // Reversing puts the top ancestor first and the current page last, in reading order.
            parentPages.Reverse();
            return parentPages;
        }

        /// <summary>
        /// Gets the top level navigation.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <returns>The top level naviation item.</returns>
        public static IEnumerable<NavigationLink> GetTopLevelNavigation(this HtmlHelper htmlHelper)
        {
            // Top level means only the direct children of the start page, with the tree depth
            // limited to 1 and no expansion.
            return GetNavigationLinks(htmlHelper, ContentReference.StartPage, false, 1, false);
        }

        /// <summary>
        ///     Gets the navigation links. Includes the root page.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="rootFinderType">Find the root page by matching the specified page type going up the stack from the current page</param>
        /// <param name="expandAll">Build the entire tree at once.</param>
        /// <param name="maxTreeDepth">The maximum tree depth.</param>
        /// <param name="includeRoot">If set to <c>true</c> includes the Root page in the result, otherwise only includes the child pages of the Root page.</param>
        /// <param name="selectedNode"> The optionally specified node to generate links from. </param>
        /// <param name="contentLoader"> 
        ///     Content loader used to retrieve page data.
        ///     This class usually won't be injected into the view.
        ///     By default it will get it from the service locator.
        /// </param>
        /// <param name="displayWhen">
        ///     Defines whether or not a page should be visible to current user. 
        ///     By default it only shows pages which are visible top visitors (nothing to do with read access rights or current authenticated user).
        /// </param>
        /// <returns>The nested navigation links.</returns>
        public static IEnumerable<NavigationLink> GetNavigationLinks(
            this HtmlHelper htmlHelper,
            Type rootFinderType,
            bool expandAll,
            int maxTreeDepth = 0,
            bool includeRoot = false,
            IContent selectedNode = null,
            IContentLoader contentLoader = null,
            Func<IContent, bool> displayWhen = null)
        {
            contentLoader = contentLoader ?? ServiceLocator.Current.GetInstance<IContentLoader>();
            var language = htmlHelper.ViewContext.RequestContext.GetLanguage();
            var languageSelector = LanguageSelector.Fallback(language, true);
            selectedNode = selectedNode
                           ?? contentLoader.Get<IContent>(htmlHelper.ViewContext.RequestContext.GetContentLink(), languageSelector);

            // If no ancestor of the current page implements rootFinderType, the start page becomes
            // the root.
            var root =
                selectedNode.GetPage()
                    .FindFirstParentImplementingInterface(rootFinderType, true)
                ?? ContentReference.StartPage.GetPage();

            return GetNavigationLinks(htmlHelper, root.PageLink, includeRoot, maxTreeDepth, expandAll, selectedNode, contentLoader, displayWhen);
        }

        /// <summary>
        /// Gets the nested navigation links.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="root">The root page.</param>
        /// <param name="includeRoot">If set to <c>true</c> includes the Root page in the result, otherwise only includes the child pages of the Root page.</param>
        /// <param name="maxTreeDepth">The maximum tree depth.</param>
        /// <param name="expandAll">Build the entire tree at once.</param>
        /// <param name="selectedNode"> The optionally specified node to generate links from. </param>
        /// <param name="contentLoader"> 
        ///     Content loader used to retrieve page data.
        ///     This class usually won't be injected into the view.
        ///     By default it will get it from the service locator.
        /// </param>
        /// <param name="displayWhen">
        ///     Defines whether or not a page should be visible to current user. 
        ///     By default it only shows pages which are visible top visitors (nothing to do with read access rights or current authenticated user).
        /// </param>
        /// <returns>The nested navigation links.</returns>
        public static IEnumerable<NavigationLink> GetNavigationLinks(
            this HtmlHelper htmlHelper,
            PageReference root,
            bool includeRoot,
            int maxTreeDepth,
            bool expandAll,
            IContent selectedNode = null,
            IContentLoader contentLoader = null,
            Func<IContent, bool> displayWhen = null)
        {
            contentLoader = contentLoader ?? ServiceLocator.Current.GetInstance<IContentLoader>();
            var language = htmlHelper.ViewContext.RequestContext.GetLanguage();
            var languageSelector = LanguageSelector.Fallback(language, true);
            selectedNode = selectedNode
                           ?? contentLoader.Get<IContent>(htmlHelper.ViewContext.RequestContext.GetContentLink(), languageSelector);

            displayWhen = displayWhen ?? htmlHelper.VisibleToVisitor();

            // Zero means no depth limit.
            if (maxTreeDepth == 0)
            {
                maxTreeDepth = int.MaxValue;
            }

            var treeLinks = GetTreeLinks(root, maxTreeDepth, expandAll, selectedNode, contentLoader, displayWhen, language, languageSelector);
            // With includeRoot the single root link is returned, with its children nested inside
            // it; otherwise the root's children are returned.
            return includeRoot ? new List<NavigationLink> { treeLinks } : treeLinks.ChildNavigationLinks;
        }

        /// <summary>
        /// Gets the tree links.
        /// </summary>
        /// <param name="root">The root page.</param>
        /// <param name="maxTreeDepth">The maximum tree depth.</param>
        /// <param name="expandAll">if set to <c>true</c> [expand all].</param>
        /// <param name="selectedNode">The selected node.</param>
        /// <param name="contentLoader">
        /// The content loader.
        /// </param>
        /// <param name="displayWhen">The filter.</param>
        /// <param name="languageName">The language name.</param>
        /// <param name="languageSelector">The language selector.</param>
        /// <returns>The tree links.</returns>
        private static NavigationLink GetTreeLinks(
            PageReference root,
            int maxTreeDepth,
            bool expandAll,
            IContent selectedNode,
            IContentLoader contentLoader,
            Func<IContent, bool> displayWhen,
            string languageName,
            ILanguageSelector languageSelector)
        {
            var rootPage = contentLoader.Get<PageData>(root, languageSelector);
            // This sequence is lazy, so each IsDescendant call walks the content tree again and
            // reloads the ancestors.
            var ancestors = contentLoader.GetSelfAndAncestors(rootPage, selectedNode, languageName);
            var navigationLink = new NavigationLink
                                 {
                                     Index = 0,
                                     Page = rootPage,
                                     TreeDepth = 0,
                                     IsCurrentPage = selectedNode.ContentLink == root
                                 };

            AddChildLinksRecursive(
                contentLoader,
                languageSelector,
                navigationLink,
                1,
                maxTreeDepth,
                expandAll,
                selectedNode,
                ancestors,
                displayWhen);

            return navigationLink;
        }

        /// <summary>
        /// Recursively add navigation links.
        /// </summary>
        /// <param name="contentLoader">
        /// The content loader.
        /// </param>
        /// <param name="languageSelector">
        /// The language selector.
        /// </param>
        /// <param name="parentLink">The parent link.</param>
        /// <param name="currentTreeDepth">The current tree depth.</param>
        /// <param name="maxTreeDepth">The maximum tree depth.</param>
        /// <param name="expandAll">if set to <c>true</c> expands all nodes.</param>
        /// <param name="selectedNode">The selected node.</param>
        /// <param name="ancestors">The ancestors.</param>
        /// <param name="filter">The filter.</param>
        private static void AddChildLinksRecursive(
            IContentLoader contentLoader,
            ILanguageSelector languageSelector,
            NavigationLink parentLink,
            int currentTreeDepth,
            int maxTreeDepth,
            bool expandAll,
            IContent selectedNode,
            IEnumerable<IContent> ancestors,
            Func<IContent, bool> filter)
        {
            // Depth counts from 1 for the root's children; for example, maxTreeDepth 1 loads the
            // children of the root only.
            if (currentTreeDepth <= maxTreeDepth)
            {
                var children = contentLoader.GetChildren<PageData>(parentLink.Page.PageLink, languageSelector);
                if (children != null && children.Any())
                {
                    var i = 0;
                    foreach (var page in children)
                    {
                        // A page rejected by the filter is skipped together with its whole
                        // subtree.
                        if (filter(page))
                        {
                            var link = new NavigationLink
                                       {
                                           Index = i,
                                           Page = page,
                                           TreeDepth = currentTreeDepth,
                                           IsCurrentPage = selectedNode.ContentLink == page.PageLink,
                                           IsAncestorOfCurrentPage = IsDescendant(ancestors, page.PageLink)
                                       };

                            // Without expandAll, only the children of the current page or of its
                            // ancestors are attached; other branches stay collapsed. Recursion
                            // still runs for links that are not attached, so their subtrees are
                            // loaded and then discarded.
                            if (expandAll || IsDescendant(ancestors, page.ParentLink))
                            {
                                parentLink.ChildNavigationLinks.Add(link);
                            }

                            AddChildLinksRecursive(
                                contentLoader,
                                languageSelector,
                                link,
                                currentTreeDepth + 1,
                                maxTreeDepth,
                                expandAll,
                                selectedNode,
                                ancestors,
                                filter);
                        }

                        i++;
                    }

                    // IsLast marks the last attached child, not the last child in the source list.
                    if (parentLink.HasChildNavigationLinks)
                    {
                        parentLink.ChildNavigationLinks.Last().IsLast = true;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is descendant] [the specified ancestors].
        /// </summary>
        /// <param name="ancestors">The ancestors.</param>
        /// <param name="contentLink">The content link.</param>
        /// <returns>
        ///   <c>true</c> if [is descendant] [the specified ancestors]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsDescendant(IEnumerable<IContent> ancestors, ContentReference contentLink)
        {
            // Compares with ==, so a differing work ID makes two references count as different.
            return ancestors != null && ancestors.Any(x => x.ContentLink == contentLink);
        }
    }
}
