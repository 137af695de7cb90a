/*
 * Name keys for values other modules may contribute. The ribbon key matches the internal group
 * name, so this module's own group is collected too.
 */
using Solrolin.Common.Application.Ribbon.ViewModels;

namespace Solrolin.Common.Database.Module
{
    internal static class OptionalExtension
    {
        internal static class Database
        {
            public static string ConfigurationFile = "Database.ConfigurationFile";

            internal static class RibbonTabs
            {
                public static string Database = "Database.RibbonTabs.Database";
            }
        }
    }
}
