/*
 * Name keys for values that other modules must register. The localizer, the data model description
 * and the connection data provider are resolved under these names.
 */
using Solrolin.Framework.WPF.Resources;

namespace Solrolin.Common.Database.Module
{
    internal static class RequiredExtension
    {
        internal static class Database
        {
            public static string ConnectionDataProvider = "Database.ConnectionDataProvider";
            public static string DataModelDescription = "Database.DataModelDescription";
        }

        internal static class Framework
        {
            internal static class WPF
            {
                public static string Localizer = "Framework.WPF.Localizer";
            }
        }
    }
}
