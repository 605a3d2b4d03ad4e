using System.ComponentModel.DataAnnotations;
using DorbeLor.Core.Base;
using DorbeLor.Core.Interfaces.Base;
using DorbeLor.Core.Interfaces.ContentInterfaces;
using EPiServer.Core;
using EPiServer.DataAnnotations;

namespace DorbeLor.Core.Base.PageTypes
{
    /// <summary>
    /// Base class for holding properties common to all pages on our website
    /// </summary>
    public class CoreBasePageType : PageData, IMainTitle
    {
        /// <summary>
        /// Ordered first on the Information tab; MainBody on derived content pages uses Order 2 so
        /// the title stays above the body.
        /// </summary>
        [Display(
            Name = "Title",
            Description = "",
            GroupName = BaseTabNames.Content,
            Order = 1
            )]
        public virtual string MainTitle { get; set; }

    }
}
