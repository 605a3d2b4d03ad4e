/*
 * Contract for a logging service that records HTTP errors, exceptions and informational messages,
 * optionally taking the current HttpContext, and returns stored entries as ILogItem records.
 */
using System;
using System.Collections.Generic;
using System.Web;

using DorbeLor.Core.Infrastructure.Interfaces.Model;

namespace DorbeLor.Core.Infrastructure.Interfaces.Providers
{
    /// <summary>
    /// Interface Contingent for log providers
    /// </summary>
    public interface IExceptionLogProvider
    {
        void LogHttpException(HttpContext context);
        void LogException(Exception ex, HttpContext context = null);
        void LogInformation(string message, string category, HttpContext context = null);
        IEnumerable<ILogItem> GetLogs();
    }
}
