/*
 * Holds the names under which this module registers its services in Autofac.
 */
using Autofac;

namespace Solrolin.Common.Properties.Module
{
    static class ProvidedExtension
    {
        internal static class Properties
        {
            public static string PropertyService = "Properties.PropertyService";
        }
    }
}
