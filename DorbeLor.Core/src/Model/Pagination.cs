/*
 * Builds an ordered list of pagination nodes: an optional previous link, page links and an
 * optional next link. Page indexes are zero-based, and the link text shows the index plus one
 * through PageLinkFormat. A positive MovingWindowSize shows only a window around the current page,
 * with optional fixed windows at the first and last pages set off by WindowSeperatorText;
 * otherwise every page gets a link.
 */
using System;
using System.Collections.Generic;
using System.Web;
using DorbeLor.Core.Model.Enums;
using EPiServer;


namespace DorbeLor.Core.Model
{
    public class Pagination
    {
        public int TotalPages{ get; set; }
        public int CurrentPageIndex{ get; set; }
        public string PageIndexQueryStringKey{ get; set; }
        public bool ShowPageLinks{ get; set; }
        public string PageLinkFormat{ get; set; }
        public string PageLinkSeperatorText{ get; set; }
        public int MovingWindowSize{ get; set; }
        public int LeftLinkWindowSize{ get; set; }
        public int RightLinkWindowSize{ get; set; }
        public string WindowSeperatorText{ get; set; }
        public string PreviousLinkText{ get; set; }
        public bool ShowPreviousLink{ get; set; }
        public bool AutoHidePreviousLink{ get; set; }
        public string NextLinkText{ get; set; }
        public bool ShowNextLink{ get; set; }
        public bool AutoHideNextLink{ get; set; }

        /// <summary>
        /// Window sizes default to zero, so by default every page is listed; PageLinkSeperatorText
        /// defaults to null, so no separators go between page links.
        /// </summary>
        public Pagination(string pageIndexQueryStringKey = "pg", int totalPages = 0, int currentPageIndex = 0)
        {
            PageIndexQueryStringKey = pageIndexQueryStringKey;
            TotalPages = totalPages;
            CurrentPageIndex = currentPageIndex;
            ShowPageLinks = true;
            ShowNextLink = true;
            ShowPreviousLink = true;
            PreviousLinkText = "Previous";
            NextLinkText = "Next";
            PageLinkFormat = "{0}";
            WindowSeperatorText = "...";
        }

        public IEnumerable<PaginationNode> GetLinks()
        {
            var nodes = new List<PaginationNode>();

            if (ShowPreviousLink)
            {
                AddPreviousLink(nodes);
            }

            if (ShowPageLinks)
            {
                if (MovingWindowSize > 0)
                {
                    AddLinkWindow(nodes);
                } else
                {
                    AddPageLinks(nodes, 0, TotalPages);
                }
            }

            if (ShowNextLink)
            {
                AddNextLink(nodes);
            }

            return nodes;
        }

        void AddLinkWindow(List<PaginationNode> nodes)
        {
            // With 20 pages, current index 5 and size 5, start is 5 - 3 + 1 = 3, giving indexes 3
            // to 7 with the current page in the middle. At current 18, start is 16; since 16 + 5 >
            // 20, it moves back to 15 so the window stays full.
            var movingWindowStart = CurrentPageIndex - (int)Math.Ceiling(MovingWindowSize / 2.0) + 1;
            if (movingWindowStart + MovingWindowSize > TotalPages)
            {
                movingWindowStart = TotalPages - MovingWindowSize;
            }

            // Clamps when there are fewer pages than the window: 3 pages and size 5 give a start
            // of -2, clamped to 0, and a count of min(5, 3) = 3.
            movingWindowStart = Math.Max(0, movingWindowStart);
            var movingWindowCount = Math.Min(MovingWindowSize, TotalPages - movingWindowStart);

            if (LeftLinkWindowSize > 0)
            {
                var leftWindowCount = Math.Min(movingWindowStart, LeftLinkWindowSize);

                // When the moving window starts within LeftLinkWindowSize of page 0, the two merge
                // into one run from 0 with no separator. For example, start 2 and left size 3 give
                // leftWindowCount = 2, which equals the start, so the run begins at 0 and the
                // count grows by 2.
                if (leftWindowCount == movingWindowStart)
                {
                    movingWindowStart = 0;
                    movingWindowCount += leftWindowCount;
                } else
                {
                    AddPageLinks(nodes, 0, leftWindowCount);
                    if (!string.IsNullOrEmpty(WindowSeperatorText))
                    {
                        nodes.Add(new PaginationNode
                        {
                            NodeType = PaginationNodeType.WindowSeperator,
                            Text = WindowSeperatorText,
                        });
                    }
                }
            }

            var hasRightLink = false;
            if (RightLinkWindowSize > 0)
            {
                var end = movingWindowStart + movingWindowCount;
                var rightWindowStart = TotalPages - RightLinkWindowSize;
                var rightWindowCount = Math.Min(TotalPages - end, RightLinkWindowSize);

                // If the moving window reaches the right window, it is stretched to end at the
                // last page instead of drawing the right window separately. With 20 pages, right
                // size 2 and a window of 14 to 18, end 19 >= 18 and rightWindowCount = min(1, 2) =
                // 1, so the count becomes 6 and the start becomes 20 - 6 = 14.
                if (end >= rightWindowStart)
                {
                    movingWindowCount += rightWindowCount;
                    movingWindowStart = TotalPages - movingWindowCount;
                } else
                {
                    hasRightLink = true;
                }
            }

            AddPageLinks(nodes, movingWindowStart, movingWindowCount);

            if (hasRightLink)
            {
                if (!string.IsNullOrEmpty(WindowSeperatorText))
                {
                    nodes.Add(new PaginationNode
                    {
                        NodeType = PaginationNodeType.WindowSeperator,
                        Text = WindowSeperatorText,
                    });
                }
                AddPageLinks(nodes, TotalPages - RightLinkWindowSize, RightLinkWindowSize);
            }
        }

