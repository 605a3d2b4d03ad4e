namespace DorbeLor.Core.Base
{
    /// <summary>
    /// This class describes tag names for all our base page types in the BaseViewModels folder
    /// </summary>
    public class BaseTags
    {
        /// <summary>
        /// Tag names used when rendering content for the base page types; views and templates must
        /// use these exact strings, so renaming a value breaks matching.
        /// </summary>
        public const string Header = "Header";
        public const string Footer = "Footer";
        public const string ContentHeader = "ContentHeader";
        public const string ContentFooter = "ContentFooter";
        public const string Primary = "Primary";
        public const string Secondary = "Secondary";
        public const string Tertiary = "Tertiary";
        public const string StartPage = "StartPage";
    }
}
