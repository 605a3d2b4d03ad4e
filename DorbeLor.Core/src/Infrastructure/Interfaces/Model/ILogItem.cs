/*
 * Describes one log record: when it was logged, its priority, category, message and exception
 * text, plus request host, URI, referrer, source method and HTTP status.
 */
using System;

namespace DorbeLor.Core.Infrastructure.Interfaces.Model
{
    /// <summary>
    /// Log Item Data Construct
    /// </summary>
    public interface ILogItem
    {
        DateTime LogDate { get; set; }
        int Priority { get; set; }
        string Category { get; set; }
        string Message { get; set; }
        string Exception { get; set; }
        string Host { get; set; }
        string Uri { get; set; }
        string UrlReferrer { get; set; }
        string SourceMethod { get; set; }
        int HttpStatusCode { get; set; }
    }
}
