// A stand-in for EPiServer CMS (the host): editor metadata and descriptors, text helpers, links and the file store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;

namespace EPiServer.Shell.ObjectEditing
{
    /// <summary>The metadata of a property in the editing UI.</summary>
    public class ExtendedMetadata : ModelMetadata
    {
        public ExtendedMetadata(Type containerType, Type modelType, string propertyName)
            : base(new EmptyModelMetadataProvider(), containerType, null, modelType, propertyName)
        {
        }

        public string GroupName { get; set; }
        public string ClientEditingClass { get; set; }
        public Type SelectionFactoryType { get; set; }
    }

    public interface ISelectItem { }

    public interface ISelectionFactory
    {
        IEnumerable<ISelectItem> GetSelections(ExtendedMetadata metadata);
    }

    public class SelectItem : ISelectItem
    {
        public object Value { get; set; }
        public string Text { get; set; }
    }
}

namespace EPiServer.Shell.ObjectEditing.EditorDescriptors
{
    public class EditorDescriptor
    {
        public Type SelectionFactoryType { get; set; }
        public string ClientEditingClass { get; set; }

        public virtual void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<Attribute> attributes)
        {
            if (SelectionFactoryType != null) metadata.SelectionFactoryType = SelectionFactoryType;
            if (ClientEditingClass != null) metadata.ClientEditingClass = ClientEditingClass;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EditorDescriptorRegistrationAttribute : Attribute
    {
        public Type TargetType { get; set; }
        public string UIHint { get; set; }
    }
}

namespace EPiServer.Core.Html
{
    public static class TextIndexer
    {
        /// <summary>The text of the markup with white space folded, cut to maxTextLength and then ended with "...".</summary>
        public static string StripHtml(string htmlText, int maxTextLength)
        {
            string text = Regex.Replace(htmlText ?? string.Empty, "<[^>]*>", " ");
            text = Regex.Replace(HttpUtility.HtmlDecode(text), @"\s+", " ").Trim();
            return text.Length > maxTextLength ? text.Substring(0, maxTextLength) + "..." : text;
        }
    }
}

namespace EPiServer.DynamicContent
{
    public class DynamicContentFactory
    {
        private static readonly DynamicContentFactory _instance = new DynamicContentFactory();
        private static readonly Guid _dynamicContentId = new Guid("3bd4c5e1-7a40-4c0b-9a1e-4d2f6f5d2a11");

        public static DynamicContentFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>The classid that marks dynamic-content spans in XHTML.</summary>
        public Guid DynamicContentId
        {
            get { return _dynamicContentId; }
        }
    }
}

namespace EPiServer.SpecializedProperties
{
    using EPiServer.Core;
    using EPiServer.Web;

    public class LinkItem
    {
        public string Text { get; set; }
        public string Href { get; set; }

        /// <summary>A permanent link mapped to the path that serves it; null when it maps to nothing.</summary>
        public string GetMappedHref()
        {
            string mapped;
            return PermanentLinkMapStore.TryToMapped(Href, out mapped) ? mapped : null;
        }
    }

    public class LinkItemCollection : List<LinkItem>
    {
    }
}

namespace EPiServer.Web.Hosting
{
    using EPiServer.Web;

    /// <summary>A file in the host's file store.</summary>
    public abstract class UnifiedFile : VirtualFile
    {
        protected UnifiedFile(string virtualPath) : base(virtualPath) { }
    }

    /// <summary>The host's file store: files kept in memory, each with a permanent link, served through a VirtualPathProvider.</summary>
    public class FileStore : VirtualPathProvider
    {
        /// <summary>
        /// Files are kept only in this process's memory, so they are gone after a restart, unlike
        /// the host's real file store, which keeps them in persistent storage.
        /// </summary>
        private static readonly Dictionary<string, StoredFile> Files = new Dictionary<string, StoredFile>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Stores the file and returns its permanent link.</summary>
        public static string Add(string virtualPath, byte[] content)
        {
            var file = new StoredFile(virtualPath, content);
            Files[virtualPath] = file;
            return PermanentLinkUtility.GetPermanentLink(file.Guid);
        }

        internal static string FindVirtualPath(Guid guid)
        {
            return Files.Values.Where(f => f.Guid == guid).Select(f => f.VirtualPath).FirstOrDefault();
        }

        public override bool FileExists(string virtualPath)
        {
            return Files.ContainsKey(virtualPath) || (Previous != null && Previous.FileExists(virtualPath));
        }

        public override VirtualFile GetFile(string virtualPath)
        {
            StoredFile file;
            return Files.TryGetValue(virtualPath, out file) ? file : Previous.GetFile(virtualPath);
        }

        private class StoredFile : UnifiedFile
        {
            private readonly byte[] _content;

            public StoredFile(string virtualPath, byte[] content) : base(virtualPath)
            {
                _content = content;
                Guid = Guid.NewGuid();
            }

            public Guid Guid { get; private set; }

            public override Stream Open()
            {
                return new MemoryStream(_content, false);
            }
        }
    }
}
//eof
