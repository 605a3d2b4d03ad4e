/*
 * A node in a page navigation tree: it wraps a page and links to its parent and children, with its
 * depth, its position among siblings and flags for the current page and its ancestors. Only
 * IsFirst and HasChildNavigationLinks are computed; the builder of the tree sets the rest.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;


namespace DorbeLor.Core.Model
{
    public class NavigationLink
    {
        public NavigationLink()
        {
            ChildNavigationLinks = new List<NavigationLink>();
        }

        public virtual int TreeDepth{ get; set; }
        public virtual int Index{ get; set; }

        /// <summary>
        /// Index is taken as zero-based; IsLast has no such link to Index and must be set by the
        /// caller.
        /// </summary>
        public virtual bool IsFirst
        {
            get
            {
                return Index == 0;
            }
        }

        public virtual bool IsLast{ get; set; }
        public virtual PageData Page{ get; set; }
        public virtual List<NavigationLink> ChildNavigationLinks{ get; private set; }
        public virtual NavigationLink ParentNavigationLink{ get; set; }
        public virtual bool IsCurrentPage{ get; set; }
        public virtual bool IsAncestorOfCurrentPage{ get; set; }

        public virtual bool HasChildNavigationLinks
        {
            get
            {
                return ChildNavigationLinks != null && ChildNavigationLinks.Any();
            }
        }
    }
}
