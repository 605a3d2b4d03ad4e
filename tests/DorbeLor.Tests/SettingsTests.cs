using System;
using DorbeLor.Core.Helpers;
using Xunit;

namespace DorbeLor.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void TypedReadsParseTheSettingAndFallBackOnMissingOrBadValues()
        {
            Assert.Equal(42, ConfigurationHelper.GetInt("Test.Number"));
            Assert.Equal(7, ConfigurationHelper.GetInt("Test.NotANumber", 7));
            Assert.Equal(42L, ConfigurationHelper.GetLong("Test.Number"));
            Assert.True(ConfigurationHelper.GetBool("Test.Switch"));
            Assert.True(ConfigurationHelper.GetBool("Test.NotASwitch", true));
            Assert.False(ConfigurationHelper.GetBool("Test.Missing"));
            Assert.Equal(new DateTime(2026, 1, 31), ConfigurationHelper.GetDateTime("Test.Date"));
            Assert.Equal(DateTime.MinValue, ConfigurationHelper.GetDateTime("Test.NotANumber"));
            Assert.Equal(TimeSpan.FromMinutes(90), ConfigurationHelper.GetTimeSpan("Test.Span"));
            Assert.Equal("fallback", ConfigurationHelper.GetString("Test.Missing", "fallback"));
        }

        [Fact]
        public void SwitchesDefaultOffAndBadNumbersKeepTheirDefaults()
        {
            Assert.False(Configuration.Core.CustomRedirects.Enabled);
            Assert.False(Configuration.Core.ErrorHandling.CustomErrorsEnabled);
            Assert.False(Configuration.Core.Initialization.AreaTemplateViewEngineEnabled);
            Assert.Equal(800, Configuration.Core.Handlers.PageTypeThumbnailHandler.BrowserWidth);
            Assert.Equal(600, Configuration.Core.Handlers.PageTypeThumbnailHandler.BrowserHeight);
            Assert.Equal("DorbeLor.Core.Infrastructure.Repositories.InMemoryExceptionLogRepository", Configuration.Core.ErrorHandling.ExceptionLogRepositoryTypeName);
        }
    }
}
