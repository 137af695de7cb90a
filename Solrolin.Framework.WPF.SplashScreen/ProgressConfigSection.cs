/*
 * Maps the configuration section onto its splashscreen element; when the lookup yields null, the
 * getter returns a new default element instead.
 */
using System.Configuration;

namespace Solrolin.Framework.WPF.SplashScreen
{
    public class ProgressConfigSection : ConfigurationSection
    {
        [ConfigurationProperty("splashscreen")]
        public SplashScreenConfigElement SplashScreenElement
        {
            get
            {
                return (SplashScreenConfigElement)this["splashscreen"] ?? new SplashScreenConfigElement();
            }
        }
    }
}
