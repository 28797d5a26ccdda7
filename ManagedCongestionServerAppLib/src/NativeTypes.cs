using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct HKEY__
{
    int unused;
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct HINSTANCE__
{
    int unused;
}

/// <summary>
/// Logon events of the system event notification service.
/// </summary>
public enum SENS_LOGON_EVENT
{
}

/// <summary>
/// Interference scan result of the driver: flags, source and timestamp.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct interference_source_rep_t
{
    public uint flags;
    public uint source;
    public uint timestamp;
}

/// <summary>
/// The network fast connect joins on resume: channel and SSID.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct FAST_CONNECT_NETWORK_INFO_DATA
{
    public uint channel;
    public uint ssidLen;
    public fixed byte ssid[32];
}

/// <summary>
/// Adapter kinds as GetAdapterType reports them (the commonlib IRTYPE values).
/// </summary>
public static class ADAPTER_TYPE
{
    public const int ADAPTER_TYPE_WIRELESS = (int)commonlib.IRTYPE.IRTYPE_WIRELESS;
}

/// <summary>
/// Receives the connection manager's notifications for a virtual adapter.
/// </summary>
public class WlVBase
{
}

/// <summary>
/// Globals of the native build.
/// </summary>
public static unsafe class NativeGlobals
{
    /// <summary>
    /// The registry root the application key lives under: HKEY_LOCAL_MACHINE.
    /// </summary>
    public static HKEY__* g_hRegRoot = (HKEY__*)(-2147483646L);
    public static int g_cEndSessionNestLevel = 0;

    [DllImport("user32.dll")]
    public static extern int UnregisterDeviceNotification(void* hDevNotify);

    /// <summary>
    /// Installs the driver package of an INF file; nonzero on success, else the thread error
    /// says why.
    /// </summary>
    [DllImport("newdev.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern int DiInstallDriverW(IntPtr hwndParent, string InfPath, uint Flags, int* NeedReboot);
}
