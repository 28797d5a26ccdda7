/*
 * Extends the adapter interface with wireless queries and controls: signal, radio, band and
 * channel data, OID query and set calls, scans, profile connect, import and export, and NM and
 * RF/RFID features. Most control calls report their outcome as a UInt32 or int return value. The
 * NM configuration methods also hand back a failure reason through a ref parameter. The two enums
 * at the end carry Serializable so their values can be serialized with the types that use them.
 */
using System;

namespace WLRemoting
{
    public interface IWlAdapterObject: WLRemoting.IAdapterObject
    {
        string GetSSID();
        Statistics GetStatistics();
        int GetSignalStrength();
        int GetRadioState();
        MacAddress GetClientMacAddress();
        MacAddress GetAPMacAddress();
        NetworkStatus GetNetworkStatus();
        RevInformation GetRevInfo();
        string GetBoardDescription(UInt16 subvendor, UInt16 subdevice);
        string GetCountryCode();
        int GetBand();
        BandList GetBandList();
        string GetBandListString();
        Channels GetChannels();
        int[] GetValidChannelsList();
        string[] GetPreferredNetworks();
        string GetDumpInfo();
        PreferredNetworkInfo GetPreferredNetworkInfo(string pstrNetwork);

        int GetPowerManagementMode();
        int SetPowerManagementMode(int powerMgtMode);
        int GetMinPowerConsumption();
        int SetMinPowerConsumption(int mpc);


        int IsPhyTypeN();
        int IsIBSS();
        int IsRadioEnabled();
        int IsLOMEnabled();
        int IsRadioChangeLOM();

        /// <summary>
        /// Both flags are ints, like the other b-prefixed parameters in these interfaces.
        /// </summary>
        UInt32 SetRadioState(int bEnable, int bLOM);
        QueryOidData QueryOid(UInt32 oid, UInt32 dataSize);
        UInt32 SetOidDWORD(UInt32 oid, UInt32 inData);
        UInt32 SetOidNVP(string pstrName, UInt32 value);
        /// <summary>
        /// The byte count travels as its own argument beside the array.
        /// </summary>
        UInt32 SetOidNVP2(string pstrName, System.Byte[] pInputBuffer, UInt32 uInputBufferSize);
        UInt32 RunDiagnosticTest(int testNum);
        int Connect(string pstrProfile);
        UInt32 Export(string pstrFile, UInt32 dwFlags);
        UInt32 Import(string pstrFile, UInt32 dwFlags);
        int Disconnect();
        string GetConnectedProfile();
        /// <summary>
        /// Each scan call has an overload with an SSID and one without.
        /// </summary>
        UInt32 Scan(string pstrSSID);
        UInt32 Scan();
        UInt32 CustomScan(string pstrSSID);
        UInt32 CustomScan();
        UInt32 CustomScanChannel(int channel, int dwelltime);

        UInt32 IHVCtrlTransmit(S64CtrlData ctrlData);
        UInt32 CustomPassiveScan();

        /// <summary>
        /// Because pFailReason is a ref System.ValueType, the caller passes a boxed value that the
        /// implementation may replace with a different boxed value.
        /// </summary>
        int SetNMConfig(NMMgmtConfig pConfig, ref System.ValueType pFailReason);
        int ClearAllNMFilters(ref System.ValueType pFailReason);
        int ClearNMFilters(WLRemoting.NMMgmtFilterList pFilterList, ref System.ValueType pFailReason);
        int SetNMFilters(WLRemoting.NMMgmtFilterList pFilterList, ref System.ValueType pFailReason);
        int IsCongestionStatsSupported();
        WLRemoting.RFCongestion GetCongestion();
        int IsRFDriverChangeChannelSupported();
        int IsRFAPChangeChannelSupported();
        int RFChangeChannel(int channel);
        int RFIDScan();
        int RFIDAbortScan();
        WLRemoting.RFIDScanData GetRFIDScanResults();
        int IsRFIDSupported();
        int IsRFIDAutoSupported();
        int RFIDSetMode(int bAuto);
        int IsRFRecommendedChannelSupported();


    }

    [Serializable]
    public enum NMMgmtProtocol
    {
        /// <summary>
        /// Members after an explicit value take the next integer, so UDP is 1.
        /// </summary>
        NM_MGMT_PROTOCOL_TCP = 0,
        NM_MGMT_PROTOCOL_UDP
    };

    [Serializable]
    public enum NMMgmtPriority
    {
        /// <summary>
        /// Values run 0 to 3 in declared order, so NOCHANGE is 3.
        /// </summary>
        NM_MGMT_PRIORITY_LOW = 0,
        NM_MGMT_PRIORITY_MEDIUM,
        NM_MGMT_PRIORITY_HIGH,
        NM_MGMT_PRIORITY_NOCHANGE
    };
}
