/*
 * Picks the wireless adapter to manage, keeps its settings in per-adapter AppParam strings, and
 * turns those settings into a driver config and per-connection filters. NBMOptions stores the
 * twelve bandwidth values and the enabled flag. NBMConfiguration stores process names with their
 * priorities. SetTrfMgmtConfig reads both and sends the config through the adapter. It then maps
 * each connection owned by a configured process to a filter keyed on its local port, and passes
 * the list to SetTrfMgmtFilters, which clears the adapter's filters and sets the new ones. Nothing
 * reaches the adapter until GetTrayFrame has stored one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

using commonlib;
using WLRemoting;

namespace ManagedClientApp
{
    public partial class NBMClientApp
    {
        /// <summary>
        /// Takes the first wireless adapter the server lists as the one to manage.
        /// </summary>
        void GetTrayFrame(IAdapterObject pDisplayAdapter)
        {
            // Adapters that are not wireless give null here and are skipped. Once one adapter is
            // stored, every later call returns early, so the first wireless adapter offered stays
            // the managed one.
            IWlAdapterObject pWlAdapter = pDisplayAdapter as IWlAdapterObject;
            if (pWlAdapter == null || m_pWlAdapter != null)
            {
                return;
            }
            m_pWlAdapter = pWlAdapter;
            m_strAdaptor = pWlAdapter.GetID();
            // Created once along with the adapter, so all later settings access goes through this
            // adapter's ID.
            mpAppParam = new AppParam(GetAppRegPath(), m_strAdaptor, 0);
        }

        /// <summary>
        /// Null until GetTrayFrame has stored a wireless adapter, and NBMHelpInfo checks for that
        /// null.
        /// </summary>
        internal IWlAdapterObject GetWlAdapter()
        {
            return m_pWlAdapter;
        }

        /// <summary>
        /// Replaces the adapter's filters with these; 1 on success.
        /// </summary>
        public unsafe int SetTrfMgmtFilters(trf_mgmt_filter* pFilters, uint count)
        {
            if (m_pWlAdapter == null)
            {
                return 0;
            }
            ValueType failReason = 0u;
            // Clearing first turns the server's merging SetNMFilters into a replace. If the clear
            // fails, the old filters stay and 0 is returned without trying to set new ones.
            int bResult = m_pWlAdapter.ClearAllNMFilters(ref failReason);
            // A count of 0 returns the clear's result, so an empty list leaves the adapter with no
            // filters.
            if (bResult == 0 || count == 0)
            {
                return bResult;
            }

            NMMgmtFilterList filterList = new NMMgmtFilterList();
            filterList.numFilters = count;
            filterList.filters = new NMMgmtFilter[count];
            // Only destination IP, ports, protocol and priority are carried over; the server
            // writes zero into every other byte of each record.
            for (int i = 0; i < count; ++i)
            {
                NMMgmtFilter filter = new NMMgmtFilter();
                filter.dstIPAddr = pFilters[i].dst_ip_addr;
                filter.dstPort = pFilters[i].dst_port;
                filter.srcPort = pFilters[i].src_port;
                filter.protocol = FromUnManagedMgmtProtocol(pFilters[i].prot);
                filter.priority = FromUnManagedMgmtPriority(pFilters[i].priority);
                filterList.filters[i] = filter;
            }
            // failReason ends up holding the driver status of whichever call ran last.
            return m_pWlAdapter.SetNMFilters(filterList, ref failReason);
        }

        /// <summary>
        /// Pushes the saved bandwidth config to the adapter, then, while the manager is enabled, a
        /// filter for each TCP and UDP endpoint of each configured process with its priority.
        /// </summary>
        public unsafe void SetTrfMgmtConfig()
        {
            if (m_pWlAdapter == null)
            {
                return;
            }

            BandwidthConfig config = new BandwidthConfig();
            using (NBMOptions options = GetNBMOptions())
            {
                options.GetCtrlSettings(config);
            }
            // mTrfMgmtConfig keeps the last config sent, in the driver's field layout. Index 0 of
            // each min bandwidth array is high, 1 is medium and 2 is low.
            NBMOptions.ToTrfMgmtConfig(config, mTrfMgmtConfig);
            NMMgmtConfig nmConfig = new NMMgmtConfig();
            nmConfig.trfMgmtEnabled = mTrfMgmtConfig->trf_mgmt_enabled;
            nmConfig.flags = mTrfMgmtConfig->flags;
            nmConfig.hostIPAddr = mTrfMgmtConfig->host_ip_addr;
            nmConfig.hostSubnetMask = mTrfMgmtConfig->host_subnet_mask;
            nmConfig.downlinkBandwidth = mTrfMgmtConfig->downlink_bandwidth;
            nmConfig.uplinkBandwidth = mTrfMgmtConfig->uplink_bandwidth;
            nmConfig.minTxBandwidthHigh = mTrfMgmtConfig->min_tx_bandwidth[0];
            nmConfig.minTxBandwidthMedium = mTrfMgmtConfig->min_tx_bandwidth[1];
            nmConfig.minTxBandwidthLow = mTrfMgmtConfig->min_tx_bandwidth[2];
            nmConfig.minRxBandwidthHigh = mTrfMgmtConfig->min_rx_bandwidth[0];
            nmConfig.minRxBandwidthMedium = mTrfMgmtConfig->min_rx_bandwidth[1];
            nmConfig.minRxBandwidthLow = mTrfMgmtConfig->min_rx_bandwidth[2];
            ValueType failReason = 0u;
            // A failed config is only logged, and the filters below are still pushed.
            if (m_pWlAdapter.SetNMConfig(nmConfig, ref failReason) == 0)
            {
                WLog.LogWlErr("Unable to set the traffic management config ({0})\n", failReason);
            }

            ValueType bEnabled = true;
            List<ProcessList> configured = new List<ProcessList>();
            using (NBMConfiguration configuration = GetNBMConfiguration())
            {
                // false asks for every configured process, running or not, because the connections
                // below decide which ones get filters. bEnabled comes back as the saved enabled
                // flag.
                configuration.UpdateConfigList(false, ref bEnabled, ref configured);
            }
            // Names compare case-insensitively, and if a name is configured twice the later
            // entry's priority wins.
            Dictionary<string, int> priorities = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (ProcessList process in configured)
            {
                priorities[process.ProcessName] = process.Priority;
            }

            List<trf_mgmt_filter> filters = new List<trf_mgmt_filter>();
            Dictionary<uint, string> names = new Dictionary<uint, string>();
            // When disabled, the loop runs over an empty list, so the filter list ends empty and
            // the adapter's filters are cleared.
            foreach (ProcessConnection connection in (bool)bEnabled ? ProcessList.GetConnections() : new List<ProcessConnection>())
            {
                string name;
                // Names are cached per process ID, so a process with many connections is looked up
                // once per call.
                if (!names.TryGetValue(connection.ProcessId, out name))
                {
                    try
                    {
                        name = Process.GetProcessById((int)connection.ProcessId).ProcessName;
                    }
                    catch (Exception)
                    {
                        // A process that has exited or cannot be opened gets an empty name. That
                        // name never matches, because UpdateConfigList drops entries with an empty
                        // name.
                        name = string.Empty;
                    }
                    names[connection.ProcessId] = name;
                }
                int priority;
                if (priorities.TryGetValue(name, out priority))
                {
                    // Only the local port, protocol and priority are set, and the destination
                    // fields stay zero. For example, "browser=2" plus a connection of that process
                    // on local port 50000 gives a filter with src_port 50000 and priority 2.
                    trf_mgmt_filter filter = new trf_mgmt_filter();
                    filter.src_port = connection.LocalPort;
                    filter.prot = connection.Protocol;
                    filter.priority = (trf_mgmt_priority_class)priority;
                    filters.Add(filter);
                }
            }

            // The previous buffer is freed and a new one is made. At least one element is always
            // allocated, so the size is never zero when nothing matches; mFiltersCount holds the
            // real count.
            Module1.delete(mFilters);
            mFilters = (trf_mgmt_filter*)Module1.AllocZeroed((ulong)(sizeof(trf_mgmt_filter) * Math.Max(filters.Count, 1)));
            for (int i = 0; i < filters.Count; ++i)
            {
                mFilters[i] = filters[i];
            }
            mFiltersCount = (uint)filters.Count;
            // The buffer stays in mFilters after this call until the next SetTrfMgmtConfig
            // replaces it.
            SetTrfMgmtFilters(mFilters, mFiltersCount);
        }

        /// <summary>
        /// The configured processes that are running, with their priorities.
        /// </summary>
        public void UpdateProcessList(ref List<ProcessList> lstProcesses)
        {
            ValueType bEnabled = true;
            using (NBMConfiguration configuration = GetNBMConfiguration())
            {
                // true keeps only processes running now. Entries are appended to the caller's list
                // without clearing it, and the enabled flag is dropped.
                configuration.UpdateConfigList(true, ref bEnabled, ref lstProcesses);
            }
        }
    }

    /// <summary>
    /// The configured processes of the adapter's user settings, kept under NBMPreDefConfig as
    /// "name=priority;name=priority...", priorities 0 (low) to 2 (high). The enabled flag is the
    /// bandwidth config's (NBMOptions), the one pushed to the adapter.
    /// </summary>
    public partial class NBMConfiguration
    {
        /// <summary>
        /// Keyed by the adapter name given to the constructor, so each adapter has its own process
        /// list.
        /// </summary>
        AppParam mpAppParam;

        public unsafe NBMConfiguration(CWlTrayFrame* pVirtualFrame, string strAdapter)
        {
            m_pVirtualFrame = pVirtualFrame;
            m_strAdaptor = strAdapter;
            mpAppParam = new AppParam(GetAppRegPath(), strAdapter, 0);
        }

        /// <summary>
        /// Adds the configured processes (only those running when bRunningOnly is set) to the
        /// list, and gives the enabled flag in pbEnabled.
        /// </summary>
        public void UpdateConfigList([MarshalAs(UnmanagedType.U1)] bool bRunningOnly, ref ValueType pbEnabled, ref List<ProcessList> lstProcesses)
        {
            // A missing value reads as empty and gives no entries. Empty pieces from doubled or
            // trailing ';' are dropped.
            string[] entries = (mpAppParam.GetNBMPreDefinedConfig() ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            BandwidthConfig config = new BandwidthConfig();
            using (NBMOptions options = new NBMOptions(m_strAdaptor))
            {
                options.GetCtrlSettings(config);
            }
            // The flag comes from the saved bandwidth config, which SaveConfigPriority also
            // writes.
            pbEnabled = config.TrfMgmtEnabled != 0;

            HashSet<string> running = null;
            if (bRunningOnly)
            {
                ProcessInfoList processInfoList = new ProcessInfoList(0);
                new ProcessList().GetProcessName(ref processInfoList, false);
                // Configured names are matched case-insensitively against the names of the running
                // processes.
                running = new HashSet<string>(processInfoList.mMapProcessInfo.Keys, StringComparer.OrdinalIgnoreCase);
            }

            for (int i = 0; i < entries.Length; ++i)
            {
                // The last '=' splits the name from the priority, so "a=b=1" gives name "a=b" and
                // priority 1. Entries with no '=', an empty name or a non-integer priority are
                // skipped, and the priority's range is not checked.
                int iSep = entries[i].LastIndexOf('=');
                int priority;
                if (iSep <= 0 || !int.TryParse(entries[i].Substring(iSep + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out priority))
                {
                    continue;
                }
                string name = entries[i].Substring(0, iSep);
                if (running != null && !running.Contains(name))
                {
                    continue;
                }
                ProcessList process = new ProcessList();
                process.ProcessName = name;
                process.ProcessDisplayName = name;
                process.Priority = priority;
                lstProcesses.Add(process);
            }
        }

        /// <summary>
        /// Saves the enabled flag into the bandwidth config, then saves the list as "name=priority"
        /// pairs joined by ';', the form UpdateConfigList reads back. An empty list stores an empty
        /// string.
        /// </summary>
        public void SaveConfigPriority(List<ProcessList> lstProcesses, [MarshalAs(UnmanagedType.U1)] bool bEnabled)
        {
            BandwidthConfig config = new BandwidthConfig();
            using (NBMOptions options = new NBMOptions(m_strAdaptor))
            {
                // Reading the current values first keeps the other eleven settings when only the
                // flag changes.
                options.GetCtrlSettings(config);
                config.TrfMgmtEnabled = bEnabled ? 1u : 0u;
                options.SaveBandwidthConfig(config);
            }
            List<string> entries = new List<string>();
            foreach (ProcessList process in lstProcesses)
            {
                entries.Add(process.ProcessName + "=" + process.Priority.ToString(CultureInfo.InvariantCulture));
            }
            mpAppParam.SetNBMPreDefinedConfig(string.Join(";", entries));
        }
    }

    /// <summary>
    /// The bandwidth settings, kept under NBMBandwidthConfig as the twelve values of the driver's
    /// config, comma separated.
    /// </summary>
    public partial class NBMOptions
    {
        /// <summary>
        /// Fills config from the saved string, treating mTrfMgmtConfig as twelve consecutive 32 bit
        /// values, so that buffer is overwritten as a side effect.
        /// </summary>
        public unsafe void GetCtrlSettings(BandwidthConfig config)
        {
            string[] values = (mpAppParam.GetNBMBandwidthConfig() ?? string.Empty).Split(',');
            uint* pConfig = (uint*)mTrfMgmtConfig;
            for (int i = 0; i < 12; ++i)
            {
                uint value;
                // Every value is 0 unless the string has exactly twelve parts. With twelve parts,
                // only a part that is not an unsigned integer becomes 0. For example, "1,0,5" has
                // three parts and gives all zeros.
                pConfig[i] = (values.Length == 12 && uint.TryParse(values[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) ? value : 0;
            }
            if (values.Length != 12)
            {
                // Nothing saved yet: enabled as the machine settings say.
                mTrfMgmtConfig->trf_mgmt_enabled = (uint)mpAppParam.IsNBMEnabled();
            }

            // Index 0 of each min bandwidth array maps to High, 1 to Medium and 2 to Low, the same
            // mapping ToTrfMgmtConfig uses.
            config.TrfMgmtEnabled = mTrfMgmtConfig->trf_mgmt_enabled;
            config.Flags = mTrfMgmtConfig->flags;
            config.HostIPAddr = mTrfMgmtConfig->host_ip_addr;
            config.HostSubnetMask = mTrfMgmtConfig->host_subnet_mask;
            config.DownlinkBandwidth = mTrfMgmtConfig->downlink_bandwidth;
            config.UplinkBandwidth = mTrfMgmtConfig->uplink_bandwidth;
            config.MinTxBandwidthHigh = mTrfMgmtConfig->min_tx_bandwidth[0];
            config.MinTxBandwidthMedium = mTrfMgmtConfig->min_tx_bandwidth[1];
            config.MinTxBandwidthLow = mTrfMgmtConfig->min_tx_bandwidth[2];
            config.MinRxBandwidthHigh = mTrfMgmtConfig->min_rx_bandwidth[0];
            config.MinRxBandwidthMedium = mTrfMgmtConfig->min_rx_bandwidth[1];
            config.MinRxBandwidthLow = mTrfMgmtConfig->min_rx_bandwidth[2];
        }

        /// <summary>
        /// Writes the twelve values as invariant-culture decimals joined by ',', which
        /// GetCtrlSettings parses back unchanged.
        /// </summary>
        public unsafe void SaveBandwidthConfig(BandwidthConfig config)
        {
            ToTrfMgmtConfig(config, mTrfMgmtConfig);
            uint* pConfig = (uint*)mTrfMgmtConfig;
            string[] values = new string[12];
            for (int i = 0; i < 12; ++i)
            {
                values[i] = pConfig[i].ToString(CultureInfo.InvariantCulture);
            }
            mpAppParam.SetNBMBandwidthConfig(string.Join(",", values));
        }

        internal static unsafe void ToTrfMgmtConfig(BandwidthConfig config, trf_mgmt_config* pConfig)
        {
            pConfig->trf_mgmt_enabled = config.TrfMgmtEnabled;
            pConfig->flags = config.Flags;
            pConfig->host_ip_addr = config.HostIPAddr;
            pConfig->host_subnet_mask = config.HostSubnetMask;
            pConfig->downlink_bandwidth = config.DownlinkBandwidth;
            pConfig->uplink_bandwidth = config.UplinkBandwidth;
            pConfig->min_tx_bandwidth[0] = config.MinTxBandwidthHigh;
            pConfig->min_tx_bandwidth[1] = config.MinTxBandwidthMedium;
            pConfig->min_tx_bandwidth[2] = config.MinTxBandwidthLow;
            pConfig->min_rx_bandwidth[0] = config.MinRxBandwidthHigh;
            pConfig->min_rx_bandwidth[1] = config.MinRxBandwidthMedium;
            pConfig->min_rx_bandwidth[2] = config.MinRxBandwidthLow;
        }
    }

    public partial class NBMHelpInfo
    {
        /// <summary>
        /// The driver version the managed adapter reports.
        /// </summary>
        public string GetInstallVersion()
        {
            // Empty when no adapter has been chosen yet or the server returns no revision
            // information.
            IWlAdapterObject pWlAdapter = NBMClientApp.Instance().GetWlAdapter();
            RevInformation rev = (pWlAdapter == null) ? null : pWlAdapter.GetRevInfo();
            return (rev == null) ? string.Empty : CUtils.GetDriverVersionString(rev.driverrev);
        }
    }
}
