/*
 * Looks up a localized resource string by key in Resources.Culture and fills its placeholders from
 * args.
 */
using System.Text;

using ManagedLocalizationResourceStrings.Properties;

    
namespace commonlib
{
    public class CStrUtils
    {
        public static  string LoadCString(string strTitle, params object[] args)
        {
            return string.Format(Resources.ResourceManager.GetString(strTitle, Resources.Culture), args);
        }
    }
}
