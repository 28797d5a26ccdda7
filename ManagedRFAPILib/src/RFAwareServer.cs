using System;
using System.Diagnostics;

using WLRemoting;
using commonlib;

namespace ManagedRFAPILib
{
    public partial class RFAware
    {
        /*****************************************************************
         * Function Name  : GetAppRegPath
         * Return type    : string
         * Description    : The application's registry path, the same one
         *                  the server and the other clients use.
         *****************************************************************/
        public static string GetAppRegPath()
        {
            return AppParam.GetDefaultAppRegPath();
        }

        /*****************************************************************
         * Function Name  : GetTrayFrame
         * Parameter      : IAdapterObject - an adapter the server lists
         * Description    : Takes the first wireless adapter the server
         *                  lists as the one RF data is read from.
         *****************************************************************/
        private void GetTrayFrame(IAdapterObject pAdapterObject)
        {
            IWlAdapterObject pWlAdapter = pAdapterObject as IWlAdapterObject;
            if (pWlAdapter != null && m_pWlAdapter == null)
            {
                m_pWlAdapter = pWlAdapter;
            }
        }

        /*****************************************************************
         * Function Name  : LaunchAPInterface
         * Description    : Opens the access point's web page at the
         *                  gateway the adapter reports, if there is one.
         *****************************************************************/
        public void LaunchAPInterface()
        {
            string strGateway = m_pWlAdapter.GetNetworkStatus().strGatewayIPAddress;
            if (!string.IsNullOrEmpty(strGateway))
            {
                try
                {
                    Process.Start("http://" + strGateway + "/");
                }
                catch (Exception e)
                {
                    WLog.LogWlErr("Unable to open the access point page: {0}\n", e.Message);
                }
            }
        }

        /*****************************************************************
         * Function Name  : GetInstallVersion
         * Return type    : string
         * Description    : The driver version the adapter reports.
         *****************************************************************/
        public string GetInstallVersion()
        {
            RevInformation rev = m_pWlAdapter.GetRevInfo();
            return (rev == null) ? string.Empty : CUtils.GetDriverVersionString(rev.driverrev);
        }
    }
}
