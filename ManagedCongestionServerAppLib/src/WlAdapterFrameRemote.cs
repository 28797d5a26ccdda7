/*
 * Serves one wireless adapter to remote clients by implementing IWlAdapterObject over the native
 * adapter in m_pWlAdapter. Congestion statistics become per-channel percentages and a recommended
 * channel. Interference scans run on a timer and log each new source. The traffic management
 * config goes to the driver as one 48 byte request, while filters are read, merged or removed, and
 * written back as a whole list of 24 byte records. Most other members wrap the base class's
 * out-parameter getters into returned objects, or pass raw driver requests and registry export and
 * import straight through.
 */
using commonlib;
using ManagedCongestionServerAppLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using WLRemoting;

/// <summary>
/// The wireless frame as clients see it: the IWlAdapterObject members, congestion, interference
/// scans and traffic management.
/// </summary>
public partial class WlAdapterFrame : IWlAdapterObject
{
    private const long HKEY_CURRENT_USER = -2147483647L;
    private const uint KEY_ALL_ACCESS = 0xF003F;
    /// <summary>
    /// Standard IP protocol numbers, written into the protocol field of each filter record.
    /// </summary>
    private const ushort IPPROTO_TCP = 6;
    private const ushort IPPROTO_UDP = 17;
    /// <summary>
    /// Bytes per driver filter record; the layout is described on FilterRecords.
    /// </summary>
    private const int TRF_MGMT_FILTER_SIZE = 24;

    /// <summary>
    /// Null: served frames never expire.
    /// </summary>
    public override object InitializeLifetimeService()
    {
        return null;
    }

    public unsafe WlAdapterFrame(string strAdapterName,
                                 CManagedMainFrame pMainFrame,
                                 char* strDescription,
                                 int/*BOOL*/ bEnableFastConn)
        : base(strAdapterName, pMainFrame, strDescription, bEnableFastConn)
    {
        // The number of seconds of history GetCongestion asks for per channel. The scan timer and
        // the interference buffer start empty and are created when first needed.
        m_dwRFNumSecs = 30;
        m_intSource = null;
        m_RFIDAutoTimer = null;
    }

    /// <summary>
    /// Starts the interference scan timer when automatic detection is supported and switched on
    /// in the settings, and stops it otherwise.
    /// </summary>
    protected void SetRFIDMode()
    {
        AppParam appParam = CManagedCongestionServerAppLib.Instance().GetAppParam();
        if (m_bIsRFIDSupported != 0 && m_bIsRFIDAutoSupported != 0 && appParam.GetRFIDAutoInt() != 0)
        {
            if (m_RFIDAutoTimer == null)
            {
                // The period comes from the settings with 30000 as the given default, and serves
                // as both the first delay and the interval. An existing timer keeps running at its
                // old period.
                int period = (int)appParam.GetRFIDScanTimer(30000);
                m_RFIDAutoTimer = new Timer(OnRFIDAutoTimer, this, period, period);
            }
        }
        else if (m_RFIDAutoTimer != null)
        {
            // The timer is stopped before it is disposed and the field cleared, so the next call
            // that finds the feature on creates a fresh one.
            m_RFIDAutoTimer.Change(Timeout.Infinite, Timeout.Infinite);
            m_RFIDAutoTimer.Dispose();
            m_RFIDAutoTimer = null;
        }
    }

    /// <summary>
    /// Logs an interference source the last scan found, once per new result, then starts the
    /// next scan.
    /// </summary>
    public unsafe void UpdateRFIDAuto()
    {
        Managedinterference_source_rep_t rep = new Managedinterference_source_rep_t();
        // Only results whose flags have bit 0 set are looked at.
        if (m_pWlAdapter.GetRFIDScanResults(ref rep) != 0 && (rep.flags & 1) != 0)
        {
            if (m_intSource == null)
            {
                // Allocated once and kept; it holds the last source that was logged.
                m_intSource = (interference_source_rep_t*)Module1.AllocZeroed((ulong)sizeof(interference_source_rep_t));
            }
            // A result with the same source and timestamp as the last logged one is not logged
            // again.
            if (m_intSource->source != rep.source || m_intSource->timestamp != rep.timestamp)
            {
                m_intSource->flags = rep.flags;
                m_intSource->source = rep.source;
                m_intSource->timestamp = rep.timestamp;
                WLog.LogWlUsr(CStrUtils.LoadCString("IDS_RFID_AUTO_INTERFERENCE_SOURCE_DETECTED_MESSAGE") + " " + new CUtilsv().GetInterferenceSource((int)rep.source) + "\n");
            }
        }
        // The next scan starts on every call, whether or not a result was found.
        m_pWlAdapter.RFIDScan();
    }

