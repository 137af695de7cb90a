/*
 * Names of services this module resolves by name but does not register itself.
 */
using Autofac;

namespace Solrolin.Common.Properties.Module
{
    static class RequiredExtension
    {
        internal static class Framework
        {
            public static string ApplicationShutdownHandler = "Framework.ApplicationShutdownHandler";
        }
    }
}
