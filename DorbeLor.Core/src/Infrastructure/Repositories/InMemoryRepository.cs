/*
 * Keeps entities in process memory in a static dictionary that maps each entity type to a List of
 * that type; every instance shares it, and a list is created on first use. Query methods wrap the
 * live list with AsQueryable, so filters run when the result is enumerated and see the list as it
 * is at that moment. Add and Delete lock the list while changing it. Attach, SaveChanges and
 * CancelChanges do nothing, and SaveChanges with options throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using DorbeLor.Core.Infrastructure.Interfaces.Model;
using DorbeLor.Core.Infrastructure.Interfaces.Repositories;

namespace DorbeLor.Core.Infrastructure.Repositories
{
    public class InMemoryRepository : IRepository
    {
        /// <summary>
        /// Static and shared by every request: the dictionary and each list are locked while they
        /// change.
        /// </summary>
        public static Dictionary<Type, object> _collection = new Dictionary<Type, object>();
        /// <summary>
        /// The check and the add happen under one lock, so two first callers for a new type get the
        /// same list; the as cast matches because this method and SetCollection both store a
        /// List&lt;TEntity&gt; under typeof(TEntity).
        /// </summary>
        public List<TEntity> GetCollection<TEntity>() where TEntity : class
        {
            lock (_collection)
            {
                if (!_collection.ContainsKey(typeof(TEntity)))
                {
                    _collection.Add(typeof(TEntity), new List<TEntity>());
                }

                return _collection[typeof(TEntity)] as List<TEntity>;
            }
        }

        /// <summary>
        /// Swaps the list for TEntity; lists already returned by GetCollection still point at the
        /// old one.
        /// </summary>
        public void SetCollection<TEntity>(List<TEntity> collection) where TEntity : class
        {
            lock (_collection)
            {
                if (!_collection.ContainsKey(typeof(TEntity)))
                {
                    _collection.Add(typeof(TEntity), collection);
                } else
                {
                    _collection[typeof(TEntity)] = collection;
                }
            }
        }

        public IQueryable<TEntity> GetQuery<TEntity>() where TEntity : class
        {
            return GetCollection<TEntity>().AsQueryable();
        }

        public IQueryable<TEntity> GetAll<TEntity>() where TEntity : class
        {
            return GetQuery<TEntity>();
        }

        public IQueryable<TEntity> Find<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : class
        {
            return GetQuery<TEntity>().Where(predicate);
        }

        /// <summary>
        /// First returns null when nothing matches; Single also returns null then, but throws
        /// InvalidOperationException when more than one item matches.
        /// </summary>
        public TEntity First<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : class
        {
            return GetQuery<TEntity>().Where(predicate).FirstOrDefault();
        }

        public TEntity Single<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : class
        {
            return GetQuery<TEntity>().Where(predicate).SingleOrDefault();
        }

        public void Add<TEntity>(TEntity entity) where TEntity : class
        {
            var collection = GetCollection<TEntity>();
            lock (collection) collection.Add(entity);
        }

        public void Delete<TEntity>(TEntity entity) where TEntity : class
        {
            var collection = GetCollection<TEntity>();
            // List.Remove drops only the first equal entry and leaves the list unchanged when the
            // entity is absent.
            lock (collection) collection.Remove(entity);
        }

        public void Attach<TEntity>(TEntity entity) where TEntity : class
        {
            // Not Implemented: InMemoryRepository
        }

        public void SaveChanges()
        {
            // Not Implemented: InMemoryRepository
        }

        public void SaveChanges(SaveOptions options)
        {
            throw new NotSupportedException();
        }
 
        public void CancelChanges()
        {
        }

        private bool _disableCacheing;
        public bool DisableCacheing
        {
            get
            {
                return _disableCacheing;
            }
            set
            {
                _disableCacheing = value;
            }
        }

        


    }
}