    /// <summary>
    /// Records the channel and SSID of the current network for fast connect.
    /// </summary>
    public unsafe void UpdateFastConnectInfo()
    {
        if (m_fastConnectInfo == null)
        {
            m_fastConnectInfo = (FAST_CONNECT_NETWORK_INFO_DATA*)Module1.AllocZeroed((ulong)sizeof(FAST_CONNECT_NETWORK_INFO_DATA));
        }
        byte[] ssid = System.Text.Encoding.UTF8.GetBytes(GetSSID() ?? string.Empty);
        m_fastConnectInfo->channel = m_pWlAdapter.GetChannel();
        // The SSID is stored as UTF-8, cut to at most 32 bytes, so a 40 byte name keeps its first
        // 32. A null SSID gives length 0.
        m_fastConnectInfo->ssidLen = (uint)Math.Min(ssid.Length, 32);
        for (int i = 0; i < m_fastConnectInfo->ssidLen; ++i)
        {
            m_fastConnectInfo->ssid[i] = ssid[i];
        }
    }

    // CONGESTION

    private static int Percent(uint part, uint duration)
    {
        // Widened to 64 bits so that 100 times a large count cannot overflow. The division
        // truncates, so 7 of 30 seconds gives 700 / 30 = 23. duration must be nonzero, which
        // GetCongestion checks before calling.
        return (int)(100UL * part / duration);
    }

    /// <summary>
    /// 3 at or above the high threshold, 2 at or above the medium one, else 1.
    /// </summary>
    private static int Classify(int iPercent, int iHiThreshold, int iMedThreshold)
    {
        // With thresholds 50 and 20, 23 percent gives 2 and 50 percent gives 3.
        return (iPercent >= iHiThreshold) ? 3 : (iPercent >= iMedThreshold) ? 2 : 1;
    }

    /// <summary>
    /// Per channel, the share of the last m_dwRFNumSecs seconds spent on in-network traffic,
    /// other networks' traffic and interference, each classified by its thresholds (0 when the
    /// driver has no data for the channel). The recommended channel is the one with the least
    /// other-network traffic plus interference (in-network traffic moves along with the
    /// network), when that is less than on the current channel.
    /// </summary>
    public RFCongestion GetCongestion()
    {
        if (m_bCongestionSupported == 0)
        {
            return null;
        }
        uint[] channels = null;
        m_pWlAdapter.GetChannels(ref channels);
        // 0 stands for no current channel while the link is down.
        uint current = (IsLinkUp() != 0) ? m_pWlAdapter.GetChannel() : 0;

        RFCongestion congestion = new RFCongestion();
        congestion.pChannelData = new ArrayList();
        // iCurrentScore stays at int.MaxValue when the link is down or the current channel has no
        // data, so any channel with data then beats it.
        int iBest = 0, iBestScore = int.MaxValue, iCurrentScore = int.MaxValue;
        foreach (uint channel in channels)
        {
            RFChannelData data = new RFChannelData();
            data.iChannel = (int)channel;
            data.bCurrentChannel = (channel == current) ? 1 : 0;

            Managedcca_congest_channel_req_t req = new Managedcca_congest_channel_req_t();
            // The seconds are capped at 255 to fit the byte argument. A channel with no data or
            // zero duration keeps all three statuses at 0 and takes no part in the recommendation.
            if (m_pWlAdapter.GetCongestionStats((ushort)channel, (byte)Math.Min(m_dwRFNumSecs, 255u), ref req) != 0 && req.secs.duration != 0)
            {
                int iObss = Percent(req.secs.congest_obss, req.secs.duration);
                int iInterference = Percent(req.secs.interference, req.secs.duration);
                data.iCongInBssStatus = Classify(Percent(req.secs.congest_ibss, req.secs.duration), m_iIBSSHiThreshold, m_iIBSSMedThreshold);
                data.iCongOtherBssStatus = Classify(iObss, m_iOBSSHiThreshold, m_iOBSSMedThreshold);
                data.iIntStatus = Classify(iInterference, m_iInterferenceHiThreshold, m_iInterferenceMedThreshold);
                // Strict less-than keeps the first listed channel among equal scores. For example,
                // 10 percent other traffic plus 5 percent interference scores 15, which beats a
                // current channel scoring 40.
                if (iObss + iInterference < iBestScore)
                {
                    iBest = (int)channel;
                    iBestScore = iObss + iInterference;
                }
                if (channel == current)
                {
                    iCurrentScore = iObss + iInterference;
                }
            }
            congestion.pChannelData.Add(data);
        }
        // 0 means no move: the feature is unsupported, the best channel is already the current
        // one, or it is not strictly better.
        congestion.iMoveToChannel = (m_bIsRFRecommendedChannelSupported != 0 && iBest != (int)current && iBestScore < iCurrentScore) ? iBest : 0;
        return congestion;
    }

