using EPiServer.DataAnnotations;
using EPiServer.Shell.ObjectEditing;

namespace DorbeLor.Core.Base
{
    /// <summary>
    /// This class contains a list of the Edit view tab names its tab containing category(s) pages
    /// </summary>
    public class BaseTabNames
    {
        /// <summary>
        /// Dedicated for only categories used on pages
        /// </summary>
        public const string Categories = "Categories";

        /// <summary>
        /// Used to show all the content info of a page
        /// </summary>
        public const string Content = "Information";

        /// <summary>
        /// To show (Publish & Expire) date properties
        /// </summary>
        public const string Scheduling = "Scheduling";

        /// <summary>
        /// Used to show advanced information on our pages for site implementers to amend
        /// </summary>
        public const string Settings = "Advanced";

        /// <summary>
        /// Defines shortcuts (outside of navigation) used on pages
        /// </summary>
        public const string Shortcut = "Shortcut";

        /// <summary>
        /// Used for general site configuration logic
        /// </summary>
        public const string Configuration = "Configuration";

        /// <summary>
        /// SEO Tab name
        /// </summary>
        public const string SearchEngineOptimization = "SEO";
    }
}
