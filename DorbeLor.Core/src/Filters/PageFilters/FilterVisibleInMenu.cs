using EPiServer.Core;
using EPiServer.Filters;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This filter validates that a page is visible within the menu
    /// </summary>
    public class FilterVisibleInMenu : IPageFilter {
        #region Ctor

        public FilterVisibleInMenu() { }

        #endregion Ctor


        #region Methods

        /// <summary>
        /// Performs the filtering via a <see cref='PageDataCollection">PageDataCollection</see>
        /// </summary>
        /// <param name="pages">The collection of <see cref='PageData">PageData</see> to filter</param>
        public void Filter(PageDataCollection pages) {
            // Walks backwards so removals do not shift indices still to be checked. Only the
            // VisibleInMenu flag decides, not access rights or publish state.
            for (int i = pages.Count - 1; i >= 0; i--) {
                if (!pages[i].VisibleInMenu)
                    pages.RemoveAt(i);
            }//next i
        }

        #endregion Methods

        #region IPageFilter Members

        public void Filter(object sender, FilterEventArgs e) {
            this.Filter(e.Pages);
        }

        /// <summary>
        /// Per-page use is not supported; call Filter on the collection.
        /// </summary>
        public bool ShouldFilter(PageData page) {
            throw new System.NotSupportedException();
        }//eof method 

        #endregion IPageFilter Members
    }
}