    /// <summary>
    /// 1 once the adapter is on the channel, 0 when it cannot change or has not changed yet.
    /// </summary>
    public int RFChangeChannel(int channel)
    {
        // A nonzero SetChannel result counts as failure. On success the channel is read back, so a
        // change that has not yet taken effect gives 0.
        if (IsRFDriverChangeChannelSupported() == 0 || m_pWlAdapter.SetChannel((uint)channel) != 0)
        {
            return 0;
        }
        return (m_pWlAdapter.GetChannel() == (uint)channel) ? 1 : 0;
    }

    // TRAFFIC MANAGEMENT

    /// <summary>
    /// Passes the config to the driver as its twelve 32 bit values; 1 on success, else 0 with the
    /// driver's error in pFailReason.
    /// </summary>
    public int SetNMConfig(NMMgmtConfig pConfig, ref ValueType pFailReason)
    {
        // The order is the driver's field order, the same order the client stores its twelve
        // values in.
        uint[] values = new uint[] { pConfig.trfMgmtEnabled, pConfig.flags, pConfig.hostIPAddr, pConfig.hostSubnetMask,
            pConfig.downlinkBandwidth, pConfig.uplinkBandwidth, pConfig.minTxBandwidthHigh, pConfig.minTxBandwidthMedium,
            pConfig.minTxBandwidthLow, pConfig.minRxBandwidthHigh, pConfig.minRxBandwidthMedium, pConfig.minRxBandwidthLow };
        byte[] data = new byte[48];
        // Copies the values in the machine's byte order, 4 bytes each.
        Buffer.BlockCopy(values, 0, data, 0, 48);
        return Result(m_pWlAdapter.SetOid(WlVAdapter.OID_TRF_MGMT_CONFIG, data), ref pFailReason);
    }

    public int SetNMFilters(NMMgmtFilterList pFilterList, ref ValueType pFailReason)
    {
        // Adds to what the driver already has. A filter equal to an existing one except in
        // priority is not added, so the existing priority stays.
        List<byte[]> filters = GetDriverFilters();
        foreach (byte[] filter in FilterRecords(pFilterList))
        {
            if (filters.FindIndex(f => SameFilter(f, filter)) < 0)
            {
                filters.Add(filter);
            }
        }
        return Result(SetDriverFilters(filters), ref pFailReason);
    }

    public int ClearNMFilters(NMMgmtFilterList pFilterList, ref ValueType pFailReason)
    {
        List<byte[]> filters = GetDriverFilters();
        foreach (byte[] filter in FilterRecords(pFilterList))
        {
            // Removes every stored filter that matches in everything but priority, whatever its
            // priority.
            filters.RemoveAll(f => SameFilter(f, filter));
        }
        return Result(SetDriverFilters(filters), ref pFailReason);
    }

    public int ClearAllNMFilters(ref ValueType pFailReason)
    {
        // An empty list sends only a count of 0.
        return Result(SetDriverFilters(new List<byte[]>()), ref pFailReason);
    }

    private static int Result(uint status, ref ValueType pFailReason)
    {
        // The raw driver status goes out boxed as uint, and the return is 1 only when that status
        // is 0.
        pFailReason = status;
        return (status == 0) ? 1 : 0;
    }

