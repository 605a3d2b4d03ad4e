/*
 * Reads typed settings through ConfigurationHelper and the Configuration.Core sections inside a
 * new AppDomain. That domain's configuration file is the test assembly's .config. Reader runs in
 * that domain and returns every value in one object array. Each test builds and unloads its own
 * domain and then checks its own slice of the array: the first ten are direct reads with
 * fallbacks, the last four are section values.
 */
using System;
using System.Linq;
using DorbeLor.Core.Helpers;
using Xunit;

namespace DorbeLor.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Reads the settings in an application domain of its own: once System.Web has started in this test
        /// process, Mono answers appSettings from a web configuration that a process outside a web host lacks.
        /// </summary>
        public class Reader : MarshalByRefObject
        {
            /// <summary>
            /// The order of the entries is fixed: the tests split the array with Take(10) and
            /// Skip(10).
            /// </summary>
            public object[] Read()
            {
                return new object[]
                {
                    ConfigurationHelper.GetInt("Test.Number"),
                    ConfigurationHelper.GetInt("Test.NotANumber", 7),
                    ConfigurationHelper.GetLong("Test.Number"),
                    ConfigurationHelper.GetBool("Test.Switch"),
                    ConfigurationHelper.GetBool("Test.NotASwitch", true),
                    ConfigurationHelper.GetBool("Test.Missing"),
                    ConfigurationHelper.GetDateTime("Test.Date"),
                    ConfigurationHelper.GetDateTime("Test.NotANumber"),
                    ConfigurationHelper.GetTimeSpan("Test.Span"),
                    ConfigurationHelper.GetString("Test.Missing", "fallback"),
                    Configuration.Core.CustomRedirects.Enabled,
                    Configuration.Core.Handlers.PageTypeThumbnailHandler.BrowserWidth,
                    Configuration.Core.Handlers.PageTypeThumbnailHandler.BrowserHeight,
                    Configuration.Core.ErrorHandling.ExceptionLogRepositoryTypeName
                };
            }
        }

        private static object[] ReadSettings()
        {
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = typeof(SettingsTests).Assembly.Location + ".config"
            };
            AppDomain domain = AppDomain.CreateDomain("settings", null, setup);
            try
            {
                // Reader derives from MarshalByRefObject, so this returns a proxy and Read
                // executes in the new domain.
                return ((Reader)domain.CreateInstanceAndUnwrap(typeof(Reader).Assembly.FullName, typeof(Reader).FullName)).Read();
            }
            finally
            {
                // Unloading in finally removes the domain even when Read throws.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TypedReadsParseTheSettingAndFallBackOnMissingOrBadValues()
        {
            object[] values = ReadSettings();

            // Bad or missing values give the passed default (7, true) or the type's own (false,
            // DateTime.MinValue).
            Assert.Equal(new object[] { 42, 7, 42L, true, true, false, new DateTime(2026, 1, 31), DateTime.MinValue, TimeSpan.FromMinutes(90), "fallback" }, values.Take(10));
        }

        [Fact]
        public void SwitchesDefaultOffAndBadNumbersKeepTheirDefaults()
        {
            object[] values = ReadSettings();

            // CustomRedirects stays off, and the thumbnail size keeps 800 by 600.
            Assert.Equal(new object[] { false, 800, 600, "DorbeLor.Core.Infrastructure.Repositories.InMemoryExceptionLogRepository" }, values.Skip(10));
        }
    }
}
