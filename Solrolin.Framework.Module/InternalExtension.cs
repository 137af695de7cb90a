/*
 * Holds the Autofac service name under which FrameworkWPFModule registers its dialog view-model
 * for use inside this assembly.
 */
using JetBrains.Annotations;

namespace Solrolin.Framework.Module
{
    [UsedImplicitly]
    internal static class InternalExtension
    {
        [UsedImplicitly]
        internal static class Framework
        {
            [UsedImplicitly]
            internal static class WPF
            {
                public static string DialogViewModel = "Framework.WPF.DialogViewModel";
            }
        }
    }
}
