/*
 * Adds a row size and row-level class options to the wrapper settings, inheriting the div element
 * and disabled-wrapper defaults.
 */
namespace DorbeLor.Core.Model.TemplateParameters
{
    public class RowSettings : WrapperSettings
    {
        public int ItemsPerRow{ get; set; }
        public string WrapperFirstClass{ get; set; }
        public string WrapperLastClass{ get; set; }
        public string WrapperIndexFormat{ get; set; }
        public string WrapperAlternatingClass{ get; set; }
    }
}
