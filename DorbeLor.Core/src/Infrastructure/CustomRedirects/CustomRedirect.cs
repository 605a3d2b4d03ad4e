using System.Runtime.Serialization;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace DorbeLor.Core.Infrastructure.CustomRedirects
{
    /// <summary>
    /// Object to hold a redirection setting.
    /// </summary>
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    [DataContract]
    public class CustomRedirect : IDynamicData
    {
        private string _oldUrl = null;
        private string _newUrl = null;
        private bool _wildCardSkipAppend = false;
        private int _requestCount = 0;
        private bool _matchStart = false;
        private bool _overrideExisting = false;
        private bool _maintainQuerystring = false;

        /// <summary>
        /// The Dynamic Data Store uses this parameterless constructor when loading saved items.
        /// </summary>
        public CustomRedirect() { }

        /// <summary>
        /// Constructor that also accepts parameters regarding whether or not to use the wild card portion as the end of the redirect path or not.
        /// </summary>
        /// <param name="oldUrl">Old url to match</param>
        /// <param name="newUrl">New url o redirect to</param>
        /// <param name="skipWildCardAppend">Whether or not to use the wildcard portion</param>
        /// <param name="requestCount">Number of request to wait to redirect. If 0, don't redirect.</param>
        /// <param name="matchStart">Indicates that the oldUrl should match from the start.</param>
        public CustomRedirect(string oldUrl, string newUrl, bool skipWildCardAppend, int requestCount, bool matchStart)
            : this(oldUrl, newUrl)
        {
            _wildCardSkipAppend = skipWildCardAppend;
            _requestCount = requestCount;
            _matchStart = matchStart;
        }

        /// <summary>
        /// Quick method to take an old link to a new one... ensures that we match no matter the case.
        /// </summary>
        /// <param name="oldUrl">Old URL to redirect</param>
        /// <param name="newUrl">New URL to redirect to</param>
        public CustomRedirect(string oldUrl, string newUrl)
        {
            _oldUrl = oldUrl;
            _newUrl = newUrl;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="redirect">Redirection to copy</param>
        public CustomRedirect(CustomRedirect redirect)
        {
            _oldUrl = redirect._oldUrl;
            _newUrl = redirect._newUrl;
            _wildCardSkipAppend = redirect._wildCardSkipAppend;
            _requestCount = redirect._requestCount;
            _matchStart = redirect._matchStart;
            _overrideExisting = redirect._overrideExisting;
            _maintainQuerystring = redirect._maintainQuerystring;
        }

        /// <summary>
        ///  Whether the redirect only wants to match against the start of the url or not.
        /// </summary>
        [DataMember]
        public bool MatchStart
        {
            get { return _matchStart; }
            set { _matchStart = value; }
        }

        /// <summary>
        /// Number of request to perform before we start redirecting.
        /// </summary>
        [DataMember]
        public int RequestCount
        {
            get { return _requestCount; }
            set { _requestCount = value; }
        }

        /// <summary>
        /// Whether or not to use the WildCard Portion (eg. only redirect parent urls or not...).
        /// </summary>
        [DataMember]
        public bool WildCardSkipAppend
        {
            get { return _wildCardSkipAppend; }
            set { _wildCardSkipAppend = value; }
        }


        /// <summary>
        /// Whether or not this redirect should override and other and take priority 
        /// </summary>
        [DataMember]
        public bool OverrideExisting
        {
            get { return _overrideExisting; }
            set { _overrideExisting = value; }
        }

        [DataMember]
        public bool MaintainQuerystring
        {
            get { return _maintainQuerystring; }
            set { _maintainQuerystring = value; }
        }

        [DataMember]
        public string OldUrl
        {
            // The getter lowercases while the setter keeps the value as given, so the stored and
            // read values can differ in case.
            get { return _oldUrl.ToLower(); }
            set { _oldUrl = value; }
        }

        [DataMember]
        public string NewUrl
        {
            get { return _newUrl; }
            set { _newUrl = value; }
        }

        public bool HasRedirectUrl
        {
            // False when the new URL is empty or equals the old one ignoring case. For example,
            // "/About" to "/about" does not count.
            get { return !string.IsNullOrEmpty(_newUrl) && _newUrl.ToLower() != _oldUrl.ToLower(); }
        }

        public bool IsVirtual
        {
            get
            {
                // A leading "/" marks a site-relative target. An absolute URL with a scheme is not
                // virtual.
                if (_newUrl.StartsWith("/"))
                    return true;
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The hash uses the old URL alone, and a null old URL hashes to 0.
            return _oldUrl != null ? _oldUrl.GetHashCode() : 0;
        }


        /// <summary>
        /// Identity assigned by the Dynamic Data Store to the saved item.
        /// </summary>
        public Identity Id
        {
            get;
            set;
        }
    }
}
