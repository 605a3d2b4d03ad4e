/*
 * Describes one content type for the admin tool: its name, display name, GUID, kind flags, and the
 * list of its property infos.
 */
using System;
using System.Collections.Generic;
using DorbeLor.Plugins.ContentTypeManager.Model;
using EPiServer.DataAbstraction;

namespace DorbeLor.Core.Plugins.Gui.Admin.ContentTypeManager.Model
{
    
    public class ContentTypeInfo
    {
        public string ContentTypeName { get; set; }
        public string ContentTypeDisplayName { get; set; }
        public Guid ContentTypeGuid { get; set; }
        public List<ContentPropertyInfo> ContentProperties { get; set; }
        public bool IsPageType { get; set; }
        public bool IsBlockType { get; set; }

        public string ContentTypeDescription
        {
            get
            {
                // The block check comes first, so a type flagged as both is described as "Block";
                // with neither flag set it is "Unknown".
                if (IsBlockType) return "Block";
                if (IsPageType) return "Page";
                return "Unknown";
            }
        }

        public ContentTypeInfo()
        {
            // The list starts empty so callers can Add to it straight away, as the page and loader
            // do.
            ContentProperties = new List<ContentPropertyInfo>();
        }
    }
}
