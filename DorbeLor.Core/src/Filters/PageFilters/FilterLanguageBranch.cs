using System;
using EPiServer.Core;
using EPiServer.Framework.Web;
using EPiServer.Security;
using EPiServer.Web;
using EPiServer;
using DorbeLor.Core.Helpers;
using EPiServer.Filters;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This filter removes the pages that are not in the given language branch.
    /// </summary>
    public class FilterLanguageBranch : IPageFilter {

        #region Properties

        /// <summary>
        /// If set, this is the language branch it filters on, else
        /// defaults to the current page's language branch which is set in the HttpContext.
        /// </summary>
        private string _languageBranch;
        public string LanguageBranch {
            get {
                // The looked-up branch is stored in the field, so later reads keep it. With no
                // branch set, a current page must exist or this throws NullReferenceException.
                // Setting null or empty brings the lookup back.
                if (string.IsNullOrEmpty(_languageBranch)) {
                    _languageBranch = HttpContextHelper.GetCurrentPageFromHttpContext().LanguageBranch;
                }
                return _languageBranch;
            }
            set {
                _languageBranch = value;
            }
        }
        #endregion

        #region IPageFilter Members

        public void Filter(PageDataCollection pages) {
            for (int i = pages.Count - 1; i >= 0; i--) {
                // Plain string comparison, which is ordinal and case-sensitive.
                if (pages[i].LanguageBranch != this.LanguageBranch) {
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
