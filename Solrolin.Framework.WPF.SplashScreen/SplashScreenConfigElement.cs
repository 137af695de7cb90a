/*
 * Reads the splashscreen element's attributes as raw strings: content is required, and topmost is
 * optional with the text default true.
 */
using System.ComponentModel;
using System.Configuration;

namespace Solrolin.Framework.WPF.SplashScreen
{
    public class SplashScreenConfigElement : ConfigurationElement
    {
        [ConfigurationProperty("content", IsRequired = true)]
        public string Content
        {
            get
            {
                return (string)this["content"];
            }
        }

        /// <summary>
        /// Kept as text; SplashScreenLoader.Run treats any value that does not parse as a boolean
        /// as true.
        /// </summary>
        [ConfigurationProperty("topmost", IsRequired = false, DefaultValue = "true")]
        public string Topmost
        {
            get
            {
                return (string)this["topmost"];
            }
        }
    }
}
