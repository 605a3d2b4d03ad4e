// A stand-in for EPiServer CMS (the host): content references, pages and their collections, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EPiServer.DataAbstraction;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Routing;

namespace EPiServer.Core
{
    public interface IContentData { }

    public interface IContent
    {
        string Name { get; set; }
        ContentReference ContentLink { get; }
        ContentReference ParentLink { get; }
    }

    public interface ILanguageSelector { }

    public interface IPropertyControl { }

    public class ContentReference
    {
        protected ContentReference(int id) : this(id, 0) { }

        protected ContentReference(int id, int workId)
        {
            ID = id;
            WorkID = workId;
        }

        public int ID { get; private set; }

        /// <summary>The version; 0 points at the published version.</summary>
        public int WorkID { get; private set; }

        public static PageReference StartPage { get; set; }
        public static PageReference RootPage { get; set; }
        public static PageReference WasteBasket { get; set; }

        public static bool IsNullOrEmpty(ContentReference contentLink)
        {
            return (object)contentLink == null || contentLink.ID == 0;
        }

        public bool CompareToIgnoreWorkID(ContentReference contentReference)
        {
            return (object)contentReference != null && contentReference.ID == ID;
        }

        public PageReference ToPageReference()
        {
            return this as PageReference ?? new PageReference(ID, WorkID);
        }

        public static bool operator ==(ContentReference a, ContentReference b)
        {
            // Equality here compares only ID and WorkID, whereas EPiServer's ContentReference also
            // compares the provider name.
            if ((object)a == null || (object)b == null) return (object)a == (object)b;
            return a.ID == b.ID && a.WorkID == b.WorkID;
        }

        public static bool operator !=(ContentReference a, ContentReference b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj as ContentReference;
        }

        public override int GetHashCode()
        {
            return ID * 397 ^ WorkID;
        }

        public override string ToString()
        {
            return WorkID == 0 ? ID.ToString() : ID + "_" + WorkID;
        }
    }

    public class PageReference : ContentReference
    {
        public PageReference(int pageID) : base(pageID) { }

        public PageReference(int pageID, int workID) : base(pageID, workID) { }
    }

    public class LanguageSelector : ILanguageSelector
    {
        public LanguageSelector(string languageBranch) : this(languageBranch, false) { }

        private LanguageSelector(string languageBranch, bool allowFallback)
        {
            LanguageBranch = languageBranch;
            AllowFallback = allowFallback;
        }

        /// <summary>The branch asked for; null means the content's master language.</summary>
        public string LanguageBranch { get; private set; }
        public bool AllowFallback { get; private set; }

        public static ILanguageSelector Fallback(string languageBranch, bool allowFallback)
        {
            return new LanguageSelector(languageBranch, allowFallback);
        }

        /// <summary>The language of the routed request, or the master language outside one.</summary>
        public static ILanguageSelector AutoDetect(bool allowFallback)
        {
            var context = System.Web.HttpContext.Current;
            string language = context != null && context.Request.RequestContext != null
                ? context.Request.RequestContext.GetLanguage()
                : null;
            return new LanguageSelector(language, allowFallback);
        }
    }

    public enum PagePublishedStatus
    {
        PublishedIgnoreStopPublish,
        Published
    }

    public class CategoryList : List<int>
    {
    }

    public class XhtmlString
    {
        private readonly string _html;

        public XhtmlString(string html)
        {
            _html = html ?? string.Empty;
        }

        public override string ToString()
        {
            return _html;
        }
    }

    public class ContentArea
    {
        private readonly List<IContent> _items;

        public ContentArea(IEnumerable<IContent> items)
        {
            _items = items.ToList();
        }

        public IEnumerable<IContent> Contents
        {
            get { return _items; }
        }

        /// <summary>The items that are published and that the current user may read.</summary>
        public IEnumerable<IContent> FilteredContents
        {
            get
            {
                var context = System.Web.HttpContext.Current;
                var user = context != null ? context.User : null;
                // Only PageData items pass in this stub, so blocks and other content are always
                // dropped, unlike EPiServer, which keeps them too.
                return _items.OfType<PageData>()
                    .Where(p => p.CheckPublishedStatus(PagePublishedStatus.PublishedIgnoreStopPublish)
                             && p.GetSecurityDescriptor().HasAccess(user, AccessLevel.Read))
                    .Cast<IContent>();
            }
        }
    }

