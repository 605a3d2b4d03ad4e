/*
 * Checks the redirect rule collection's lookup: exact matches that ignore case, prefix matches
 * only for rules that ask for them, and whether a rule redirects at all.
 */
using DorbeLor.Core.Infrastructure.CustomRedirects;
using Xunit;

namespace DorbeLor.Tests
{
    public class CustomRedirectTests
    {
        [Fact]
        public void LookupMatchesExactlyIgnoringCaseAndByPrefixOnlyForMatchStartRules()
        {
            var rules = new CustomRedirectCollection();
            rules.Add(new CustomRedirect("/Old", "/new"));
            rules.Add(new CustomRedirect("/docs", "/library", false, 0, true) { MaintainQuerystring = true, OverrideExisting = true });
            // The expectations below show what the third argument does: /docs, built with false,
            // appends the rest of the path to its target, while /shop, built with true, sends
            // /shop/cart to /store alone.
            rules.Add(new CustomRedirect("/shop", "/store", true, 0, true));

            Assert.Equal("/new", rules.Find("/old").NewUrl);
            Assert.Null(rules.Find("/old/page"));
            var appended = rules.Find("/docs/guide/intro");
            Assert.Equal("/library/guide/intro", appended.NewUrl);
            Assert.True(appended.MaintainQuerystring && appended.OverrideExisting);
            // With true as the second argument, Find gives null for a path that only a prefix rule
            // would match.
            Assert.Null(rules.Find("/docs/guide/intro", true));
            Assert.Equal("/store", rules.Find("/shop/cart").NewUrl);
            Assert.True(rules.Contains("/OLD"));

            rules[0] = new CustomRedirect("/old", "/newer");
            Assert.Equal("/newer", rules.Find("/old").NewUrl);
        }

        [Fact]
        public void RuleRedirectsOnlyWhenItsTargetDiffersFromItsOldUrl()
        {
            Assert.True(new CustomRedirect("/a", "/b").HasRedirectUrl);
            // A target that differs from the old URL only in case, or is empty, counts as no
            // redirect.
            Assert.False(new CustomRedirect("/About", "/about").HasRedirectUrl);
            Assert.False(new CustomRedirect("/a", "").HasRedirectUrl);
        }
    }
}
