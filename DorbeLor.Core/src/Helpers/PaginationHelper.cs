using System;
using System.Web;
using DorbeLor.Core.Model;
using EPiServer.Core;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Helper for setting up pagination
    /// </summary>
    public static class PaginationHelper
    {
        /// <summary>
        /// Gets the links used for pagination based on the supplied PageData collection - supports querystring parameters for pagIndex and pageSize
        /// </summary>
        /// <param name="allPages">Page data collection</param>
        /// <param name="defaultPageSize">Default page size</param>
        /// <param name="pageIndexQueryStringKey">Querystring parameter for pageindex (default 'pg')</param>
        /// <param name="pageSizeQueryStringKey">Querystring parameter for pagesize (default 'ps')</param>
        /// <returns>Pagination info with total pages and current PageIndex</returns>
        public static Pagination GetPaginationLinks(PageDataCollection allPages, int defaultPageSize = 10, 
            string pageIndexQueryStringKey = "pg", string pageSizeQueryStringKey = "ps")
        {
            // With a null collection the result keeps these starting values.
            Pagination pr = new Pagination(pageIndexQueryStringKey, 0, 0);

            if (allPages != null)
            {
                int pageIndex, pageSize;
                TryGetValuesFromContext(pageIndexQueryStringKey, pageSizeQueryStringKey, defaultPageSize, out pageIndex, out pageSize);

                //These are the two properties you should be aware of. Do the simple math!
                pr.CurrentPageIndex = pageIndex;
                // Total pages round up. For example, 25 pages at a size of 10 give 3, and an empty
                // collection gives 0. pageSize must be nonzero here, so defaultPageSize must be
                // above 0 when the query string has no valid size.
                pr.TotalPages = (int)Math.Ceiling((decimal)allPages.Count / pageSize);
            }
            return pr;
        }

        /// <summary>
        /// Gets the page size and page index values from the query string using supplied parameters (or defaults 'pg' and 'ps')
        /// </summary>
        /// <param name="pageIndexQueryStringKey">Querystring key for pageindex</param>
        /// <param name="pageSizeQueryStringKey">Querystring key for pagesize</param>
        /// <param name="defaultPageSize">Default page size</param>
        /// <param name="pageIndex">Output param that has pageindex currently</param>
        /// <param name="pageSize">Output param that has page size</param>
        /// <returns>True if HTTP context has been found and variables set; false otherwise</returns>
        public static bool TryGetValuesFromContext(string pageIndexQueryStringKey, string pageSizeQueryStringKey, int defaultPageSize, out int pageIndex, out int pageSize)
        {
            pageIndex = 0;
            pageSize = defaultPageSize;

            if (HttpContext.Current != null)
            {
                string currentPage = HttpContext.Current.Request.QueryString[pageIndexQueryStringKey];
                if (!string.IsNullOrEmpty(currentPage))
                {
                    // A failed parse still sets pageIndex to 0, because TryParse zeroes its out
                    // value. Negative values are passed through unchanged.
                    Int32.TryParse(currentPage, out pageIndex);
                }
                string pageSizeValue = HttpContext.Current.Request.QueryString[pageSizeQueryStringKey];
                if (!string.IsNullOrEmpty(pageSizeValue))
                {
                    int parsedPageSize;
                    // Sizes of zero or below are ignored, and defaultPageSize is kept.
                    if (Int32.TryParse(pageSizeValue, out parsedPageSize) && parsedPageSize > 0)
                    {
                        pageSize = parsedPageSize;
                    }
                }

                // True means a request was present, not that either key was found.
                return true;
            }

            return false;
        }
    }
}
