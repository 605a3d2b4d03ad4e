using System.Web.Mvc;
using EPiServer.Editor;

namespace DorbeLor.Core.Web.Mvc.Html
{
    public static class Helpers
    {
        /// <summary>
        /// True when the current request renders in the CMS edit mode.
        /// </summary>
        public static bool EditMode(HtmlHelper html)
        {
            return EditModeState.IsInEditMode(html.ViewContext.HttpContext);
        }//eof method
    }//eof class
}//eof namespace
