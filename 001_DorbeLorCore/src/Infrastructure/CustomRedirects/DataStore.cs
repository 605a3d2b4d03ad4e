namespace DorbeLor.Core.Infrastructure.CustomRedirects
{
  /// <summary>
  /// Has no members and, with no access modifier, is internal to this assembly.
  /// </summary>
  class DataStore
  {
  }
}
