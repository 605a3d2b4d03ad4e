/*
 * Answers one virtual path from a resource and passes every other path to the previous provider in
 * the chain, so files outside that path resolve as before.
 */
using System.Web.Hosting;

namespace DorbeLor.Core.Helpers.Resources
{
    internal class ResourcePathProvider : VirtualPathProvider
    {
        private readonly string _virtualPath;
        private readonly string _resourceName;
        private readonly bool _physicalResource;

        public ResourcePathProvider(string virtualPath, string resourceName, bool physicalResource)
        {
            _virtualPath = virtualPath;
            _resourceName = resourceName;
            _physicalResource = physicalResource;
        }

        public override bool FileExists(string virtualPath)
        {
            return string.Compare(virtualPath, _virtualPath, true) == 0 || Previous.FileExists(virtualPath);
        }

        public override VirtualFile GetFile(string virtualPath)
        {
            // The comparison ignores case, so a request for the path in any casing gets a new
            // ResourceVirtualFile opened from the stored resource name and flag.
            return string.Compare(virtualPath, _virtualPath, true) != 0
                       ? Previous.GetFile(virtualPath)
                       : new ResourceVirtualFile(_virtualPath, _resourceName, _physicalResource);
        }
    }
}
