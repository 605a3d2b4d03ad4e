/*
 * Records HTTP errors, application exceptions and informational messages as log items in a
 * repository, and keeps that repository within a configured size. Each public logging method
 * builds a LogItem from the supplied HttpContext or the current one, sets its category and
 * priority, and hands it to AddLogItem. AddLogItem stores the item and then trims the oldest
 * entries. Exceptions raised while logging are caught and discarded, so a logging call does not
 * throw to its caller. GetLogs returns everything the repository holds, unfiltered.
 */
using DorbeLor.Core.Infrastructure.Interfaces.Model;
using DorbeLor.Core.Infrastructure.Interfaces.Providers;
using DorbeLor.Core.Infrastructure.Interfaces.Repositories;
using DorbeLor.Core.Infrastructure.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Web;

namespace DorbeLor.Core.Infrastructure.Providers
{
    public class ExceptionLogProvider : IExceptionLogProvider
    {
        /// <summary>
        /// Taken from Global once, in the constructor; adding, trimming and reading all go through
        /// this instance.
        /// </summary>
        IExceptionLogRepository _repository;
        /// <summary>
        /// Compared with stack frame type names so that GetCallingMethodName skips this class's own
        /// frames; it must match the class name.
        /// </summary>
        static readonly string _ClassName = "ExceptionLogProvider";

        //priorities go from 1 (most critical) and up
        static readonly int _Priority_Exception = 1;
        /// <summary>
        /// Lower numbers mean more critical, so HTTP errors rank below exceptions and above
        /// information.
        /// </summary>
        static readonly int _Priority_HttpException = 2;
        static readonly int _Priority_Information = 5;

        enum ExceptionCategories
        {
            HttpException,
            ApplicationException
        }

        public ExceptionLogProvider()
        {
            _repository = Global.ExceptionLogRepository;
        }

        public void LogHttpException(HttpContext context)
        {
            try
            {
                // Only responses whose status differs from 200 are logged, so a 404 or 500 is
                // recorded and a 200 is not.
                if (context.Response.StatusCode != (int)HttpStatusCode.OK)
                {
                    LogItem httpException = new LogItem(context)
                    {
                        Category = ExceptionCategories.HttpException.ToString(),
                        Priority = _Priority_HttpException
                    };
                    AddLogItem(httpException);
                }
            }
            catch (Exception)
            {
            }
        }

        public void LogException(Exception ex, HttpContext context = null)
        {
            try
            {
                context = context ?? HttpContext.Current;
                LogItem exceptionLog = new LogItem(context)
                {
                    Category = ExceptionCategories.ApplicationException.ToString(),
                    Exception = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    Priority = _Priority_Exception,
                    SourceMethod = GetCallingMethodName()
                };

                AddLogItem(exceptionLog);
            }
            catch (Exception)
            {
            }
        }

        public void LogInformation(string message, string category, HttpContext context = null)
        {
            try
            {
                context = context ?? HttpContext.Current;
                LogItem informationLog = new LogItem(context)
                {
                    Message = message,
                    Category = category,
                    Priority = _Priority_Information,
                    SourceMethod = GetCallingMethodName()
                };

                AddLogItem(informationLog);
            }
            catch (Exception)
            {
            }
        }

        private void AddLogItem(DorbeLor.Core.Infrastructure.Model.LogItem logItem)
        {
            _repository.Add(logItem);
            EnsureMaxItems();
        }

        private void EnsureMaxItems()
        {
            if (Configuration.Core.ErrorHandling.MaxLogItems > 0)
            {
                // Trimming runs only for a positive limit, so zero or a negative value disables
                // it.
                int logItemCount = _repository.GetAll().Count();

                if (logItemCount > Configuration.Core.ErrorHandling.MaxLogItems)
                {
                    // Orders the items newest first and skips the newest MaxLogItems, so the rest
                    // are deleted; with a limit of 100 and 103 items, the 3 oldest go.
                    IQueryable<ILogItem> logItemsForDeletion = _repository.GetAll().OrderByDescending(x => x.LogDate).Skip(Configuration.Core.ErrorHandling.MaxLogItems);
                    foreach (ILogItem logItem in logItemsForDeletion)
                    {
                        _repository.Delete(logItem);
                    }
                }
            }
        }

        public IEnumerable<ILogItem> GetLogs()
        {
            return _repository.GetAll();
        }

        private string GetCallingMethodName()
        {
            StackTrace stackTrace = new System.Diagnostics.StackTrace();
            // Frame 0 is this method itself, and every frame reflected from this class is skipped,
            // so the first other type's frame is the caller; null is returned if none is found.
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                if (stackTrace.GetFrame(i).GetMethod().ReflectedType.Name != _ClassName)
                {
                    var method = stackTrace.GetFrame(i).GetMethod();
                    return string.Format("{0}.{1}", method.ReflectedType.FullName, method.Name);
                }
            }

            return null;
        }
    }
}
