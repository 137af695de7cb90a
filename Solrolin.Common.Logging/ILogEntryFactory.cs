/*
 * Turns an arbitrary message object, severity and timestamp into an entry of type TLogEntry.
 */
using System;

namespace Solrolin.Common.Logging
{
    public interface ILogEntryFactory<out TLogEntry>
    {
        TLogEntry CreateLogEntry(object message, ELogLevel logLevel, DateTime timeStamp);
    }
}
