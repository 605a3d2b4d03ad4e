using EPiServer.Core;
using EPiServer.Filters;
using DorbeLor.Core.Helpers;
using System;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This filter removes the current page from the collection
    /// </summary>
    public class FilterExcludeCurrentPage : IPageFilter {

        #region IPageFilter Members

        /// <summary>
        /// Removes the current page from the specified collection.
        /// </summary>
        /// <param name="pages">Collection of pages to filter</param>
        public void Filter(PageDataCollection pages) {
            // Get the current page
            PageData currentPage = HttpContextHelper.GetCurrentPageFromHttpContext();
            // Outside a page request no current page is found, and the collection is left
            // unchanged.
            if (currentPage == null) {
                return;
            }

            for (int i = pages.Count - 1; i >= 0; i--) {
                // Every entry with the current page's link is removed, not just the first; walking
                // backwards keeps the indices valid.
                if (currentPage.PageLink == pages[i].PageLink) {
                    pages.RemoveAt(i);
                }
            }

        }

        public void Filter(object sender, FilterEventArgs e) {
            Filter(e.Pages);
        }

        public bool ShouldFilter(PageData page) {
            throw new NotSupportedException();
        }
        #endregion
    }
}
