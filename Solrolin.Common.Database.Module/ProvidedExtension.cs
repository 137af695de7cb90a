/*
 * Name keys under which this module publishes its services. The manager key has the same text as
 * the internal one, so lookups from both sides reach the same registration.
 */
using Solrolin.Common.Application.Ribbon.ViewModels;
using Solrolin.Framework.WPF.ViewModels;

namespace Solrolin.Common.Database.Module
{
    internal static class ProvidedExtension
    {
        internal static class Database
        {
            public static string DatabaseManager = "Database.DatabaseManager";
        }

        internal static class Application
        {
            internal static class Ribbon
            {
                public static string Tabs = "Application.Ribbon.Tabs";
            }
        }

        internal static class Framework
        {
            internal static class WPF
            {
                public static string Dialogs = "Framework.WPF.Dialogs";
            }
        }
    }
}
