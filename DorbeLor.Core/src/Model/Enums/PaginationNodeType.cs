namespace DorbeLor.Core.Model.Enums
{
    /// <summary>
    /// Enumerates the differnt types of node in a paginated element
    /// </summary>
    public enum PaginationNodeType
    {
        PreviousLink,
        NextLink,
        PageLink,
        CurrentPageLink,
        /// <summary>
        /// Two separator kinds are kept apart so a renderer can draw a gap between page windows
        /// differently from a gap between single links.
        /// </summary>
        WindowSeperator,
        LinkSeperator
    }
}
