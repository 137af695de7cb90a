/*
 * Severity levels for log entries, declared from Debug up to Fatal.
 */
namespace Solrolin.Common.Logging
{
    public enum ELogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
