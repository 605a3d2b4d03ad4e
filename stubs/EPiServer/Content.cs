// A stand-in for EPiServer CMS (the host): the in-memory content store with versions, language branches and content events.
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Filters;
using EPiServer.Security;
using EPiServer.ServiceLocation;

namespace EPiServer
{
    public interface IContentLoader
    {
        T Get<T>(ContentReference contentLink);
        T Get<T>(ContentReference contentLink, ILanguageSelector selector);
        IEnumerable<T> GetChildren<T>(ContentReference contentLink);
        IEnumerable<T> GetChildren<T>(ContentReference contentLink, ILanguageSelector selector);
        IEnumerable<ContentReference> GetDescendents(ContentReference contentLink);
    }

    public interface IContentRepository : IContentLoader
    {
        /// <summary>Stores a new version of the content and returns the reference to that version.</summary>
        ContentReference Save(IContent content, SaveAction action);
    }

    public interface IContentEvents
    {
        /// <summary>
        /// This stub has only two events; the IContentEvents of EPiServer also raises events such
        /// as SavedContent, PublishedContent and DeletingContent.
        /// </summary>
        event EventHandler<ContentEventArgs> SavingContent;
        event EventHandler<ContentEventArgs> PublishingContent;
    }

    public enum SaveAction
    {
        Save,
        Publish
    }

    public class ContentEventArgs : EventArgs
    {
        public ContentEventArgs(IContent content, AccessLevel requiredAccess)
        {
            Content = content;
            RequiredAccess = requiredAccess;
        }

        public IContent Content { get; private set; }
        public AccessLevel RequiredAccess { get; private set; }
    }

    /// <summary>
    /// The content store. Every saved version is kept as a copy; a reference without a work ID loads the
    /// published version (else the newest) in the language the selector asks for.
    /// </summary>
    public class DataFactory : IContentRepository, IContentEvents
    {
        private readonly Dictionary<int, List<PageData>> _versions = new Dictionary<int, List<PageData>>();
        private readonly Dictionary<int, string> _masterLanguages = new Dictionary<int, string>();
        private int _lastId;
        private int _lastWorkId;

        public event EventHandler<ContentEventArgs> SavingContent;
        public event EventHandler<ContentEventArgs> PublishingContent;

        public static DataFactory Instance
        {
            get { return (DataFactory)ServiceLocator.Current.GetInstance<IContentRepository>(); }
        }

        public ContentReference Save(IContent content, SaveAction action)
        {
            // Only PageData is accepted here, so blocks or other IContent give an
            // InvalidCastException, whereas EPiServer saves any content type.
            var page = (PageData)content;
            if (SavingContent != null) SavingContent(this, new ContentEventArgs(content, AccessLevel.Edit));
            if (action == SaveAction.Publish && PublishingContent != null) PublishingContent(this, new ContentEventArgs(content, AccessLevel.Publish));

            var contentTypes = ServiceLocator.Current.GetInstance<PageTypeRepository>();
            PageType pageType = contentTypes.Load(page.GetOriginalType()) ?? (PageType)contentTypes.Register(page.GetOriginalType());
            if (PageReference.IsNullOrEmpty(page.PageLink))
            {
                page.PageLink = new PageReference(++_lastId);
                page.PageGuid = Guid.NewGuid();
                _versions[page.PageLink.ID] = new List<PageData>();
            }
            int id = page.PageLink.ID;
            List<PageData> versions = _versions[id];
            if (page.LanguageBranch == null) page.LanguageBranch = GetMasterLanguage(page.PageLink) ?? "en";
            if (!_masterLanguages.ContainsKey(id)) _masterLanguages[id] = page.LanguageBranch;
            if (page.PageGuid == Guid.Empty) page.PageGuid = versions[0].PageGuid;
            if (page.Created == DateTime.MinValue) page.Created = DateTime.Now;
            page.PageTypeID = pageType.ID;
            page.Saved = DateTime.Now;
            page.Status = action == SaveAction.Publish ? VersionStatus.Published : VersionStatus.CheckedOut;
            if (action == SaveAction.Publish)
            {
                foreach (var published in versions.Where(v => v.LanguageBranch == page.LanguageBranch && v.Status == VersionStatus.Published))
                    published.Status = VersionStatus.PreviouslyPublished;
            }
            var stored = page.CreateCopy();
            stored.PageLink = new PageReference(id, ++_lastWorkId);
            versions.Add(stored);
            page.PageLink = new PageReference(id);
            return stored.PageLink;
        }

        public T Get<T>(ContentReference contentLink)
        {
            return Get<T>(contentLink, LanguageSelector.AutoDetect(true));
        }

