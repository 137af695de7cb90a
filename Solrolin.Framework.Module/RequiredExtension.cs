/*
 * Holds service names that neither FrameworkModule nor FrameworkWPFModule registers; resolving one
 * by name succeeds only if some other registration uses the same string.
 */
using JetBrains.Annotations;

namespace Solrolin.Framework.Module
{
    [UsedImplicitly]
    internal static class RequiredExtension
    {
        [UsedImplicitly]
        internal static class Framework
        {
            public static string ApplicationShutdownHandler = "Framework.ApplicationShutdownHandler";
            public static string Program = "Framework.Program";
            public static string FrameworkApplicationInfoProvider = "Framework.FrameworkApplicationInfoProvider";
            public static string FrameworkDirectoryProvider = "Framework.FrameworkDirectoryProvider";
            
            [UsedImplicitly]
            internal static class WPF
            {
                /// <summary>
                /// Nested under WPF so its value follows the Framework.WPF prefix used by the other
                /// WPF keys.
                /// </summary>
                public static string DialogWindow = "Framework.WPF.DialogWindow";
            }
        }
    }
}
