using System;
using EPiServer.Core;
using EPiServer.Filters;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This filter randomizes the pages
    /// </summary>
    public class FilterRandom : IPageFilter {
        #region Ctor

        public FilterRandom() { }

        #endregion Ctor


        #region IPageFilter Members

        /// <summary>
        /// Randomize the pages
        /// </summary>
        /// <param name="pages"></param>
        public void Filter(PageDataCollection pages) {
            // A new Random per call is seeded from the clock, so calls made in quick succession
            // can give the same order.
            Random random = new Random();
            // since we are inserting, we do not want to use count as it 
            // will change
            int max_count = pages.Count - 1;

            // Note that i is incremental as we want to insert at the 
            // position we are pulling the value from.
            for (int i = 0, rand; i <= max_count; i++) {
                // select the random index among the pages not yet placed, so every order is
                // equally likely
                rand = random.Next(i, max_count + 1);

                // switch the values at each location
                var page = pages[rand];
                // This moves rather than swaps: the page is taken out and reinserted at i, so
                // Count and max_count stay in step. Empty and single-page lists come through
                // unchanged.
                pages.RemoveAt(rand);
                pages.Insert(i, page);
            }//next i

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
