using System;
using System.Web.Mvc;
using Configuration = DorbeLor.Configuration;
using System.Web;
using EPiServer.DataAnnotations;

namespace DorbeLor.Core.DataAnnotations {
    /// <summary>
    /// Specifies a URL to show in place of preview image if 
    /// EditorDescriptor is handling the display of the Content Reference.
    /// </summary>
    public class AutoImageUrlAttribute : ImageUrlAttribute{
        /// <summary>
        /// Uses the content type image path when thumbnail handling is enabled.
        /// </summary>
        /// <param name="type">Content type that the Preview Image should be generated for (i.e. PageData.GetType())</param>
        public AutoImageUrlAttribute(Type type)
			: base(GetUrl(type))
        {
        }

		/// <summary>
		/// Gets an absolute URL for type
		/// </summary>
		/// <param name="type">Content type</param>
		/// <returns>URL</returns>
		private static string GetUrl(Type type) {
            if(Configuration.Core.Handlers.PageTypeThumbnailHandler.Enabled)
            {
                // A type named A.B.Article maps to ~/_Episerver/ContentTypeImages/A.B.Article.jpg.
                string url = string.Format("~/_Episerver/ContentTypeImages/{0}.jpg", type.FullName);
                // ToAbsolute needs a request to resolve "~". Without a request, or with thumbnails
                // disabled, the relative "404.jpg" is returned.
                if (HttpContext.Current != null)
                {
                    return VirtualPathUtility.ToAbsolute(url);
                }
            }
            return "404.jpg";
            
        }//eof method 
    }
}
