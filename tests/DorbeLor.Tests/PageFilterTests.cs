using System.Linq;
using DorbeLor.Core.Extensions;
using DorbeLor.Core.Filters.PageFilters;
using EPiServer.Core;
using Xunit;

namespace DorbeLor.Tests
{
    public class PageFilterTests
    {
        [Fact]
        public void VisibleInMenuFilterKeepsOnlyMenuPagesOfTheChildren()
        {
            Site.Start();
            var start = Site.Save(new PageData(), ContentReference.RootPage, "Start");
            Site.Save(new PageData(), start.PageLink, "About");
            Site.Save(new PageData { VisibleInMenu = false }, start.PageLink, "Hidden");
            Site.Save(new PageData(), start.PageLink, "Contact");

            var children = start.GetChildren().Filter(new FilterVisibleInMenu());

            Assert.Equal(new[] { "About", "Contact" }, children.Select(p => p.PageName));
        }
    }
}
