/*
 * Reports an adapter's addresses and whether the network responds. GetClientIPAddress looks up
 * address info by adapter name and formats it into one display string. IsNetworkAlive runs a ping
 * check first and tries HTTP only when asked to and when the ping result is 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace commonlib
{
    public partial class CIPUtils
    {
        /// <summary>
        /// <para>Gets the client/server ip address from the adapter</para>
        /// </summary>
        public static  int GetClientIPAddress(string strAdapterName,
            ref string strAddress)
        {
            CIpAddressInfo pIpInfo = null;
            int bResult;

            CMacAddress pMacAddress = null;

            pIpInfo = null;

            strAddress = string.Empty;

            pMacAddress = new CMacAddress();
            pIpInfo = new CIpAddressInfo();

            bResult = GetClientAddressFromName(ref strAdapterName, ref pMacAddress, ref pIpInfo);

            // With IPv4 A and IPv6 B the string is "A\B". With only B it is "\B". Otherwise it is
            // A alone, which may be empty.
            if (0 != bResult)
            {
                if (!string.IsNullOrEmpty(pIpInfo.strIPV4) && !string.IsNullOrEmpty(pIpInfo.strIPV6))
                {
                    strAddress = string.Format("{0}\\{1}", pIpInfo.strIPV4, pIpInfo.strIPV6);
                }
                else if (string.IsNullOrEmpty(pIpInfo.strIPV4) && !string.IsNullOrEmpty(pIpInfo.strIPV6))
                {
                    strAddress = string.Format("\\{0}", pIpInfo.strIPV6);
                }
                else
                {
                    strAddress = pIpInfo.strIPV4;
                }
            }

            // The placeholder is also used when the lookup failed, while bResult still carries the
            // lookup's own result.
            if (string.IsNullOrEmpty(strAddress))
            {
                strAddress = ("Not Available");
            }

            return bResult;
        }


        /// <summary>
        /// <para>Is the network alive</para>
        /// </summary>
        public static int IsNetworkAlive(int bHttp, int bUseDns,
            List<string> pOverrideList, int bUseSingleServer)
        {
            CPing pPing = null;
            int iResult;

            pPing = new CPing();

            iResult = pPing.IsPingAlive(bUseDns, pOverrideList,
                    bUseSingleServer);

            // HTTP runs only when ping gave 0 and bHttp is nonzero, and its result then replaces
            // the ping result.
            if (0 == iResult && 0 != bHttp)
            {
                iResult = IsHttpAlive(pOverrideList);
            }

            return iResult;
        }
    }
}
