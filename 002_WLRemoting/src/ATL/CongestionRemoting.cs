namespace ATL
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Each of these 8-byte cells is an opaque native value held in one long. Marshalling copies
    /// the bytes as-is and never interprets them, so the size must stay at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct SlotHandle
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct CounterCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct TimestampCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct FlagCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct TokenCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct IndexCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct BufferCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct PointerCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct ValueCell
    {
        private long storage;
    }

    /// <summary>
    /// Size sets the struct to 0x16 (22) bytes, so the single short only gives the type a field.
    /// Growing or reordering the field does not change the size; the attribute governs it and must
    /// match the native layout.
    /// </summary>
    [UnsafeValueType, StructLayout(LayoutKind.Sequential, Size=0x16), NativeCppClass]
    internal struct _stdcallthunk
    {
        private short storage;
    }
}

namespace ATL.c
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The block is 0x20 (32) bytes, but only the first 8 are named. Managed code must treat the
    /// rest as opaque rather than read them through this field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x20), NativeCppClass]
    internal struct CComModuleHelper
    {
        private long storage;
    }
}

namespace ATL.d.__l2
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// keymap and typemap share a 16-byte opaque layout. Only the first 8 bytes map to the long
    /// field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
    internal struct keymap
    {
        private long storage;
    }
}

namespace ATL.e.__l2
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
    internal struct typemap
    {
        private long storage;
    }
}

namespace ATL._ATL_SAFE_ALLOCA_IMPL
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This is a nested native type holder. Its size, 8 bytes, is independent of the 16-byte node
    /// declared inside it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
    internal struct SafeAllocHolder
    {
        private long storage;

        /// <summary>
        /// UnsafeValueType makes the runtime treat this 16-byte node as a possible overrun target,
        /// so writes into it are checked. Keep the attribute while native code fills the buffer.
        /// </summary>
        [UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size=0x10)]
        internal struct CAtlSafeAllocBufferNode
        {
            private long storage;
        }
    }
}

namespace WLRemoting
{
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Every event delegate carries the adapter ID string first, so one handler can serve several
    /// adapters. It should match GetID on the adapter object.
    /// </summary>
    public delegate void AdapterEventDelegate(string strID, ADAPTER_DEVICE_EVENT_TYPE eType);

    public delegate void ConnectionEventDelegate(string strID, ADAPTER_CONNECTION_EVENT_TYPE eType);

    public delegate void ConnectionMgrEventDelegate(string strID, CONNECTION_MANAGER_EVENT_TYPE eType);

    public delegate void ErrorEventDelegate(string strID, ERROR_EVENT_TYPE eType);

    /// <summary>
    /// Flag-style queries such as IsLinkUp return int rather than bool, keeping the contract in a
    /// native integer form.
    /// </summary>
    public interface IAdapterObject
    {
        string GetID();
        string GetDescription();
        WLRemoting.Hover GetHover();
        string GetClientIPAddress();
        int GetAdapterType();
        string GetInterfaceName();
        int IsLinkUp();
        int IsWirelessLinkUp();
    }

    public delegate void IHVEventDelegate(WLRemoting.IHVData pIHVData, WLRemoting.IHV_EVENT_TYPE eType);

    /// <summary>
    /// The int arguments bAdd, bVisible and bIncrement act as on/off or up/down switches passed as
    /// integers.
    /// </summary>
    public interface IServerAppObject
    {
        string GetAppLogList();
        void ClearAppLogList();
        string GetDriverLogList();
        void ClearDriverLogList();
        void SetActiveUser(string pstrActiveUser);
        ArrayList GetAdapterObjects();
        int IsCurrentUserAnAdmin();
        int IsCurrentUserAdminSet();
        void MWNCPNamespace(int bAdd);
        int DoesMWNCPNamespaceExist();
        int SetTrayIconVisible(int bVisible);
        void RuleEditInProgress(int bIncrement);
        void InstallVirtualDrv();
    }

    /// <summary>
    /// This interface extends the base adapter contract with wireless-only operations. Callers
    /// holding an IAdapterObject must cast to it before scanning or connecting.
    /// </summary>
    public interface IWlAdapterObject : WLRemoting.IAdapterObject
    {
        string GetSSID();
        WLRemoting.Statistics GetStatistics();
        int GetSignalStrength();
        int GetRadioState();
        WLRemoting.MacAddress GetClientMacAddress();
        WLRemoting.MacAddress GetAPMacAddress();
        WLRemoting.NetworkStatus GetNetworkStatus();
        WLRemoting.RevInformation GetRevInfo();
        string GetBoardDescription(ushort subvendor, ushort subdevice);
        string GetCountryCode();
        int GetBand();
        WLRemoting.BandList GetBandList();
        string GetBandListString();
        WLRemoting.Channels GetChannels();
        int[] GetValidChannelsList();
        string[] GetPreferredNetworks();
        string GetDumpInfo();
        WLRemoting.PreferredNetworkInfo GetPreferredNetworkInfo(string pstrNetwork);
        int GetPowerManagementMode();
        int SetPowerManagementMode(int powerMgtMode);
        int GetMinPowerConsumption();
        int SetMinPowerConsumption(int mpc);
        int IsPhyTypeN();
        int IsIBSS();
        int IsRadioEnabled();
        int IsLOMEnabled();
        int IsRadioChangeLOM();
        uint SetRadioState(int bEnable, int bLOM);
        /// <summary>
        /// dataSize tells the callee how many bytes to return for the OID. SetOidDWORD covers only
        /// 32-bit writes.
        /// </summary>
        WLRemoting.QueryOidData QueryOid(uint oid, uint dataSize);
        uint SetOidDWORD(uint oid, uint inData);
        uint SetOidNVP(string pstrName, uint value);
        uint SetOidNVP2(string pstrName, byte[] pInputBuffer, uint uInputBufferSize);
        uint RunDiagnosticTest(int testNum);
        int Connect(string pstrProfile);
        uint Export(string pstrFile, uint dwFlags);
        uint Import(string pstrFile, uint dwFlags);
        int Disconnect();
        string GetConnectedProfile();
        uint Scan(string pstrSSID);
        /// <summary>
        /// The parameterless overload scans without naming an SSID. The string overload targets one
        /// network.
        /// </summary>
        uint Scan();
        uint CustomScan(string pstrSSID);
        uint CustomScan();
        uint CustomScanChannel(int channel, int dwelltime);
        uint IHVCtrlTransmit(WLRemoting.S64CtrlData ctrlData);
        uint CustomPassiveScan();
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

    public delegate void InformationEventDelegate(WLRemoting.INFORMATION_EVENT_TYPE eType);

    public delegate void ScanEventDelegate(WLRemoting.SCAN_EVENT_TYPE eType);
}
