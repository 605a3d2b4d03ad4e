/*
 * Returns the dynamic data store registered for the given type, creating the store when none
 * exists yet.
 */
using EPiServer.Data.Dynamic;
using System;

namespace DorbeLor.Core.Infrastructure.DataStore
{
    public static class DataStoreFactory
    {
        public static DynamicDataStore GetStore(Type t)
        {
            return DynamicDataStoreFactory.Instance.GetStore(t) ?? DynamicDataStoreFactory.Instance.CreateStore(t);
        }
    }
}
