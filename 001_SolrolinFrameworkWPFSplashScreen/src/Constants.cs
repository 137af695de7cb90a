/*
 * Holds the name of the system-wide semaphore that the splash thread releases to wake the caller
 * waiting in SplashScreenLoader.Show; both add the process id to it.
 */
namespace Solrolin.Framework.WPF.SplashScreen
{
    public class Constants
    {
        public const string SemaphoreName = @"SAF.SplashScreen.6D112F32-A7F7-487E-850E-E65514A26253";
    }
}
