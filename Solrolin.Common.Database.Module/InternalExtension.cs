/*
 * Name keys this module uses among its own registrations. Their text matches keys in the provided
 * and optional classes, so registrations line up.
 */
using Solrolin.Common.Application.Ribbon.ViewModels;

namespace Solrolin.Common.Database.Module
{
    internal static class InternalExtension
    {
        internal static class Database
        {
            public static string DatabaseManager = "Database.DatabaseManager";

            internal static class RibbonTabs
            {
                public static string Database = "Database.RibbonTabs.Database";
            }
        }
    }
}
