using System;
using DorbeLor.Core.Helpers;
using System.Web;
using System.Web.Mvc;
using EPiServer.DataAnnotations;
using EPiServer.DataAbstraction;
using DorbeLor.Core.Handlers;

namespace DorbeLor.Core.DataAnnotations {
    /// <summary>
    /// An inherited properties attribute for the Image URL of a
    /// Page Type. It will attempt to locate the specified URL 
    /// based off a URL formatting in the same was as specified
    /// by the <see cref="PageTypeThumbnailHandler"/>.
    /// </summary>
    public class AutoImageThumbnailAttribute : ImageUrlAttribute {
        #region Members

        private const string m_ClassName = "AutoImageThumbnailAttribute";
        private const string m_Unknown = "?";

        #endregion Members


        #region Ctor

        /// <summary>
        /// The URL is fixed when the attribute is constructed, so the Enabled setting and whether a
        /// request is present at that moment decide it.
        /// </summary>
        public AutoImageThumbnailAttribute(Type type) : base(GetUrl(type)) { }

        #endregion Ctor

        private static string GetUrl(Type type) {
            return PageTypeThumbnailHandler.GetPath(type);
        }
    }

}
