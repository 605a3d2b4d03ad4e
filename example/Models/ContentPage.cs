using System.ComponentModel.DataAnnotations;
using DorbeLor.Core.Base;
using DorbeLor.Core.Base.PageTypes;
using DorbeLor.Core.DataAnnotations;
using DorbeLor.Core.Interfaces.ContentInterfaces;

namespace DorbeLor.Example.Models
{
    /// <summary>
    /// The example's one page type: the start page, the sections and the news articles.
    /// </summary>
    [AutoImageThumbnail(typeof(ContentPage))]
    public class ContentPage : CoreBaseContentPageType, IMainShortTitle
    {
        [Display(Name = "Short title", GroupName = BaseTabNames.Content, Order = 3)]
        public virtual string MainShortTitle { get; set; }
    }
}
