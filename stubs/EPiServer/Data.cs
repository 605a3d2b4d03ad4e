// A stand-in for EPiServer CMS (the host): the Dynamic Data Store, in memory per type, and the read-only contracts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EPiServer.Data
{
    /// <summary>The key the Dynamic Data Store gives a saved item.</summary>
    public class Identity
    {
        /// <summary>
        /// The key here is only a random Guid, whereas the Identity of EPiServer also carries a
        /// numeric StoreId and can be built from a known Guid.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        public override bool Equals(object obj)
        {
            var other = obj as Identity;
            return other != null && other._id == _id;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _id.ToString();
        }
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        Identity Id { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EPiServerDataStoreAttribute : Attribute
    {
        public bool AutomaticallyRemapStore { get; set; }
        public bool AutomaticallyCreateStore { get; set; }
    }

    public class StoreDefinitionInfo
    {
        private readonly Type _type;

        internal StoreDefinitionInfo(Type type)
        {
            _type = type;
        }

        /// <summary>The store keeps whole objects, so it fits any type assignable to the one it was made for.</summary>
        public bool ValidateAgainstMappings(Type type, bool throwOnError)
        {
            bool valid = _type.IsAssignableFrom(type);
            if (!valid && throwOnError) throw new InvalidOperationException("The store for " + _type.FullName + " does not map " + type.FullName + ".");
            return valid;
        }
    }

    public class DynamicDataStore
    {
        private readonly Dictionary<Identity, object> _items = new Dictionary<Identity, object>();
        private readonly StoreDefinitionInfo _definition;

        internal DynamicDataStore(Type type)
        {
            _definition = new StoreDefinitionInfo(type);
        }

        public StoreDefinitionInfo StoreDefinition
        {
            get { return _definition; }
        }

        /// <summary>Saves the item under its Id, giving it one when it has none.</summary>
        public Identity Save(IDynamicData item)
        {
            if (item.Id == null) item.Id = new Identity();
            _items[item.Id] = item;
            return item.Id;
        }

        public IEnumerable<T> Items<T>()
        {
            return _items.Values.OfType<T>().ToList();
        }

        public void Delete(Identity id)
        {
            _items.Remove(id);
        }
    }

    public class DynamicDataStoreFactory
    {
        private static readonly DynamicDataStoreFactory _instance = new DynamicDataStoreFactory();
        private readonly Dictionary<Type, DynamicDataStore> _stores = new Dictionary<Type, DynamicDataStore>();

        public static DynamicDataStoreFactory Instance
        {
            get { return _instance; }
        }

        public DynamicDataStore GetStore(Type type)
        {
            DynamicDataStore store;
            return _stores.TryGetValue(type, out store) ? store : null;
        }

        public DynamicDataStore CreateStore(Type type)
        {
            return _stores[type] = new DynamicDataStore(type);
        }
    }
}

namespace EPiServer.Data.Entity
{
    public interface IReadOnly
    {
        object CreateWritableClone();
        bool IsReadOnly { get; }
        void MakeReadOnly();
    }

    public interface IReadOnly<T> : IReadOnly
    {
        new T CreateWritableClone();
    }
}

namespace EPiServer.Filters
{
    using EPiServer.Core;

    public enum CompareCondition
    {
        /// <summary>
        /// Equal is the only condition in this stub; EPiServer's CompareCondition also has
        /// NotEqual, GreaterThan, LessThan and StartsWith, among others.
        /// </summary>
        Equal
    }

    public interface IPageFilter
    {
        void Filter(PageDataCollection pages);
    }

    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(PageDataCollection pages)
        {
            Pages = pages;
        }

        public PageDataCollection Pages { get; private set; }
    }

    public class PropertyCriteria
    {
        public CompareCondition Condition { get; set; }
        public string Name { get; set; }
        public PropertyDataType Type { get; set; }
        public string Value { get; set; }
        public bool Required { get; set; }
    }

    public class PropertyCriteriaCollection : List<PropertyCriteria>
    {
    }
}
//eof