    /// <summary>
    /// The driver's filter: destination MAC and 2 pad bytes, destination IP, destination port,
    /// source port, protocol, flags (16 bits each) and the priority class (32 bits).
    /// </summary>
    private static IEnumerable<byte[]> FilterRecords(NMMgmtFilterList pFilterList)
    {
        // A null list or filter array gives no records, and a numFilters beyond the array's length
        // is cut to that length.
        for (int i = 0; pFilterList != null && pFilterList.filters != null && i < Math.Min(pFilterList.numFilters, pFilterList.filters.Length); ++i)
        {
            NMMgmtFilter filter = pFilterList.filters[i];
            byte[] record = new byte[TRF_MGMT_FILTER_SIZE];
            // Bytes 0 to 7 (the MAC and its padding) and the flags at 18 stay zero.
            BitConverter.GetBytes(filter.dstIPAddr).CopyTo(record, 8);
            BitConverter.GetBytes(filter.dstPort).CopyTo(record, 12);
            BitConverter.GetBytes(filter.srcPort).CopyTo(record, 14);
            // Any protocol other than UDP is written as TCP.
            BitConverter.GetBytes(filter.protocol == NMMgmtProtocol.NM_MGMT_PROTOCOL_UDP ? IPPROTO_UDP : IPPROTO_TCP).CopyTo(record, 16);
            BitConverter.GetBytes((uint)filter.priority).CopyTo(record, 20);
            yield return record;
        }
    }

