using System.Linq;
using EPiServer.Core;
using EPiServer.Filters;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This filter validates that a page has at least one of the categories contained 
    /// <see cref="Categories">Categories</see> or only the categories specified contained 
    /// <see cref="Categories">Categories</see> based on the <see cref="FilterExpression">FilterExpression</see>
    /// </summary>
    public class FilterCategory : IPageFilter {
        /// <summary>
        /// The filter expression that should be used to filter the categories
        /// </summary>
        public enum FilterExpressionMode {
            /// <summary>
            /// This is the default filter option. The page will pass the filter if for any category contained
            /// on the current page defined by the <see cref="Categories">Categories</see>
            /// </summary>>
            Or,
            /// <summary>
            /// Requires that all categories defined by <see cref="Categories">Categories</see> must exist
            /// on a page for a page to be in the output collection.
            /// </summary>
            And
        }

        #region Properties

        /// <summary>
        /// The category list that the current filter should ensure exists on the page
        /// </summary>
        public CategoryList Categories { get; set; }

        /// <summary>
        /// The filter expression that should be applied in the filtering process
        /// </summary>
        public FilterExpressionMode FilterExpression { get; set; }

        #endregion Properties

        #region Ctor

        /// <summary>
        /// FilterExpression defaults to Or. Categories stays null until set, and And mode reads its
        /// Count, so set it first.
        /// </summary>
        public FilterCategory() { }

        public FilterCategory(CategoryList categoryList) {
            Categories = categoryList;
        }

        #endregion Ctor


        #region Methods

        /// <summary>
        /// Performs $FilterCategories.FilterExpressionMode.And$ logic.
        /// </summary>
        /// <param name="pages"></param>
        public void FilterAllCategories(PageDataCollection pages) {
            for (int i = pages.Count - 1; i >= 0; i--) {
                bool passesExpression = false;
                var categories = pages[i].Category;

                // With an empty Categories list, every page with a non-null category list passes
                // here, since zero matches equals a Count of zero.
                if (categories != null && categories.Count >= Categories.Count) {
                    // A page passes when the matching pairs number Categories.Count, that is, when
                    // it holds every filter category.
                    int count = (from category in categories
                                 from currentCategory in Categories
                                 where category == currentCategory
                                 select category)
                                 .Count();

                    passesExpression = (count == Categories.Count);
                }

                if (!passesExpression) {
                    pages.RemoveAt(i);
                }
            }//next i
        }

        /// <summary>
        /// Performs the filtering via a <see cref='PageDataCollection">PageDataCollection</see>
        /// </summary>
        /// <param name="pages">The collection of <see cref='PageData">PageData</see> to filter</param>
        public void Filter(PageDataCollection pages) {
            // And
            if(FilterExpression == FilterExpressionMode.And) {
                // Backwards, so that removals do not shift indices not yet visited.
                for (int i = pages.Count - 1; i >= 0; i--) {
                    bool passesExpression = false;
                    CategoryList pageCategories = pages[i].Category;

                    // A page with no categories, or with fewer than the filter has, is removed
                    // without counting.
                    if (pageCategories != null && pageCategories.Count > 0 && pageCategories.Count >= Categories.Count) {
                        int count = 0;

                        foreach (int categoryId in pageCategories) {
                            foreach (int currentCategoryId in Categories) {
                                if (categoryId == currentCategoryId) {
                                    count++;
                                }
                            }
                        }

                        // Example: with filter {3, 7}, a page with {3, 7, 9} counts 2 and stays,
                        // while {3, 9} counts 1 and goes. The count > 0 test means an empty
                        // Categories list removes every page.
                        passesExpression = count > 0 && count == Categories.Count;
                    }

                    if (!passesExpression) {
                        pages.RemoveAt(i);
                    }
                }//next i
            } else {
                for (int i = pages.Count - 1; i >= 0; i--) {
                    bool passesExpression = false;
                    CategoryList pageCategories = pages[i].Category;

                    // In Or mode one shared category keeps the page. A page without a category
                    // list is removed, and so is every page when Categories is empty.
                    if (pageCategories != null) {
                        foreach (int categoryId in pageCategories) {
                            foreach (int currentCategory in Categories) {
                                if (categoryId == currentCategory) {
                                    passesExpression = true;
                                }
                            }
                        }
                    }

                    if (!passesExpression) {
                        pages.RemoveAt(i);
                    }
                }//next i
            }
            
                
        }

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
