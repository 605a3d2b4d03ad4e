using System;
using DorbeLor.Core.Helpers;
using EPiServer.Core;
using EPiServer.Filters;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This filter validates that a page has a date property between or equal 
    /// to a certain date defined by the passed enum. The value checked can
    /// also be refined by using the <see cref="PropertyName" />.
    /// </summary>
    public class FilterDate : IPageFilter {
        #region Properties

        /// <summary>
        /// The date provided for validating that a page exists
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// The PageData property to check the Date for (If Empty, uses 'PageData.Created')
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// The filter expression that should be applied in the filtering process
        /// </summary>
        public DateMode DateFilterMode { get; set; }

        #endregion Properties

        #region Ctor

        /// <summary>
        /// Date defaults to DateTime.MinValue and PropertyName to null, so the creation date is
        /// what gets compared.
        /// </summary>
        public FilterDate() { }

        public FilterDate(DateTime date, DateMode dateFilterMode) {
            Date = date;
            DateFilterMode = dateFilterMode;
        }

        #endregion Ctor


        #region Methods

        /// <summary>
        /// Performs the filtering via a <see cref='PageDataCollection">PageDataCollection</see>
        /// </summary>
        /// <param name="pages">The collection of <see cref='PageData">PageData</see> to filter</param>
        public void Filter(PageDataCollection pages) {
            for (int i = pages.Count - 1; i >= 0; i--) {

                // Only the day of the page's value is compared, against Date in full. Date should
                // carry no time of day, or Equal mode removes every page. The comparisons are
                // strict, so LessThan and GreaterThan remove a page on that same day. A mode other
                // than these three removes nothing.
                if ((DateFilterMode == DateMode.LessThan && GetDateFilterProperty(pages[i]).Date >= this.Date)
                 || (DateFilterMode == DateMode.GreaterThan && GetDateFilterProperty(pages[i]).Date <= this.Date)
                 || (DateFilterMode == DateMode.Equal && GetDateFilterProperty(pages[i]).Date != this.Date)) {
                    pages.RemoveAt(i);
                }
            }//next i
        }

        /// <summary>
        /// Retrieves the Date Property of a given PageData based on the <see cref="PropertyName" />.
        /// </summary>
        private DateTime GetDateFilterProperty(PageData p) {
            // An unset name, or a property that yields no value, falls back to Created.
            if(!string.IsNullOrEmpty(this.PropertyName)) {
                DateTime? val = ContentPropertyHelpers.GetDateTimeProperty(p, this.PropertyName, true);

                if (val.HasValue)
                    return val.Value;
            }

            // Property doesn't exist or the name is empty
            return p.Created;
        }//eof method 

        #endregion Methods

        #region IPageFilter Members

        public void Filter(object sender, FilterEventArgs e) {
            this.Filter(e.Pages);
        }

        public bool ShouldFilter(PageData page) {
            throw new System.NotSupportedException();
        }//eof method 

        #endregion IPageFilter Members
    }
}
