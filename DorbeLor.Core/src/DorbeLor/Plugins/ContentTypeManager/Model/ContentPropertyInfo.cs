/*
 * Holds one property definition's id, name, edit caption and type name, plus whether a code model
 * still backs it.
 */
namespace DorbeLor.Plugins.ContentTypeManager.Model
{
    public class ContentPropertyInfo
    {
        public string PropertyName { get; set; }
        public string EditCaption { get; set; }
        public string TypeName { get; set; }
        public bool ExistsOnModel { get; set; }
        public int PropertyDefinitionId { get; set; }
    }
}
