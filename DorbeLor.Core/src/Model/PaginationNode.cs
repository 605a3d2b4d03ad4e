/*
 * One pagination item; LinkUrl stays null for separators and unlinked items.
 */
using DorbeLor.Core.Model.Enums;

namespace DorbeLor.Core.Model
{
    public class PaginationNode
    {
        public string Text{ get; set; }
        public PaginationNodeType NodeType{ get; set; }
        public string LinkUrl{ get; set; }

    }
}
