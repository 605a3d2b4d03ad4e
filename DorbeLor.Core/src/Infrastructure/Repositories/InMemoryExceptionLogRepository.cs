/*
 * Exposes log items through the in-memory store by passing each call to the matching generic base
 * method, with ILogItem as the type argument.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DorbeLor.Core.Infrastructure.Interfaces.Model;
using DorbeLor.Core.Infrastructure.Interfaces.Repositories;

namespace DorbeLor.Core.Infrastructure.Repositories
{
    public class InMemoryExceptionLogRepository : InMemoryRepository,  IExceptionLogRepository
    {
        #region IExceptionLogRepository Members

        /// <summary>
        /// The parameter is typed ILogItem, so every log item is stored in the list keyed by
        /// typeof(ILogItem), whatever its concrete class, and GetAll returns them all together.
        /// </summary>
        public void Add(ILogItem logItem)
        {
            base.Add(logItem);
        }

        public IQueryable<ILogItem> GetQuery()
        {
            return base.GetQuery<ILogItem>();
        }

        public IQueryable<ILogItem> GetAll()
        {
            return base.GetAll<ILogItem>();
        }

        public IQueryable<ILogItem> Find(Expression<Func<ILogItem, bool>> predicate)
        {
            return base.Find<ILogItem>(predicate);
        }

        public ILogItem Single(Expression<Func<ILogItem, bool>> predicate)
        {
            return base.Single<ILogItem>(predicate);
        }

        public ILogItem First(Expression<Func<ILogItem, bool>> predicate)
        {
            return base.First<ILogItem>(predicate);
        }

        public void Delete(ILogItem entity)
        {
            base.Delete<ILogItem>(entity);
        }

        #endregion
    }
}
