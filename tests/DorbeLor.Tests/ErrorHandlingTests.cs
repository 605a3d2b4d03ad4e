/*
 * Exercises the logging provider and the status code check directly, without the example site.
 */
using System;
using System.Linq;
using System.Threading;
using DorbeLor.Core.Infrastructure;
using DorbeLor.Core.Infrastructure.Providers;
using Xunit;

namespace DorbeLor.Tests
{
    public class ErrorHandlingTests
    {
        [Fact]
        public void LoggedExceptionLandsInTheConfiguredRepositoryWithItsRequest()
        {
            // Sets up a current request whose path and query the logged item is expected to carry
            // as its Uri.
            Site.Request("http://localhost/broken/page?x=1");
            var provider = new ExceptionLogProvider();

            provider.LogException(new Exception("outer", new InvalidOperationException("inner failure")));

            var item = provider.GetLogs().Last();
            // The inner exception's message is kept, not the outer one.
            Assert.Equal("inner failure", item.Exception);
            Assert.Equal("ApplicationException", item.Category);
            Assert.Equal("/broken/page?x=1", item.Uri);
            // The source is the method that called LogException, here this test.
            Assert.Equal("DorbeLor.Tests.ErrorHandlingTests.LoggedExceptionLandsInTheConfiguredRepositoryWithItsRequest", item.SourceMethod);
        }

        [Fact]
        public void LogKeepsOnlyTheNewestItemsUpToTheCap()
        {
            int cap = DorbeLor.Configuration.Core.ErrorHandling.MaxLogItems;
            // The cap is static, so it is restored in finally for the other tests.
            DorbeLor.Configuration.Core.ErrorHandling.MaxLogItems = 2;
            try
            {
                var provider = new ExceptionLogProvider();
                foreach (string message in new[] { "first", "second", "third" })
                {
                    provider.LogInformation(message, "Test");
                    // Spaces the dates apart so that ordering by LogDate follows the order of
                    // logging.
                    Thread.Sleep(20);
                }

                Assert.Equal(new[] { "second", "third" }, provider.GetLogs().OrderBy(x => x.LogDate).Select(x => x.Message));
            }
            finally
            {
                DorbeLor.Configuration.Core.ErrorHandling.MaxLogItems = cap;
            }
        }

        [Fact]
        public void OnlyErrorStatusCodesCountAsExceptions()
        {
            // 404 and 500 count as exceptions, while 301 and 403 are expected not to.
            Assert.True(HttpExceptionHandler.StatusCodeIsException(404));
            Assert.True(HttpExceptionHandler.StatusCodeIsException(500));
            Assert.False(HttpExceptionHandler.StatusCodeIsException(301));
            Assert.False(HttpExceptionHandler.StatusCodeIsException(403));
        }
    }
}