    public class PageData : IContent, IContentData
    {
        private Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private AccessControlList _acl = new AccessControlList();

        public PageData()
        {
            VisibleInMenu = true;
        }

        public PageReference PageLink { get; set; }
        public PageReference ParentLink { get; set; }
        public string PageName { get; set; }

        /// <summary>The segment of the friendly URL that names this page under its parent.</summary>
        public string URLSegment { get; set; }
        public string LanguageBranch { get; set; }
        public bool VisibleInMenu { get; set; }
        public DateTime Created { get; set; }
        public DateTime Saved { get; set; }
        public bool IsDeleted { get; set; }
        public CategoryList Category { get; set; }
        public int PageTypeID { get; set; }
        public Guid PageGuid { get; set; }
        public VersionStatus Status { get; set; }

        /// <summary>When the page stops being published; null for never.</summary>
        public DateTime? StopPublish { get; set; }

        /// <summary>The friendly URL: the URL segments from below the start page down to this page.</summary>
        public string LinkURL
        {
            // This stub builds the friendly path itself, unlike EPiServer, whose LinkURL is the
            // internal link with the page ID. For example, Article under News under the start page
            // gives /news/article/ when those pages have the segments news and article.
            get
            {
                var segments = new List<string>();
                var store = DataFactory.Instance;
                PageData page = this;
                while (page != null && !PageReference.IsNullOrEmpty(page.PageLink)
                       && !page.PageLink.CompareToIgnoreWorkID(ContentReference.StartPage)
                       && !page.PageLink.CompareToIgnoreWorkID(ContentReference.RootPage))
                {
                    segments.Insert(0, page.URLSegment ?? page.PageLink.ID.ToString());
                    page = PageReference.IsNullOrEmpty(page.ParentLink) ? null : store.Get<PageData>(page.ParentLink);
                }
                string path = "/" + string.Concat(segments.Select(s => s + "/"));
                string master = store.GetMasterLanguage(PageLink);
                return LanguageBranch != null && master != null && LanguageBranch != master
                    ? "/" + LanguageBranch + path
                    : path;
            }
        }

        /// <summary>A property's value: the property bag first, then the model's own property of that name.</summary>
        public object this[string name]
        {
            get
            {
                object value;
                if (_properties.TryGetValue(name, out value)) return value;
                PropertyInfo property = GetOriginalType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                return property != null && property.GetIndexParameters().Length == 0 ? property.GetValue(this, null) : null;
            }
            set { _properties[name] = value; }
        }

        string IContent.Name
        {
            get { return PageName; }
            set { PageName = value; }
        }

        ContentReference IContent.ContentLink
        {
            get { return PageLink; }
        }

        ContentReference IContent.ParentLink
        {
            get { return ParentLink; }
        }

        public Type GetOriginalType()
        {
            return GetType();
        }

        public bool HasTemplate()
        {
            return ServiceLocator.Current.GetInstance<TemplateResolver>().HasTemplate(GetOriginalType());
        }

        public bool CheckPublishedStatus(PagePublishedStatus status)
        {
            // No start-publish date is checked in this stub, because its PageData has none.
            // EPiServer does check it and does not count a page whose start publish lies in the
            // future as published.
            return Status == VersionStatus.Published && !IsDeleted
                && (status == PagePublishedStatus.PublishedIgnoreStopPublish || StopPublish == null || StopPublish > DateTime.Now);
        }

        public AccessControlList GetSecurityDescriptor()
        {
            return _acl;
        }

        internal PageData CreateCopy()
        {
            var copy = (PageData)MemberwiseClone();
            copy._properties = new Dictionary<string, object>(_properties, StringComparer.OrdinalIgnoreCase);
            copy._acl = new AccessControlList { EveryoneAccess = _acl.EveryoneAccess };
            return copy;
        }
    }

    public class PageDataCollection : List<PageData>
    {
        public PageDataCollection() { }

        public PageDataCollection(IEnumerable<IContentData> items) : base(items.Cast<PageData>()) { }
    }

    public class BlockData
    {
    }
}
//eof
