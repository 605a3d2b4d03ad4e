using System;
using System.Linq;
using System.Linq.Expressions;

namespace DorbeLor.Core.Infrastructure.Interfaces.Repositories
{
    /// <summary>
    /// Provides a access abstraction for specified data record storage model
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// Get a Queryable representation of the model
        /// </summary>
        /// <typeparam name="TEntity">the specified model to query</typeparam>
        /// <returns>An IQueryable of that model</returns>
        IQueryable<TEntity> GetQuery<TEntity>() where TEntity : class;

        /// <summary>
        /// Get all records off a queryable model
        /// </summary>
        /// <typeparam name="TEntity">A Specified</typeparam>
        /// <returns>An IQueryable of that model</returns>
        IQueryable<TEntity> GetAll<TEntity>() where TEntity : class;

        /// <summary>
        /// Perform a linq filter on a queryable model using a Linq Expression
        /// </summary>
        /// <typeparam name="TEntity">the model to query</typeparam>
        /// <param name="predicate">a where clause predicate</param>
        /// <returns>An IQueryable of the filtered set</returns>
        IQueryable<TEntity> Find<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : class;

        /// <summary>
        /// Gets a single model instance using a where clause predicate
        /// </summary>
        /// <typeparam name="TEntity">The model type to search of</typeparam>
        /// <param name="predicate">the where clause predicate</param>
        /// <returns>An instance of the specified model</returns>
        TEntity Single<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : class;

        /// <summary>
        /// Get the first instance of the specified model using a where clause predicate filter
        /// </summary>
        /// <typeparam name="TEntity">the model to query against</typeparam>
        /// <param name="predicate">the where clause predicate to find by</param>
        /// <returns>the first instance of the specified model from the queryable or null</returns>
        TEntity First<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : class;

        /// <summary>
        /// add a new model instance to the database 
        /// does not automatically commit the transaction a SaveChange() call is required
        /// </summary>
        /// <typeparam name="TEntity">the model to create</typeparam>
        /// <param name="entity">an instance of the model to create</param>
        void Add<TEntity>(TEntity entity) where TEntity : class;

        /// <summary>
        /// deletes an instance of the specified model from the database
        /// does not automatically commit the transaction a SaveChange() call is required
        /// </summary>
        /// <typeparam name="TEntity">a instance of the model to remove</typeparam>
        /// <param name="entity">the model instace to remove</param>
        void Delete<TEntity>(TEntity entity) where TEntity : class;

        /// <summary>
        /// Attach an existing model detatched from the current database context
        /// </summary>
        /// <typeparam name="TEntity">The model to attach</typeparam>
        /// <param name="entity">an instance of th model to attach</param>
        void Attach<TEntity>(TEntity entity) where TEntity : class;

        /// <summary>
        /// Save all pending changes resulting from Add/Delete or entity updating
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Cancel all pending changes instead of saving them
        /// </summary>
        void CancelChanges();

        /// <summary>
        /// This flag is the only member of this interface without a description, so its effect is
        /// set entirely by the implementation.
        /// </summary>
        bool DisableCacheing { get; set; }
    }
}
