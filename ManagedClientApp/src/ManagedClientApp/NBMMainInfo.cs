/*
 * Keeps a single NBMMainInfo, created on the first GetNBMClientApp call and returned afterwards;
 * the private constructor prevents other instances.
 */
namespace ManagedClientApp
{
    class NBMMainInfo
    {
        static NBMMainInfo m_NBMMainInfo = null;

        private NBMMainInfo()
        {

        }

        public static NBMMainInfo GetNBMClientApp()
        {
            if (m_NBMMainInfo == null)
            {
                m_NBMMainInfo = new NBMMainInfo();
            }
            return m_NBMMainInfo;
        }

    }
}
