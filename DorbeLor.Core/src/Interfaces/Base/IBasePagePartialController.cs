namespace DorbeLor.Core.Interfaces.Base
{
    /// <summary>
    /// Marks the partial page controllers that BasePagePartialControllerInitializer registers as partial view
    /// templates.
    /// </summary>
    public interface IBasePagePartialController
    {
    }
}
