/*
 * Holds the names under which FrameworkModule and FrameworkWPFModule register the services they
 * supply, so other code can resolve them by name.
 */
using JetBrains.Annotations;

namespace Solrolin.Framework.Module
{
    [UsedImplicitly]
    internal static class ProvidedExtension
    {
        [UsedImplicitly]
        internal static class Framework
        {
            /// <summary>
            /// Changing one of these values breaks any ResolveNamed call that still uses the old
            /// string.
            /// </summary>
            public static string DefaultApplicationShutdownHandler = "Framework.DefaultApplicationShutdownHandler";
            public static string EventAggregator = "Framework.EventAggregator";
            public static string CommandFactory = "Framework.CommandFactory";
            public static string ServiceLocator = "Framework.ServiceLocator";

            [UsedImplicitly]
            internal static class WPF
            {
                public static string Localizer = "Framework.WPF.Localizer";
            }
        }
    }
}
