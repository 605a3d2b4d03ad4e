using DorbeLor.Core.Base;
using DorbeLor.Core.Interfaces.Base;
using EPiServer.Core;
using EPiServer.DataAnnotations;

namespace DorbeLor.Core.Base.PropertyBlockTypes
{
    /// <summary>
    /// Base class to support Property Block Types
    /// </summary>
    public class CoreBasePropertyBlockType : BlockData
    { }
}
