/*
 * A contract that holds a factory for entries, registers handlers with a filter expression and
 * async flag, and dispatches named messages with severity and timestamp.
 */
using System;

namespace Solrolin.Common.Logging
{
    public interface ILoggingDispatcher<TLogEntry> where TLogEntry : class
    {
        ILogEntryFactory<TLogEntry> LogEntryFactory { get; set; }

        void Register(Action<TLogEntry, ELogLevel, DateTime> action, string filterExpression, bool async);

        void DispatchMessage(object message, string name, ELogLevel logLevel, DateTime timeStamp);
    }
}
