using EPiServer.Core;

namespace DorbeLor.Core.CustomProperties.EnumSelector
{
    /// <summary>
    /// A multi select enum property base class
    /// </summary>
    /// <typeparam name="T">The type of the enum.</typeparam>
    public class PropertyMultiEnumSelectorBase<T> : PropertyEnumSelectorBase<T> where T : struct
    {
        /// <summary>
        /// Gets a control capable of rendering this property as html.
        /// </summary>
        /// <returns>A multi select enum control.</returns>
        public override IPropertyControl CreatePropertyControl()
        {
            // Same storage as the single selector; only the edit control changes, to checkboxes.
            return new MultiEnumSelectorControl<T>();
        }
    }
}
