namespace DorbeLor.Core.Extensions
{
    using EPiServer.Core;

    /// <summary>
    /// Extension methods for core types
    /// </summary>
    public static class IContentExtensions
    {
        /// <summary>
        /// Attempts to get an IContent that is a PageReference.
        /// </summary>
        /// <param name="self">
        /// The object this method extends
        /// </param>
        /// <returns>
        /// The PageReference if found; otherwise null.
        /// </returns>
        public static PageReference GetPageReference(this IContent self)
        {
            // Content references that are not page references give null.
            return self.ContentLink as PageReference;
        }

        /// <summary>
        /// Tries to get the IContent as PageData.
        /// </summary>
        /// <param name="self">The IContent.</param>
        /// <returns>
        /// The PageData; otherwise null.
        /// </returns>
        public static PageData GetPage(this IContent self)
        {
            PageReference reference = self.GetPageReference();

            // Null and empty references both give null instead of an exception.
            if (!PageReference.IsNullOrEmpty(reference))
            {
                return reference.GetPage();
            }

            return null;
        }

        /// <summary>
        /// Tries to get the IContent as PageData.
        /// </summary>
        /// <param name="self">The IContent.</param>
        /// <returns>
        /// The PageData as T; otherwise null.
        /// </returns>
        public static PageData GetPage<T>(this IContent self) where T : PageData
        {
            PageReference reference = self.GetPageReference();

            if (!PageReference.IsNullOrEmpty(reference))
            {
                return reference.GetPage<T>();
            }

            return null;
        }
    }
}
