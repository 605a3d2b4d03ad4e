namespace DorbeLor.Core.Interfaces.ContentInterfaces
{
    /// <summary>
    /// Interfaces for standardized content types
    /// </summary>
    public interface IMainTitle
    {
        /// <summary>
        /// Principal content title
        /// </summary>
        string MainTitle { get; }
    }
}
