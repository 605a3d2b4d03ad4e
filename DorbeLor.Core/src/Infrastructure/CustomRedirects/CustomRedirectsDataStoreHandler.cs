using System.Collections.Generic;
using System.Linq;
using DorbeLor.Core.Infrastructure.DataStore;
using EPiServer.Data.Dynamic;
using Newtonsoft.Json;

namespace DorbeLor.Core.Infrastructure.CustomRedirects
{
  /// <summary>
  /// Reads and writes the custom redirect rules kept in the Dynamic Data Store, one entry per old URL
  /// (ignoring case). Every change reloads CustomRedirectHandler.Current so that it applies at once.
  /// </summary>
  public class CustomRedirectsDataStoreHandler
  {
    private static DynamicDataStore Store
    {
      get { return DataStoreFactory.GetStore(typeof(CustomRedirect)); }
    }

    internal static IEnumerable<CustomRedirect> GetCustomRedirects()
    {
      return Store.Items<CustomRedirect>().OrderBy(x => x.OldUrl);
    }

    public List<CustomRedirect> GetHandledCustomRedirects()
    {
      return GetCustomRedirects().Where(x => x.HasRedirectUrl).ToList();
    }

    public List<CustomRedirect> GetUnhandledCustomRedirects()
    {
      return GetCustomRedirects().Where(x => !x.HasRedirectUrl).ToList();
    }

    public string GenerateExport(List<CustomRedirect> items)
    {
      // CustomRedirect is a [DataContract], so only its [DataMember] properties are written.
      return JsonConvert.SerializeObject(items, Formatting.Indented);
    }

    /// <summary>
    /// Saves each rule whose old URL is not stored yet, or every rule when overwrite is set, and
    /// returns how many were saved.
    /// </summary>
    public int Import(string json, bool overwrite)
    {
      int count = 0;
      foreach (CustomRedirect customRedirect in JsonConvert.DeserializeObject<List<CustomRedirect>>(json))
      {
        if (overwrite || !GetCustomRedirects().Any(x => x.OldUrl == customRedirect.OldUrl))
        {
          Remove(customRedirect.OldUrl);
          Store.Save(customRedirect);
          count++;
        }
      }
      CustomRedirectHandler.Reload();
      return count;
    }

    public void SaveCustomRedirect(CustomRedirect customRedirect)
    {
      Remove(customRedirect.OldUrl);
      Store.Save(customRedirect);
      CustomRedirectHandler.Reload();
    }

    public void DeleteCustomRedirect(string oldUrl)
    {
      Remove(oldUrl);
      CustomRedirectHandler.Reload();
    }

    private static void Remove(string oldUrl)
    {
      foreach (CustomRedirect customRedirect in GetCustomRedirects().Where(x => x.OldUrl == oldUrl.ToLower()).ToList())
      {
        Store.Delete(customRedirect.Id);
      }
    }
  }//eof class
}//eof namespace
