/*
 * Renames pages and blocks that still have the default "New block" or "New page" name, giving them
 * their main title as they are saved. Start attaches the handler to the saving event only when the
 * setting is enabled, so with it off nothing runs. Each save then goes through an access check, a
 * page-or-block filter and the rename.
 */
using DorbeLor.Core.Interfaces.ContentInterfaces;
using EPiServer;
using EPiServer.Core;
using EPiServer.PlugIn;
using EPiServer.ServiceLocation;
using EPiServer.Security;

namespace DorbeLor.Core.Plugins.Events
{
    public class RenameNewContentOnSave : PlugInAttribute
    {
        public static void Start()
        {
            if (Configuration.Core.Plugins.RenameNewContentOnSave.Enabled)
            {
                ServiceLocator.Current.GetInstance<IContentEvents>().SavingContent += Instance_SavingContent;
            }
        }

        private static void Instance_SavingContent(object sender, ContentEventArgs e)
        {
            // Events that ask for no access level are skipped without touching the content.
            if (e.RequiredAccess == AccessLevel.NoAccess)
                return;
            if (e.Content is BlockData || e.Content is PageData)
            {
                UpdateBlockName(e.Content);
            }
        }

        private static void UpdateBlockName(IContent content)
        {
            // Only an exact match counts, so a name that has already been edited is kept. A
            // missing, empty or whitespace-only main title also leaves the default name in place.
            if (content.Name == "New block" || content.Name == "New page")
            {
                if (content is IMainTitle && !string.IsNullOrWhiteSpace((content as IMainTitle).MainTitle))
                {
                    content.Name = (content as IMainTitle).MainTitle;
                }
            }
        }
    }
}
