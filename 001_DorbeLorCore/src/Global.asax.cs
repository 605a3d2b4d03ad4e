using System;
using EPiServer.PlugIn;
using DorbeLor.Core.Infrastructure.Interfaces.Repositories;
using Configuration = DorbeLor.Configuration;
using EPiServer;

namespace DorbeLor.Core
{
    public class Global : EPiServer.Global
    {
        protected Global()
        {
        }

        #region GLOBAL-WIDE HELPERS
        /// <summary>
        /// Static method for accessing the Exception Log Repository.
        /// </summary>
        internal static IExceptionLogRepository ExceptionLogRepository
        {
            get
            {
                // Created once and kept in the cache under a fixed key; after eviction a new
                // instance is made. The configured name must resolve through Type.GetType, so a
                // type outside this assembly needs an assembly-qualified name.
                var instance = CacheManager.Get("DorbeLor.IExceptionLogRepository.Instance") as IExceptionLogRepository;
                if (instance == null)
                {
                    var type = Type.GetType(Configuration.Core.ErrorHandling.ExceptionLogRepositoryTypeName);
                    instance = Activator.CreateInstance(type) as IExceptionLogRepository;
                    CacheManager.Add("DorbeLor.IExceptionLogRepository.Instance", instance);
                }
                return instance;
            }//eof prop 
        }//eof prop
        #endregion GLOBAL-WIDE HELPERS
    }//eof class


}//eof namespace
