/*
 * Sample enum showing per-member EnumSelectorOption settings: display name, order, and optional
 * hidden, removed or default flags.
 */
using DorbeLor.Core.CustomProperties.EnumSelector;

namespace DorbeLor.Core.CustomProperties.EditorDescriptors
{
    /// <summary>
    /// Example Enum use with EnumSelectorOptionAttribute
    /// </summary>
    public enum ExampleEnum
    {
        /// <summary>
        /// Order runs one above each numeric value (0 has Order 1), so display order is set
        /// independently of the underlying value.
        /// </summary>
        [EnumSelectorOption(DisplayName = "One!", Hidden = true, Order = 1)]
        One = 0,

        [EnumSelectorOption(DisplayName = "Two-", Order = 2)]
        Two = 1,

        [EnumSelectorOption(DisplayName = "Three:", Order = 3, Removed = true)]
        Three = 2,

        [EnumSelectorOption(DisplayName = "Four$", IsDefault = true, Order = 4)]
        Four = 3,

        [EnumSelectorOption(DisplayName = "Five*", Order = 5)]
        Five = 4
    }
}
