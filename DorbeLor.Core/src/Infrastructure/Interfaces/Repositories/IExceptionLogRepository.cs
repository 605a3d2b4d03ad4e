/*
 * Data access contract for ILogItem records: add, delete and query them as IQueryable so callers
 * can compose further filters.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using DorbeLor.Core.Infrastructure.Interfaces.Model;

namespace DorbeLor.Core.Infrastructure.Interfaces.Repositories
{
    /// <summary>
    /// Repository Interface for ILogItem
    /// </summary>
    public interface IExceptionLogRepository
    {
        void Add(ILogItem logItem);
        System.Linq.IQueryable<ILogItem> GetQuery();
        System.Linq.IQueryable<ILogItem> GetAll();
        /// <summary>
        /// The predicate is an expression tree rather than a delegate, so a query provider can
        /// translate it.
        /// </summary>
        System.Linq.IQueryable<ILogItem> Find(Expression<Func<ILogItem, bool>> predicate);
        ILogItem Single(Expression<Func<ILogItem, bool>> predicate);
        ILogItem First(Expression<Func<ILogItem, bool>> predicate);
        void Delete(ILogItem entity);
    }
}
