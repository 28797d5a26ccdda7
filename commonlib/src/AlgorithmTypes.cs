/*
 * Two uint-backed enums naming authentication and cipher algorithm codes, each reserving the span
 * from 2^31 through uint.MaxValue.
 */
namespace commonlib {
    public enum EAuthAlgorithm : uint
    {
        AUTH_ALGO_80211_OPEN = 1u,
        AUTH_ALGO_80211_SHARED_KEY = 2u,
        AUTH_ALGO_WPA = 3u,
        AUTH_ALGO_WPA_PSK = 4u,
        AUTH_ALGO_WPA_NONE = 5u,
        AUTH_ALGO_RSNA = 6u,
        AUTH_ALGO_RSNA_PSK = 7u,
        /// <summary>
        /// 2147483648 is 2^31 and 4294967295 is uint.MaxValue, so this pair bounds the upper half
        /// of the uint range.
        /// </summary>
        AUTH_ALGO_IHV_START = 2147483648u,
        AUTH_ALGO_IHV_END = 4294967295u,
    }

    public enum ECipherAlgorithm : uint
    {
        CIPHER_ALGO_NONE = 0u,
        CIPHER_ALGO_WEP40 = 1u,
        CIPHER_ALGO_TKIP = 2u,
        CIPHER_ALGO_CCMP = 4u,
        CIPHER_ALGO_WEP104 = 5u,
        CIPHER_ALGO_BIP = 6u,
        /// <summary>
        /// This and the next member share 256, so either name parses to one value, and ToString on
        /// 256 may return either name.
        /// </summary>
        CIPHER_ALGO_WPA_USE_GROUP = 256u,
        CIPHER_ALGO_RSN_USE_GROUP = 256u,
        CIPHER_ALGO_WEP = 257u,
        CIPHER_ALGO_IHV_START = 2147483648u,
        CIPHER_ALGO_IHV_END = 4294967295u,
    }
}
