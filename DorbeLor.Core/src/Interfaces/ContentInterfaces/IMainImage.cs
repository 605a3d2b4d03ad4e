namespace DorbeLor.Core.Interfaces.ContentInterfaces
{
    /// <summary>
    /// Interfaces for standardized content types
    /// </summary>
    public interface IMainImage
    {
        /// <summary>
        /// Principal content image
        /// </summary>
        string MainImage { get; }
    }
}
