/*
 * Holds the name other registrations may use for dialog view-model descriptors; FrameworkWPFModule
 * collects them, and none are required.
 */
using JetBrains.Annotations;

namespace Solrolin.Framework.Module
{
    [UsedImplicitly]
    internal static class OptionalExtension
    {
        [UsedImplicitly]
        internal static class Framework
        {
            [UsedImplicitly]
            internal static class WPF
            {
                public static string Dialogs = "Framework.WPF.Dialogs";
            }
        }
    }
}
