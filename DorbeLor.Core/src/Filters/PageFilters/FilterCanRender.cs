using EPiServer.DataAbstraction;
using EPiServer.Core;
using EPiServer.Filters;
using EPiServer.ServiceLocation;
using EPiServer;
using EPiServer.Framework.Web;
using EPiServer.Web;
using System.Web;

namespace DorbeLor.Core.Filters.PageFilters {
    /// <summary>
    /// This filter validates that a  PageData can be rendered 
    /// and then lets the page pass through
    /// </summary>
    public class FilterCanRender : IPageFilter{
		#region Members

		private string m_Tag;

		#endregion Members

		#region Ctor

		public FilterCanRender(string tag = null)
		{
			m_Tag = tag;
		}//eof ctor

		#endregion Ctor

        #region Methods

        public void Filter(PageDataCollection pages)
        {
            // Walks backwards so that RemoveAt never shifts an index still to be visited.
            for (int i = pages.Count - 1; i >= 0; i--)
            {
				if (!CanRender(pages[i]))
                    pages.RemoveAt(i);
            }//next i
        }//eof method

        /// <summary>
		/// Determines whether a template model with the specified content can be rendered
        /// </summary>
		/// <param name="page">The page.</param>
		private bool CanRender(PageData page)
		{
			TemplateResolver resolver = ServiceLocator.Current.GetInstance<TemplateResolver>();
			// HttpContextWrapper throws on a null context, so this filter works only during a
			// request.
			HttpContextWrapper context = new HttpContextWrapper(HttpContext.Current);

			// Only templates of the MvcPartial category with the given tag are considered; a page
			// with none is removed.
			TemplateModel model = resolver.Resolve(context, page.GetOriginalType(), page, TemplateTypeCategories.MvcPartial, m_Tag);

			// If model is null it will not be able to generate as an HTML page for the View and is basically unviewable as is.
			return (model != null);
		}//eof method 

        #endregion Methods

        #region IPageFilter Members

        public void Filter(object sender, FilterEventArgs e)
        {
            this.Filter(e.Pages);
        }

        /// <summary>
        /// Per-page filtering is not supported; call Filter on the whole collection.
        /// </summary>
        public bool ShouldFilter(PageData page)
        {
            throw new System.NotSupportedException();
        }//eof method 

        #endregion IPageFilter Members
    }
}
