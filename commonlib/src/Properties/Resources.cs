using System.Globalization;
using System.Resources;

namespace ManagedLocalizationResourceStrings.Properties
{
    /// <summary>
    /// The localized strings of Resources.resx, looked up by key.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ManagedLocalizationResourceStrings.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }
    }
}
