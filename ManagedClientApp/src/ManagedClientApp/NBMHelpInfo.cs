/*
 * Keeps a single NBMHelpInfo, created on the first GetNBMHelpInfo call and returned afterwards;
 * the private constructor prevents other instances.
 */
namespace ManagedClientApp
{
    public partial class NBMHelpInfo
    {
        static NBMHelpInfo m_NBMHelpInfo = null;

        private NBMHelpInfo()
        {

        }

        public static NBMHelpInfo GetNBMHelpInfo()
        {
            if (m_NBMHelpInfo == null)
            {
                m_NBMHelpInfo = new NBMHelpInfo();
            }
            return m_NBMHelpInfo;
        }

    }
}
