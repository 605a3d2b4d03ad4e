using EPiServer.Core;
using EPiServer.Filters;
using DorbeLor.Core.Model;
using DorbeLor.Core.Helpers;
using System;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This class filters the input collection from a starting page intended for pagination.
    /// </summary>
    public class FilterPagination : IPageFilter {

        #region IPageFilter Members

        /// <summary>Query string name of PageIndex</summary>
        public string PageIndexQueryStringKey { get; set; }
        /// <summary>Query string name of PageSize</summary>
        public string PageSizeQueryStringKey { get; set; }
        /// <summary>Default applicable PageSize</summary>
        public int DefaultPageSize { get; set; }
        /// <summary>Generated navigation links for pagination.</summary>
        public Pagination PaginationLinks { get; set; }


        public FilterPagination(int defaultPageSize = 10, string pageIndexQueryStringKey = "pg", string pageSizeQueryStringKey = "ps") : base() {
            this.DefaultPageSize = defaultPageSize;
            this.PageIndexQueryStringKey = pageIndexQueryStringKey;
            this.PageSizeQueryStringKey = pageSizeQueryStringKey;
        }

        /// <summary>
        /// Filters the specified collection to keep only the posts in the range we want to show for the current page.
        /// </summary>
        /// <param name="pages">Collection of pages to filter</param>
        public void Filter(PageDataCollection pages) {
            // Generate the pagination links
            PaginationLinks = PaginationHelper.GetPaginationLinks(pages, DefaultPageSize, PageIndexQueryStringKey, PageSizeQueryStringKey);

            // Get the display values.
            int pageIndex, pageSize;
            // The links above are built from the full list before any trimming. If the index and
            // size cannot be read from the request, the collection is left whole.
            if (PaginationHelper.TryGetValuesFromContext(PageIndexQueryStringKey, PageSizeQueryStringKey, DefaultPageSize, out pageIndex, out pageSize)) {
                // do not remove too many pages.
                int removeCount = Math.Min((pageIndex * pageSize), pages.Count);
                // The index is zero-based: size 10 with index 2 drops the first 20 pages. Capping
                // at Count leaves an empty list when the index is past the end.
                pages.RemoveRange(0, removeCount);

                // Next the tail beyond one page is cut: 25 pages at index 2 with size 10 leave 5.
                while (pages.Count > pageSize)
                    pages.RemoveAt(pages.Count - 1);

            }
        }

        public void Filter(object sender, FilterEventArgs e) {
            Filter(e.Pages);
        }

        public bool ShouldFilter(PageData page) {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
