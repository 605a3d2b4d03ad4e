using System.ComponentModel.DataAnnotations;
using DorbeLor.Core.Base;
using DorbeLor.Core.Interfaces.Base;
using DorbeLor.Core.Interfaces.ContentInterfaces;
using EPiServer.Core;
using EPiServer.DataAnnotations;

namespace DorbeLor.Core.Base.PageTypes
{
    /// <summary>
    /// Base class derived from CoreBasePageType that contains an editor view for the content of a page
    /// e.g. Blog post, article
    /// </summary>
    public class CoreBaseContentPageType : CoreBasePageType, IMainBody
    {
        /// <summary>
        /// Order 2 places the body directly after MainTitle (Order 1) on the same Information tab
        /// inherited from CoreBasePageType.
        /// </summary>
        [Display(
            Name = "Main Body",
            Description = "",
            GroupName = BaseTabNames.Content,
            Order = 2
            )]
        public virtual XhtmlString MainBody { get; set; }

    }
}
