/*
 * Declares the enums for adapter kind, network mode, authentication and encryption, and the 802.11
 * cipher and authentication algorithm codes. It also declares fixed-size value types that carry
 * native objects by size alone. Each sized struct keeps one private field that only reserves
 * space, while the Size in StructLayout sets how many bytes it takes. Managed code can therefore
 * hold or embed the native data without reading its fields.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace commonlib
{
    /// <summary>
    /// Kind of network adapter, read from its class key.
    /// </summary>
    public enum IRTYPE
    {
        /// <summary>
        /// CIRNetAdapter.Init sets only ETHERNET or WIRELESS, never UNKNOWN.
        /// </summary>
        IRTYPE_UNKNOWN = 0,
        IRTYPE_ETHERNET = 1,
        IRTYPE_WIRELESS = 2,
    }

    public enum E_MODE
    {
        MODE_INFRASTRUCTURE = 0,
        MODE_ADHOC = 1,
    }

    public enum E_AUTH
    {
        OPEN = 0,
        /// <summary>
        /// Unnumbered members count on from the previous one, so WPA is 1 and WPA2PSK is 4.
        /// </summary>
        WPA,
        WPAPSK,
        WPA2,
        WPA2PSK,
    }

    public enum E_CRYPT
    {
        NONE = 0,
        WEP,
        TKIP,
        AES,
    }

    /// <summary>
    /// Based on uint so that values up to 4294967295 fit. No member has the value 3, and the IHV
    /// range runs from 2147483648 to 4294967295.
    /// </summary>
    public enum _DOT11_CIPHER_ALGORITHM : uint
    {
        DOT11_CIPHER_ALGO_NONE = 0u,
        DOT11_CIPHER_ALGO_WEP40 = 1u,
        DOT11_CIPHER_ALGO_TKIP = 2u,
        DOT11_CIPHER_ALGO_CCMP = 4u,
        DOT11_CIPHER_ALGO_WEP104 = 5u,
        DOT11_CIPHER_ALGO_BIP = 6u,
        DOT11_CIPHER_ALGO_WPA_USE_GROUP = 256u,
        DOT11_CIPHER_ALGO_WEP = 257u,
        DOT11_CIPHER_ALGO_IHV_START = 2147483648u,
        DOT11_CIPHER_ALGO_IHV_END = 4294967295u,
    }

    public enum _DOT11_AUTH_ALGORITHM : uint
    {
        DOT11_AUTH_ALGO_80211_OPEN = 1u,
        DOT11_AUTH_ALGO_80211_SHARED_KEY = 2u,
        DOT11_AUTH_ALGO_WPA = 3u,
        DOT11_AUTH_ALGO_WPA_PSK = 4u,
        DOT11_AUTH_ALGO_WPA_NONE = 5u,
        DOT11_AUTH_ALGO_RSNA = 6u,
        DOT11_AUTH_ALGO_RSNA_PSK = 7u,
        DOT11_AUTH_ALGO_IHV_START = 2147483648u,
        DOT11_AUTH_ALGO_IHV_END = 4294967295u,
    }

    /// <summary>
    /// Size 6 overrides the 2-byte short, giving the six bytes of an Ethernet address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 6)]
    [NativeCppClass]
    public struct ether_addr
    {
        short storage;
    }

    /// <summary>
    /// Size makes the struct 40 bytes; the long covers only its first 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    public struct _RTL_CRITICAL_SECTION
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct CMyEvent
    {
        long storage;
    }
}

namespace ATL
{
    /// <summary>
    /// A native list, such as the log list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct CAtlList
    {
        long storage;
    }

    /// <summary>
    /// A native wide string: one pointer to its buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct CStringW
    {
        long storage;
    }
}
