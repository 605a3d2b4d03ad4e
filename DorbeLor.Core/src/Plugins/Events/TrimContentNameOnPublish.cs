/*
 * Strips leading and trailing whitespace from content names just before they are published, for
 * every content type. Start attaches the publishing handler only when the setting is enabled.
 */
using System;
using DorbeLor.Core.Interfaces.ContentInterfaces;
using EPiServer;
using EPiServer.Core;
using EPiServer.PlugIn;
using EPiServer.ServiceLocation;
using EPiServer.Security;

namespace DorbeLor.Core.Plugins.Events
{
    public class TrimContentNameOnPublish : PlugInAttribute
    {
        public static void Start()
        {
            if (Configuration.Core.Plugins.TrimContentNameOnPublish.Enabled)
            {
                ServiceLocator.Current.GetInstance<IContentEvents>().PublishingContent += Instance_PublishingContent;
            }
        }

        private static void Instance_PublishingContent(object sender, ContentEventArgs e)
        {
            // Events that ask for no access level are left alone, as in the rename-on-save
            // handler.
            if (e.RequiredAccess == AccessLevel.NoAccess)
                return;
            
            TrimPageName(e.Content);
            
        }

        private static void TrimPageName(IContent content)
        {
            // For example, "  About us " is published as "About us"; the change is made on the
            // content being published.
            content.Name = content.Name.Trim();
        }
    }
}
