/*
 * Hooks the request pipeline to apply custom redirects, log errors and turn error status codes
 * into custom error pages, each step gated by configuration switches. BeginRequest may redirect
 * before any page handling. Error logs the exception and, when custom errors are on for requests
 * that are not CMS or util requests, clears it and keeps only its status code. EndRequest then
 * logs error status codes and lets HttpExceptionHandler act on the status, using the 404 and 500
 * redirect targets from the customErrors section. The exception log repository is created once by
 * reflection and then read from the cache.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Configuration;
using EPiServer.PlugIn;
using DorbeLor.Core.Infrastructure;
using DorbeLor.Core.Infrastructure.CustomRedirects;
using DorbeLor.Core.Infrastructure.Interfaces.Repositories;
using DorbeLor.Core.Infrastructure.Providers;
using Configuration = DorbeLor.Configuration;
using EPiServer;

namespace DorbeLor.Core
{
    public class Global : EPiServer.Global
    {
        protected Global()
        {
        }

        #region REQUEST HANDLING
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            // Redirection is only tried here when custom redirects are enabled and also set to
            // override existing URLs.
            if (Configuration.Core.CustomRedirects.Enabled && Configuration.Core.CustomRedirects.OverrideExistingUrls)
                CustomRedirectHandler.Current.TryRedirect(false);
        }//eof method

        protected void Application_Error(object sender, EventArgs e)
        {
            Exception exception = Server.GetLastError();
            if (Configuration.Core.ErrorHandling.LogExceptions)
                new ExceptionLogProvider().LogException(exception);
            // With custom error handling on, the status code is left to Application_EndRequest instead
            // of the framework's own error redirect; CMS and util requests keep the framework's.
            if (Configuration.Core.ErrorHandling.CustomErrorsEnabled && !new HttpExceptionHandler().IsUtilOrCmsRequest())
            {
                Server.ClearError();
                // An HttpException keeps its own code, so a thrown 404 stays 404. Any other
                // exception becomes 500.
                Response.StatusCode = exception is HttpException ? ((HttpException)exception).GetHttpCode() : (int)HttpStatusCode.InternalServerError;
            }
        }//eof method

        protected void Application_EndRequest(object sender, EventArgs e)
        {
            // Runs on every request, so error status codes set without a thrown exception are
            // logged as well as those left by Application_Error.
            if (Configuration.Core.ErrorHandling.LogHttpExceptions && HttpExceptionHandler.StatusCodeIsException(Response.StatusCode))
                new ExceptionLogProvider().LogHttpException(Context);
            if (Configuration.Core.ErrorHandling.CustomErrorsEnabled)
            {
                var customErrors = (CustomErrorsSection)WebConfigurationManager.GetSection("system.web/customErrors");
                new HttpExceptionHandler
                {
                    // A code missing from the customErrors section gives a null URL instead of
                    // throwing.
                    ErrorPage404Url = customErrors.Errors["404"] != null ? customErrors.Errors["404"].Redirect : null,
                    ErrorPage500Url = customErrors.Errors["500"] != null ? customErrors.Errors["500"].Redirect : null
                }.HandleStatusCode(Response);
            }
        }//eof method
        #endregion REQUEST HANDLING

        #region GLOBAL-WIDE HELPERS
        /// <summary>
        /// Static method for accessing the Exception Log Repository.
        /// </summary>
        internal static IExceptionLogRepository ExceptionLogRepository
        {
            get
            {
                // On a cache miss, the type named in configuration is loaded and built with its
                // parameterless constructor. If the name does not resolve, Type.GetType returns
                // null and CreateInstance throws.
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
