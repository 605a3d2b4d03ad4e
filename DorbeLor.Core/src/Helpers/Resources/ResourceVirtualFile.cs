/*
 * Supplies the content of one resource for a virtual path.
 */
using System.IO;
using System.Reflection;
using System.Web.Hosting;

namespace DorbeLor.Core.Helpers.Resources
{
    internal class ResourceVirtualFile : VirtualFile
    {
        private readonly string _resourceName;
        private readonly bool _physicalResource;

        public ResourceVirtualFile(string virtualPath, string resourceName, bool physicalResource)
            : base(virtualPath)
        {
            _resourceName = resourceName;
            _physicalResource = physicalResource;
        }

        public override Stream Open()
        {
            // With the flag set, the name is a disk file path; otherwise it names a manifest
            // resource in this assembly, and a missing one yields a null stream.
            return _physicalResource ?
                File.OpenRead(_resourceName) :
                Assembly.GetExecutingAssembly().GetManifestResourceStream(_resourceName);
        }
    }
}
