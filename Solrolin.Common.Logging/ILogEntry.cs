/*
 * A read-only log record exposing its severity, timestamp and message text.
 */
using System;

namespace Solrolin.Common.Logging
{
    public interface ILogEntry
    {
        ELogLevel LogLevel { get; }

        DateTime TimeStamp { get; }

        String Message { get; }
    }
}
