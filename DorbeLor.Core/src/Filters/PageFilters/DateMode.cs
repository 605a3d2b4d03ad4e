namespace DorbeLor.Core.Filters.PageFilters
{
    /// <summary>
    /// used by the page filters to determine logical direction for date filter behavior
    /// </summary>
    public enum DateMode
    {
        /// <summary>
        /// No member is given an explicit value, so reordering these changes their stored numbers.
        /// </summary>
        LessThan,
        Equal,
        GreaterThan
    }
}
