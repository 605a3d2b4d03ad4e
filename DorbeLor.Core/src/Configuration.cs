using DorbeLor.Core.Handlers;
using DorbeLor.Core.Helpers;
using DorbeLor.Core.Infrastructure.Repositories;

namespace DorbeLor
{
    /// <summary>
    /// Every switch below is a static field read once, when its class is first touched, so changing
    /// a setting needs an application restart to apply.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// Each key falls back to the given default when the setting is absent, so most features
        /// stay off unless switched on.
        /// </summary>
        public static class Core
        {
            /// <summary>
            /// Settings for our Editor Descriptors
            /// </summary>
            public static class EditorDescriptors
            {
                /// <summary>
                /// Property to hide the readonly Category Property on all pages
                /// </summary>
                public static bool CategoryPropertyHidden = ConfigurationHelper.GetBool(
                    "DorbeLor.Core.EditorDescriptors.CategoryPropertyHidden", false);
            }

            public static class ErrorHandling
            {
                /// <summary>
                /// Defaults to false, so custom error handling stays off unless the setting is
                /// present.
                /// </summary>
                public static bool CustomErrorsEnabled = ConfigurationHelper.GetBool(
                    "DorbeLor.Core.ErrorHandling.CustomErrorsEnabled", false);

                /// <summary>
                /// Defaults to 0 when the setting is missing.
                /// </summary>
                public static int MaxLogItems = ConfigurationHelper.GetInt(
                    "DorbeLor.Core.ErrorHandling.MaxLogItems", 0);

                public static bool LogHttpExceptions = ConfigurationHelper.GetBool(
                    "DorbeLor.Core.ErrorHandling.LogHttpExceptions", false);

                public static bool LogExceptions = ConfigurationHelper.GetBool(
                    "DorbeLor.Core.ErrorHandling.LogExceptions", false);

                /// <summary>
                /// Holds a type name as a string; the default is the full name of
                /// InMemoryExceptionLogRepository, so a configured value must also be a full type
                /// name.
                /// </summary>
                public static string ExceptionLogRepositoryTypeName = ConfigurationHelper.GetString(
                    "DorbeLor.Core.ErrorHandling.ExceptionLogRepositoryTypeName",
                    typeof (InMemoryExceptionLogRepository).FullName);
            }

            /// <summary>
            /// Initialization for all our Initializable Modules
            /// </summary>
            public static class Initialization
            {
                /// <summary>
                /// Enable Area Template View Engine
                /// </summary>
                public static bool AreaTemplateViewEngineEnabled = ConfigurationHelper.GetBool(
                    "DorbeLor.Core.Initialization.AreaTemplateViewEngineEnabled", false);

				/// <summary>
				/// Enable Base Page Partial Controller module initializer
				/// </summary>
				public static bool BasePagePartialControllerInitializerEnabled = ConfigurationHelper.GetBool(
					"DorbeLor.Core.Initialization.BasePagePartialControllerInitializerEnabled", false);
			}

            /// <summary>
            /// Settings for our plugins
            /// </summary>
            public static class Plugins
            {
                /// <summary>
                /// Settings related to RenameNewContentOnSave plugin which set a readable name
                /// for newly created content
                /// </summary>
                public static class RenameNewContentOnSave
                {
                    /// <summary>
                    /// Off by default; the plugin only renames new content when this setting is
                    /// true.
                    /// </summary>
                    public static bool Enabled =
                        ConfigurationHelper.GetBool(
                            "DorbeLor.Core.Plugins.RenameNewContentOnSave.Enabled", false);
                }

                /// <summary>
                /// Settings related to TrimContentNameOnPublish plugin which trims the Content Name
                /// when a page is published
                /// </summary>
                public static class TrimContentNameOnPublish
                {
                    /// <summary>
                    /// Off by default; names are only trimmed on publish when this setting is true.
                    /// </summary>
                    public static bool Enabled =
                        ConfigurationHelper.GetBool(
                            "DorbeLor.Core.Plugins.TrimContentNameOnPublish.Enabled", false);
                }
            }

            /// <summary>
            /// Settings for our http handlers
            /// </summary>
            public static class Handlers
            {
                public static class PageTypeThumbnailHandler
                {
                    public static bool Enabled =
                        ConfigurationHelper.GetBool(
                            "DorbeLor.Core.Handlers.PageTypeThumbnailHandler.Enabled", false);

                    /// <summary>
                    /// Defaults to 800 by 600 together with BrowserHeight when neither setting is
                    /// given.
                    /// </summary>
                    public static int BrowserWidth =
                        ConfigurationHelper.GetInt(
                            "DorbeLor.Core.Handlers.PageTypeThumbnailHandler.BrowserWidth", 800);

                    public static int BrowserHeight =
                        ConfigurationHelper.GetInt(
                            "DorbeLor.Core.Handlers.PageTypeThumbnailHandler.BrowserHeight", 600);
                }
            }

            /// <summary>
            /// Set custom redirect Urls via the Edit Admin view where IParent
            /// </summary>
            public static class CustomRedirects
            {
                /// <summary>
                /// Both redirect switches default to false when the setting is absent.
                /// </summary>
                public static bool Enabled = ConfigurationHelper.GetBool(
                    "DorbeLor.Core.CustomRedirects.Enabled", false);

                public static bool OverrideExistingUrls = ConfigurationHelper.GetBool(
                    "DorbeLor.Core.CustomRedirects.OverrideExistingUrls", false);
            }
        }

        public static class CustomDisplayTemplates
        {
            /// <summary>
            /// Both content area switches live outside Core, so their keys have no Core prefix in
            /// the class path but still start with "DorbeLor.Core".
            /// </summary>
            public static bool ContentAreaEnabled = ConfigurationHelper.GetBool(
                                "DorbeLor.Core.CustomDisplayTemplates.ContentAreaEnabled",
                                false);

            public static bool ContentAreaCatchErrorsEnabled = ConfigurationHelper.GetBool(
                                "DorbeLor.Core.CustomDisplayTemplates.ContentAreaCatchErrorsEnabled",
                                false);
        }
    }
}
