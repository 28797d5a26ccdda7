/*
 * Reads adapter addresses and checks network reachability through the .NET network-information,
 * HTTP and ping APIs. GetClientAddressFromName fills the caller's MAC and address objects from the
 * first interface whose id or name matches. IsHttpAlive and CPing.IsPingAlive both get their
 * server list from CPing.GetOverrideList, which prefers the caller's list and otherwise reads the
 * PingOverrideList setting through AppParam. Each check tries the servers in order, returns 1 at
 * the first one that answers and 0 when none does. Every probe failure is swallowed, so a bad
 * server only moves the loop on.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace commonlib
{
    public partial class CIPUtils
    {
        /// <summary>
        /// <para>Gets the MAC, IPv4, IPv6 and gateway addresses of the adapter with this name or
        /// id; 0 when no such adapter is up</para>
        /// </summary>
        public static int GetClientAddressFromName(ref string strAdapterName,
            ref CMacAddress pMacAddress, ref CIpAddressInfo pIpInfo)
        {
            // Matches by Id or Name, ignoring case. The first matching interface ends the search,
            // whether or not it has any addresses.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (!string.Equals(nic.Id, strAdapterName, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(nic.Name, strAdapterName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // The MAC array is replaced whenever an interface matches.
                pMacAddress.ucDot11MacAddress = nic.GetPhysicalAddress().GetAddressBytes();
                IPInterfaceProperties props = nic.GetIPProperties();
                foreach (UnicastIPAddressInformation addr in props.UnicastAddresses)
                {
                    // A field already set on entry is kept, so only empty fields are filled. With
                    // two IPv4 addresses, strIPV4 gets the first one listed.
                    if (addr.Address.AddressFamily == AddressFamily.InterNetwork && string.IsNullOrEmpty(pIpInfo.strIPV4))
                    {
                        pIpInfo.strIPV4 = addr.Address.ToString();
                    }
                    else if (addr.Address.AddressFamily == AddressFamily.InterNetworkV6 && string.IsNullOrEmpty(pIpInfo.strIPV6))
                    {
                        pIpInfo.strIPV6 = addr.Address.ToString();
                    }
                }
                // Only the first gateway is taken. With no gateway, strGateway keeps whatever it
                // held.
                foreach (GatewayIPAddressInformation gateway in props.GatewayAddresses)
                {
                    pIpInfo.strGateway = gateway.Address.ToString();
                    break;
                }
                // 1 means a matching interface was found, even if no address field was filled.
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// <para>Is any of the servers answering HTTP</para>
        /// </summary>
        public static int IsHttpAlive(List<string> pOverrideList)
        {
            foreach (string strServer in CPing.GetOverrideList(pOverrideList))
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + strServer + "/");
                    // Each attempt waits up to 3000 ms, so n silent servers can take about 3n
                    // seconds.
                    request.Timeout = 3000;
                    // The response is disposed at once; only its arrival matters.
                    using (request.GetResponse())
                    {
                        return 1;
                    }
                }
                catch (WebException e)
                {
                    // Any HTTP answer, an error status included, shows the server is reachable.
                    if (e.Response != null)
                    {
                        e.Response.Close();
                        return 1;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Reached when the list is empty or every server failed without any HTTP response.
            return 0;
        }
    }

    /// <summary>
    /// <para>Pings the override servers (given, or else the PingOverrideList setting) and, when
    /// asked, the DNS servers of the adapters</para>
    /// </summary>
    public class CPing
    {
        /// <summary>
        /// Returns the caller's own list instance, not a copy, when one is given. Otherwise the
        /// setting is split on commas, semicolons and spaces with empty entries dropped, so "a,
        /// b;;c" gives [a, b, c].
        /// </summary>
        public static List<string> GetOverrideList(List<string> pOverrideList)
        {
            if (pOverrideList != null)
            {
                return pOverrideList;
            }
            using (AppParam appParam = new AppParam(AppParam.GetDefaultAppRegPath()))
            {
                return new List<string>(appParam.GetPingOverrideList().Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public int IsPingAlive(int bUseDns, List<string> pOverrideList, int bUseSingleServer)
        {
            // Copies the list so that adding DNS servers leaves the caller's list untouched.
            // Override servers come first, so they are always tried before any DNS server.
            List<string> servers = new List<string>(GetOverrideList(pOverrideList));
            if (bUseDns != 0)
            {
                // Every interface adds its DNS servers, so a server shared by several adapters
                // appears, and may be pinged, more than once.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (IPAddress dns in nic.GetIPProperties().DnsAddresses)
                    {
                        servers.Add(dns.ToString());
                    }
                }
            }
            // Single-server mode keeps only the first entry. That is the first override server, or
            // the first DNS server when the override list is empty.
            if (bUseSingleServer != 0 && servers.Count > 1)
            {
                servers.RemoveRange(1, servers.Count - 1);
            }

            foreach (string strServer in servers)
            {
                try
                {
                    using (Ping ping = new Ping())
                    {
                        // Each ping waits up to 2000 ms. Any status other than Success, or an
                        // exception such as an unresolvable name, moves on to the next server.
                        if (ping.Send(strServer, 2000).Status == IPStatus.Success)
                        {
                            return 1;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return 0;
        }
    }
}