        /// <summary>
        /// Emits count consecutive pages. The current index gets a node without a URL, and
        /// separators go between links in this run but not after its last one.
        /// </summary>
        void AddPageLinks(List<PaginationNode> nodes, int startIndex, int count)
        {
            var end = startIndex + count;
            for (var i = startIndex; i < end; i++)
            {
                var linkText = string.Format(PageLinkFormat, i + 1);
                if (i == CurrentPageIndex)
                {
                    nodes.Add(new PaginationNode
                    {
                        Text = linkText,
                        NodeType = PaginationNodeType.CurrentPageLink,
                    });
                } else
                {
                    nodes.Add(new PaginationNode
                    {
                        Text = linkText,
                        NodeType = PaginationNodeType.PageLink,
                        LinkUrl = GetLinkUrl(i),
                    });
                }

                if (!string.IsNullOrEmpty(PageLinkSeperatorText) && i < end - 1)
                {
                    nodes.Add(new PaginationNode
                    {
                        Text = PageLinkSeperatorText,
                        NodeType = PaginationNodeType.LinkSeperator,
                    });
                }
            }
        }

        void AddPreviousLink(List<PaginationNode> nodes)
        {
            // On the first page the previous node has no URL, or is left out when
            // AutoHidePreviousLink is set.
            if (CurrentPageIndex > 0)
            {
                nodes.Add(new PaginationNode
                {
                    Text = PreviousLinkText,
                    NodeType = PaginationNodeType.PreviousLink,
                    LinkUrl = GetLinkUrl(CurrentPageIndex - 1),
                });
            } else if (!AutoHidePreviousLink)
            {
                nodes.Add(new PaginationNode
                {
                    Text = PreviousLinkText,
                    NodeType = PaginationNodeType.PreviousLink,
                });
            }
        }

        void AddNextLink(List<PaginationNode> nodes)
        {
            // The last index is TotalPages - 1. With TotalPages 0 and current index 0, the check 0
            // < -1 fails, so the next node has no URL or is hidden.
            if (CurrentPageIndex < TotalPages - 1)
            {
                nodes.Add(new PaginationNode
                {
                    Text = NextLinkText,
                    NodeType = PaginationNodeType.NextLink,
                    LinkUrl = GetLinkUrl(CurrentPageIndex + 1),
                });
            } else if (!AutoHideNextLink)
            {
                nodes.Add(new PaginationNode
                {
                    Text = NextLinkText,
                    NodeType = PaginationNodeType.NextLink,
                });
            }
        }

        string GetLinkUrl(int pageIndex)
        {
            // Starts from the full current request URL, so other query values are kept and only
            // the page key is set; with no current HttpContext the link is null.
            if (HttpContext.Current != null)
            {
                var uri = new UrlBuilder(HttpContext.Current.Request.Url);
                uri.QueryCollection.Set(PageIndexQueryStringKey, pageIndex.ToString());
                return uri.ToString();
            }
            return null;
        }
    }
}