        public T Get<T>(ContentReference contentLink, ILanguageSelector selector)
        {
            List<PageData> versions;
            if (ContentReference.IsNullOrEmpty(contentLink) || !_versions.TryGetValue(contentLink.ID, out versions))
                throw new ContentNotFoundException(contentLink);
            PageData version;
            if (contentLink.WorkID != 0)
            {
                version = versions.FirstOrDefault(v => v.PageLink.WorkID == contentLink.WorkID);
                if (version == null) throw new ContentNotFoundException(contentLink);
                return (T)(object)version.CreateCopy();
            }
            // Any ILanguageSelector that is not a LanguageSelector throws here, whereas EPiServer
            // accepts any implementation.
            var language = (LanguageSelector)selector;
            version = FindVersion(versions, language.LanguageBranch ?? _masterLanguages[contentLink.ID]);
            if (version == null && language.AllowFallback) version = FindVersion(versions, _masterLanguages[contentLink.ID]);
            if (version == null) return default(T);
            var copy = version.CreateCopy();
            copy.PageLink = new PageReference(contentLink.ID);
            return (T)(object)copy;
        }

        private static PageData FindVersion(List<PageData> versions, string language)
        {
            var branch = versions.Where(v => v.LanguageBranch == language).ToList();
            return branch.LastOrDefault(v => v.Status == VersionStatus.Published) ?? branch.LastOrDefault();
        }

        public IEnumerable<T> GetChildren<T>(ContentReference contentLink)
        {
            return GetChildren<T>(contentLink, LanguageSelector.AutoDetect(true));
        }

        public IEnumerable<T> GetChildren<T>(ContentReference contentLink, ILanguageSelector selector)
        {
            return ChildIds(contentLink)
                .Select(id => Get<PageData>(new PageReference(id), selector))
                .Where(p => p != null)
                .OfType<T>()
                .ToList();
        }

        public IEnumerable<ContentReference> GetDescendents(ContentReference contentLink)
        {
            var descendants = new List<ContentReference>();
            foreach (int id in ChildIds(contentLink))
            {
                descendants.Add(new PageReference(id));
                descendants.AddRange(GetDescendents(new PageReference(id)));
            }
            return descendants;
        }

        private IEnumerable<int> ChildIds(ContentReference contentLink)
        {
            return _versions.Where(v => v.Value[0].ParentLink != null && v.Value[0].ParentLink.ID == contentLink.ID)
                            .Select(v => v.Key)
                            .OrderBy(id => id)
                            .ToList();
        }

        /// <summary>The pages below pageLink that meet every required criterion (Equal on a property's text).</summary>
        public PageDataCollection FindAllPagesWithCriteria(PageReference pageLink, PropertyCriteriaCollection criterias, string languageBranch, ILanguageSelector selector)
        {
            var pages = GetDescendents(pageLink)
                .Select(link => Get<PageData>(link, selector))
                .Where(p => p != null && p.LanguageBranch == languageBranch)
                .Where(p => criterias.Where(c => c.Required).All(c => Matches(p, c)));
            return new PageDataCollection(pages);
        }

        private static bool Matches(PageData page, PropertyCriteria criteria)
        {
            object value = page[criteria.Name];
            return criteria.Condition == CompareCondition.Equal && value != null && value.ToString() == criteria.Value;
        }

        /// <summary>The versions of a page, newest first.</summary>
        internal IEnumerable<PageData> ListVersions(PageReference pageLink)
        {
            List<PageData> versions;
            return _versions.TryGetValue(pageLink.ID, out versions)
                ? versions.AsEnumerable().Reverse().ToList()
                : new List<PageData>();
        }

        internal string GetMasterLanguage(ContentReference contentLink)
        {
            string language;
            return contentLink != null && _masterLanguages.TryGetValue(contentLink.ID, out language) ? language : null;
        }

        internal bool IsLanguage(string segment)
        {
            return _versions.Values.Any(versions => versions.Any(v => v.LanguageBranch == segment));
        }

        internal PageReference FindByGuid(Guid guid)
        {
            return _versions.Where(v => v.Value[0].PageGuid == guid).Select(v => new PageReference(v.Key)).FirstOrDefault();
        }
    }

    public class ContentNotFoundException : Exception
    {
        public ContentNotFoundException(ContentReference contentLink)
            : base("Content with reference " + contentLink + " was not found.")
        {
        }
    }

    public static class CacheManager
    {
        public static object Get(string key)
        {
            return System.Web.HttpRuntime.Cache.Get(key);
        }

        public static void Add(string key, object value)
        {
            System.Web.HttpRuntime.Cache.Insert(key, value);
        }
    }

    public class PageBase : System.Web.UI.Page
    {
        public PageData CurrentPage { get; set; }
    }
}
//eof
