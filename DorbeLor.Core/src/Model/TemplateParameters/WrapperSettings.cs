/*
 * Holds wrapper rendering options as plain properties. The constructor sets the element to div and
 * DisableWrapperElement to true, so the wrapper stays off until a caller clears it.
 */
namespace DorbeLor.Core.Model.TemplateParameters
{
    public class WrapperSettings
    {
        public string Element{ get; set; }
        public string Class{ get; set; }
        public string AlternatingClass{ get; set; }
        public bool EnableInEditMode{ get; set; }
        public bool DisableWrapperElement{ get; set; }
        public bool ShowWrappeElementInEditMode{ get; set; }
        public string FirstClass{ get; set; }
        public string LastClass{ get; set; }
        public string IndexFormat{ get; set; }

        public WrapperSettings()
        {
            Element = "div";
            DisableWrapperElement = true;
        }
    }
}
