using EPiServer.Core;

namespace DorbeLor.Core.Interfaces.ContentInterfaces
{
    /// <summary>
    /// Interfaces for standardized content types
    /// </summary>
    public interface IMainBody
    {
        /// <summary>
        /// Principal content body
        /// </summary>
        XhtmlString MainBody { get; }
    }
}
