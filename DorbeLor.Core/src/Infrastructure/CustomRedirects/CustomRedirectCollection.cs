using System.Collections;

namespace DorbeLor.Core.Infrastructure.CustomRedirects
{
    /// <summary>
    /// A list of CustomRedirects with quicker look up times if necessarry
    /// </summary>
    public class CustomRedirectCollection : CollectionBase
    {
        //Hash table of urls to the redirects use case insensitive comparer...

        private Hashtable _quickLookupTable = null;

        public CustomRedirectCollection()
        {
            _quickLookupTable = new Hashtable(System.StringComparer.InvariantCultureIgnoreCase);
        }

        public int Add(CustomRedirect customRedirect)
        {
            // Only the first rule added for an old URL enters the lookup table, with keys compared
            // ignoring case. Later duplicates stay in the list, but Find never returns them.
            if (!_quickLookupTable.Contains(customRedirect.OldUrl))
            {
                _quickLookupTable.Add(customRedirect.OldUrl, customRedirect);
            }
            return List.Add(customRedirect);
        }

        public int IndexOf(CustomRedirect customRedirect)
        {
            // Compares references, so an equal but separate copy is not found.
            for (int i = 0; i < List.Count; i++)
                if (this[i] == customRedirect)
                    return i;
            return -1;
        }

        public void Insert(int index, CustomRedirect customRedirect)
        {
            if (!_quickLookupTable.Contains(customRedirect.OldUrl))
            {
                _quickLookupTable.Add(customRedirect.OldUrl, customRedirect);
            }
            List.Insert(index, customRedirect);
        }

        public void Remove(CustomRedirect customRedirect)
        {
            // Another rule with the same old URL, if one is left, takes over the lookup entry.
            List.Remove(customRedirect);
            UpdateLookup(customRedirect.OldUrl);
        }

        /// <summary>
        /// Points the lookup entry for the old URL at the first rule in the list with that URL, or
        /// removes it when none is left.
        /// </summary>
        private void UpdateLookup(string oldUrl)
        {
            _quickLookupTable.Remove(oldUrl);
            foreach (CustomRedirect customRedirect in List)
            {
                if (!_quickLookupTable.Contains(oldUrl) && customRedirect.OldUrl == oldUrl)
                    _quickLookupTable.Add(oldUrl, customRedirect);
            }
        }

        public CustomRedirect Find(string oldUrl)
        {
            return Find(oldUrl, false);
        }

        /// <summary>
        /// Finds a redirect rule matching or starting with the passed in old url.
        /// </summary>
        /// <param name="oldUrl"></param>
        /// <returns></returns>
        public CustomRedirect Find(string oldUrl, bool exactMatchOnly)
        {
            object customRedirect = _quickLookupTable[oldUrl];
            if (customRedirect != null)
            {
                return customRedirect as CustomRedirect;
            }
            else
            {
                //If we aren't only matching on an exact then try and match things that start...
                if (!exactMatchOnly)
                {
                    //Remember these Keys are all lowercase
                    IDictionaryEnumerator existingKeys = _quickLookupTable.GetEnumerator();
                    // Hashtable order is unspecified, so when several keys prefix the URL, which
                    // rule wins is not defined.
                    while (existingKeys.MoveNext())
                    {
                        //Check whether we're match the begin of the URL...
                        if (oldUrl.StartsWith(existingKeys.Key.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            customRedirect = _quickLookupTable[existingKeys.Key];
                            CustomRedirect redirectRule = customRedirect as CustomRedirect;
                            // A prefix match counts only for rules with MatchStart set.
                            if (redirectRule.MatchStart || redirectRule.OldUrl.ToLower() == oldUrl.ToLower())
                            {
                                if (redirectRule.WildCardSkipAppend)
                                    return redirectRule;
                                else
                                {
                                    // A copy is changed so the stored rule keeps its target. For
                                    // example, the rule "/old" to "/new" with the request
                                    // "/old/page" returns "/new/page".
                                    CustomRedirect redirectToReturn = new CustomRedirect(redirectRule);
                                    redirectToReturn.NewUrl = redirectToReturn.NewUrl + oldUrl.Substring(existingKeys.Key.ToString().Length);
                                    return redirectToReturn;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public bool Contains(string oldUrl)
        {
            return _quickLookupTable.ContainsKey(oldUrl);
        }

        public CustomRedirect this[int index]
        {
            get
            {
                return (CustomRedirect)List[index];
            }
            set
            {
                // The lookup entries of the replaced rule's and the new rule's old URLs follow the
                // list.
                CustomRedirect replaced = this[index];
                List[index] = value;
                UpdateLookup(replaced.OldUrl);
                UpdateLookup(value.OldUrl);
            }
        }
    }
}
