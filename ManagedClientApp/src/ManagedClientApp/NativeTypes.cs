using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The tray's frame of an adapter in the native build; only passed along here.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct CWlTrayFrame
{
    long storage;
}

/// <summary>
/// The driver's traffic-management config, 48 bytes: the twelve values of BandwidthConfig.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
public unsafe struct trf_mgmt_config
{
    public uint trf_mgmt_enabled;
    public uint flags;
    public uint host_ip_addr;
    public uint host_subnet_mask;
    public uint downlink_bandwidth;
    public uint uplink_bandwidth;
    public fixed uint min_tx_bandwidth[3];
    public fixed uint min_rx_bandwidth[3];
}

public enum trf_mgmt_priority_class
{
    TRF_MGMT_PRIORITY_LOW = 0,
    TRF_MGMT_PRIORITY_MEDIUM = 1,
    TRF_MGMT_PRIORITY_HIGH = 2,
}

/// <summary>
/// The driver's traffic filter, 24 bytes; ports in host order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
public unsafe struct trf_mgmt_filter
{
    public fixed byte dst_ether_addr[6];
    public fixed byte dummy1[2];
    public uint dst_ip_addr;
    public ushort dst_port;
    public ushort src_port;
    public ushort prot;
    public ushort flags;
    public trf_mgmt_priority_class priority;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
public struct trf_mgmt_filter_list
{
    public uint num_filters;
    public trf_mgmt_filter filter;
}

/// <summary>
/// A running process: its name as a terminated wide string, then its id.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 524)]
public unsafe struct _PROCESS_INFO
{
    public fixed char szProcessName[260];
    public uint dwProcessId;
}

namespace std
{
    /// <summary>
    /// A native vector: first, last and end of its storage.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    public unsafe struct vector
    {
        public void* _Myfirst;
        public void* _Mylast;
        public void* _Myend;

        /// <summary>
        /// Frees the vector's storage; the vector itself is freed by Module1.delete.
        /// </summary>
        public static void Destroy(vector* v)
        {
            Module1.delete(v->_Myfirst);
            v->_Myfirst = v->_Mylast = v->_Myend = null;
        }
    }
}

namespace ATL
{
    /// <summary>
    /// Holds a native block, such as a string buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public unsafe struct NativeHandle
    {
        public void* handle;

        public static void ReleaseHandle(NativeHandle* p)
        {
            Module1.delete(p->handle);
            p->handle = null;
        }
    }
}
