namespace DorbeLor.Core.Interfaces.ContentInterfaces
{
    /// <summary>
    /// Interfaces for standardized content types
    /// </summary>
    public interface IMainShortTitle
    {
        /// <summary>
        /// Principal content alternate title indendeted for menus and other short form displays
        /// </summary>
        string MainShortTitle { get; }
    }
}