    /// <summary>
    /// Filters match on everything but the priority.
    /// </summary>
    private static bool SameFilter(byte[] a, byte[] b)
    {
        // Bytes 0 to 19 cover every field up to the flags, so the priority in bytes 20 to 23 is
        // ignored.
        for (int i = 0; i < 20; ++i)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The driver's filter list: a 32 bit count, then the filters.
    /// </summary>
    private List<byte[]> GetDriverFilters()
    {
        List<byte[]> filters = new List<byte[]>();
        // At most 64 filters are asked for, which is 4 + 64 * 24 = 1540 bytes.
        byte[] data = m_pWlAdapter.QueryOidBytes(WlVAdapter.OID_TRF_MGMT_FILTERS, 4 + 64 * TRF_MGMT_FILTER_SIZE);
        uint count = (data != null && data.Length >= 4) ? BitConverter.ToUInt32(data, 0) : 0;
        // Reading stops at the stored count or at the last whole record in the returned bytes,
        // whichever comes first. No data gives an empty list.
        for (int i = 0; i < count && 4 + (i + 1) * TRF_MGMT_FILTER_SIZE <= data.Length; ++i)
        {
            byte[] filter = new byte[TRF_MGMT_FILTER_SIZE];
            Array.Copy(data, 4 + i * TRF_MGMT_FILTER_SIZE, filter, 0, TRF_MGMT_FILTER_SIZE);
            filters.Add(filter);
        }
        return filters;
    }

    private uint SetDriverFilters(List<byte[]> filters)
    {
        // The whole list is written back each time, count first, so the driver's list becomes
        // exactly this one.
        byte[] data = new byte[4 + filters.Count * TRF_MGMT_FILTER_SIZE];
        BitConverter.GetBytes((uint)filters.Count).CopyTo(data, 0);
        for (int i = 0; i < filters.Count; ++i)
        {
            filters[i].CopyTo(data, 4 + i * TRF_MGMT_FILTER_SIZE);
        }
        return m_pWlAdapter.SetOid(WlVAdapter.OID_TRF_MGMT_FILTERS, data);
    }

    // ADAPTER INFORMATION, in the interface's forms

    public WLRemoting.Hover GetHover()
    {
        WLRemoting.Hover hover = new WLRemoting.Hover();
        GetHover(hover);
        return hover;
    }

    public RevInformation GetRevInfo()
    {
        RevInformation rev = new RevInformation();
        // Null when the base getter returns nonzero.
        return (GetRevInfo(rev) == 0) ? rev : null;
    }

    public string GetBoardDescription(ushort subvendor, ushort subdevice)
    {
        string strDescription = string.Empty;
        GetBoardDescription(ref strDescription, subvendor, subdevice);
        return strDescription;
    }

    public string GetCountryCode()
    {
        string strCountryCode = string.Empty;
        GetCountryCode(ref strCountryCode);
        return strCountryCode;
    }

    int IWlAdapterObject.GetBand()
    {
        return (int)GetBand();
    }

    public string GetBandListString()
    {
        string strBandList = string.Empty;
        GetBandListString(ref strBandList);
        return strBandList;
    }

    public Channels GetChannels()
    {
        Channels channels = new Channels();
        GetChannels(channels);
        return channels;
    }

    public BandList GetBandList()
    {
        BandList bandList = new BandList();
        bandList.band = m_pWlAdapter.GetBandList();
        bandList.numBands = (uint)bandList.band.Length;
        return bandList;
    }

    public Statistics GetStatistics()
    {
        Statistics stats = new Statistics();
        stats.iFramesSent = m_pWlAdapter.QueryOidCounter(WlVAdapter.OID_GEN_XMIT_OK);
        stats.iFramesReceived = m_pWlAdapter.QueryOidCounter(WlVAdapter.OID_GEN_RCV_OK);
        // The general counters repeat the frame counts from the same requests.
        stats.iGenFramesSent = stats.iFramesSent;
        stats.iGenFramesReceived = stats.iFramesReceived;
        stats.iGenFramesSentError = m_pWlAdapter.QueryOidCounter(WlVAdapter.OID_GEN_XMIT_ERROR);
        stats.iGenFramesReceivedError = m_pWlAdapter.QueryOidCounter(WlVAdapter.OID_GEN_RCV_ERROR);
        stats.iSignalDBM = m_pWlAdapter.GetRSSI();
        stats.iSignalQuality = WlAdapterBase.SignalPercent(stats.iSignalDBM);
        // Quality from 0 to 100 becomes a scale from 0 to 5, rounding up: 41 gives 60 / 20 = 3, 0
        // gives 0 and 100 gives 5.
        stats.iSignalScale = (stats.iSignalQuality + 19) / 20;
        stats.iNoise = m_pWlAdapter.GetNoise();
        stats.iNoisePercent = WlAdapterBase.NoisePercent((sbyte)stats.iNoise);
        return stats;
    }

    public int GetRadioState()
    {
        return (int)m_pWlAdapter.GetVarUInt("radio", 1);
    }

    public int IsRadioEnabled()
    {
        return m_pWlAdapter.IsRadioEnabled();
    }

    public MacAddress GetClientMacAddress()
    {
        MacAddress mac = new MacAddress();
        mac.ucDot11MacAddress = m_pWlAdapter.GetClientMacAddress();
        return mac;
    }

    public MacAddress GetAPMacAddress()
    {
        MacAddress mac = new MacAddress();
        mac.ucDot11MacAddress = m_pWlAdapter.GetAPMacAddress();
        return mac;
    }

    public NetworkStatus GetNetworkStatus()
    {
        NetworkStatus status = new NetworkStatus();
        int bLinkUp = IsLinkUp();
        // Only the state text depends on the link; every other field is filled either way.
        status.strState = (bLinkUp != 0) ? "Connected" : "Disconnected";
        status.strSSID = GetSSID();
        status.bIBSS = IsIBSS();
        status.lLinkSpeed = (int)LinkSpeed();
        status.iChannel = (int)m_pWlAdapter.GetChannel();
        status.APMacAddress = m_pWlAdapter.GetAPMacAddress();
        status.clientMacAddress = m_pWlAdapter.GetClientMacAddress();
        status.bIsPhyTypeN = IsPhyTypeN();
        status.bIs80211n = status.bIsPhyTypeN;

        string strName = m_strAdapterName;
        CMacAddress mac = new CMacAddress();
        CIpAddressInfo ipInfo = new CIpAddressInfo();
        // The IP fields stay unset when no address is found for the adapter name.
        if (CIPUtils.GetClientAddressFromName(ref strName, ref mac, ref ipInfo) != 0)
        {
            status.strClientIPV4Address = ipInfo.strIPV4;
            status.strClientIPV6Address = ipInfo.strIPV6;
            status.strGatewayIPAddress = ipInfo.strGateway;
        }
        return status;
    }

    /// <summary>
    /// Null when there is no profile of that name.
    /// </summary>
    public PreferredNetworkInfo GetPreferredNetworkInfo(string pstrNetwork)
    {
        string[] profiles = GetPreferredNetworks();
        if (profiles == null || Array.IndexOf(profiles, pstrNetwork) < 0)
        {
            return null;
        }
        PreferredNetworkInfo info = new PreferredNetworkInfo();
        // Only the connected profile can report IBSS; any other known profile is given as ESS.
        info.bIBSS = (pstrNetwork == GetConnectedProfile()) ? IsIBSS() : 0;
        info.strConnectionType = (info.bIBSS != 0) ? "IBSS" : "ESS";
        return info;
    }

    // DRIVER REQUESTS

    public QueryOidData QueryOid(uint oid, uint dataSize)
    {
        QueryOidData data = new QueryOidData();
        data.oid = oid;
        data.bufSize = dataSize;
        data.buffer = new byte[dataSize];
        unsafe
        {
            // nbytes goes in as the buffer size and comes back as the number of bytes the driver
            // wrote. The buffer is pinned so the native call can write into it.
            uint nbytes = dataSize;
            fixed (byte* pBuffer = data.buffer)
            {
                data.status = m_pWlAdapter.QueryOid(oid, (sbyte*)pBuffer, &nbytes);
            }
            data.bytesReturned = nbytes;
        }
        return data;
    }

    public uint SetOidNVP(string pstrName, uint value)
    {
        return m_pWlAdapter.SetVarUInt(pstrName, value);
    }

    public uint SetOidNVP2(string pstrName, byte[] pInputBuffer, uint uInputBufferSize)
    {
        // Sends at most the array's length, so a size of 10 with a 6 byte array sends 6 bytes.
        byte[] data = new byte[Math.Min(uInputBufferSize, (uint)pInputBuffer.Length)];
        Array.Copy(pInputBuffer, data, data.Length);
        return m_pWlAdapter.SetVar(pstrName, data);
    }

    public uint RunDiagnosticTest(int testNum)
    {
        return m_pWlAdapter.SetVarUInt("diag", (uint)testNum);
    }

    /// <summary>
    /// Sends the request as it is; ctrlType is the request code.
    /// </summary>
    public uint IHVCtrlTransmit(S64CtrlData ctrlData)
    {
        byte[] output = new byte[ctrlData.bufSize];
        uint returned;
        // The driver's status is returned as given, and bytesReturned is set from its byte count.
        uint status = m_pWlAdapter.DriverRequest((uint)ctrlData.ctrlType, ctrlData.buffer, output, out returned);
        ctrlData.bytesReturned = returned;
        return status;
    }

    // EXPORT AND IMPORT OF THE ADVANCED PARAMS

    private Registry OpenTransferKey()
    {
        Registry reg = new Registry(HKEY_CURRENT_USER);
        // Makes sure the Transfer key exists under the app's path and removes any AdvTmp left over
        // there before use.
        reg.Create(HKEY_CURRENT_USER, CManagedCongestionServerAppLib.Instance().GetAppParam().GetAppRegPath() + "\\Transfer", KEY_ALL_ACCESS);
        reg.Delete("AdvTmp");
        return reg;
    }

    /// <summary>
    /// Saves the advanced params to the file; 0 on success.
    /// </summary>
    public uint Export(string pstrFile, uint dwFlags)
    {
        Registry reg = OpenTransferKey();
        try
        {
            // The params are written into the transfer key, and then the whole key is saved to the
            // file. A failed export returns 1; otherwise the Win32 result is returned, 0 on
            // success.
            if (m_pWlAdapter.GetAdapterParam().ExportAdvancedParams(ref reg) == 0)
            {
                return 1;
            }
            return (uint)RegSaveKeyW(reg.GetHandle(), pstrFile, IntPtr.Zero);
        }
        finally
        {
            // Runs on every return path, so AdvTmp never stays behind.
            reg.Delete("AdvTmp");
            reg.Dispose();
        }
    }

    /// <summary>
    /// Sets the advanced params saved in the file that this adapter has; 0 on success.
    /// </summary>
    public uint Import(string pstrFile, uint dwFlags)
    {
        Registry reg = OpenTransferKey();
        try
        {
            // Loads the file into the transfer key, replacing its contents; a nonzero Win32 status
            // is returned as is.
            uint status = (uint)RegRestoreKeyW(reg.GetHandle(), pstrFile, 0);
            if (status != 0)
            {
                return status;
            }
            Dictionary<string, string> mapAdapterParam = new Dictionary<string, string>();
            Registry regFrom = new Registry(reg);
            // Fills the map with the names and values to write, and returns 1 if that fails.
            if (m_pWlAdapter.GetAdapterParam().ImportAdvancedParams(ref regFrom, ref mapAdapterParam) == 0)
            {
                return 1;
            }
            foreach (KeyValuePair<string, string> param in mapAdapterParam)
            {
                m_pWlAdapter.GetAdapterParam().GetRegAdapter().SetStringValue(param.Key, param.Value);
            }
            return m_pWlAdapter.GetAdapterParam().GetRegAdapter().LastErr;
        }
        finally
        {
            reg.Delete("AdvTmp");
            reg.Dispose();
        }
    }

    /// <summary>
    /// Both calls take the transfer key's handle. On Windows, saving and restoring a key needs the
    /// process to hold the backup and restore privileges.
    /// </summary>
    [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
    private static extern int RegSaveKeyW(IntPtr hKey, string lpFile, IntPtr lpSecurityAttributes);

    [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
    private static extern int RegRestoreKeyW(IntPtr hKey, string lpFile, uint dwFlags);
}
