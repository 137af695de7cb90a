/*
 * Holds the name of the system-wide semaphore that the splash thread releases to wake the caller
 * waiting in SplashScreenLoader.Show; both use it with the process id, so that instances started
 * together do not share it.
 */
namespace Solrolin.Framework.WPF.SplashScreen
{
    public class Constants
    {
        public const string SemaphoreName = @"SAF.SplashScreen.6D112F32-A7F7-487E-850E-E65514A26253";

        internal static string ProcessSemaphoreName
        {
            get { return SemaphoreName + System.Diagnostics.Process.GetCurrentProcess().Id; }
        }
    }
}
