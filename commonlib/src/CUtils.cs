/*
 * Independent static conversion helpers with no shared state: in-place ascending sort of a uint
 * array, Windows version checks from Environment.OSVersion, formatting of a packed driver
 * revision, and mapping of native 802.11 cipher and auth algorithm values onto the library's own
 * enums. CUtilsv, unlike the others, is an instance class. It turns a driver interference source
 * code into display text by building a resource key and loading it through CStrUtils.LoadCString.
 */
using System;

namespace commonlib
{
    ///////////////////////////////////////////////////////////////////////////
    //
    // CUtils::Utility class to handle some conversion
    //
    ///////////////////////////////////////////////////////////////////////////

    public class CUtils
    {
        /// <summary>
        /// Sorts the caller's array in place, smallest first, through Array.Sort. An empty array is
        /// left untouched.
        /// </summary>
        public static void SortArray(ref uint[] bArray, int elemSize)
        {
            uint[] sortArray = bArray;
            if (sortArray.Length > 0)
            {
                Array.Sort(sortArray);
            }
        }

        /// <summary>
        /// Nonzero on Windows Vista or later (NT 6 and up).
        /// </summary>
        public static int IsVista()
        {
            OperatingSystem os = Environment.OSVersion;
            // A non-NT platform always gives 0. The check is major version 6 or higher, so later
            // NT releases also return 1.
            return (os.Platform == PlatformID.Win32NT && os.Version.Major >= 6) ? 1 : 0;
        }

        /// <summary>
        /// Nonzero on Windows 2000 (NT 5.0).
        /// </summary>
        public static int Is2K()
        {
            OperatingSystem os = Environment.OSVersion;
            // Only version 5.0 matches, so 5.1 and 5.2 return 0.
            return (os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 0) ? 1 : 0;
        }

        /// <summary>
        /// The driver revision as a version: one byte a part, most significant first.
        /// </summary>
        public static string GetDriverVersionString(int driverrev)
        {
            return string.Format("{0}.{1}.{2}.{3}", (driverrev >> 24) & 0xFF, (driverrev >> 16) & 0xFF, (driverrev >> 8) & 0xFF, driverrev & 0xFF);
        }

        public unsafe static void SetThreadName(sbyte* lpstrThreadName, uint dwThreadID)
        {
        }

        ///////////////////////////////////////////////////////////////////////////
        //
        // Convert struct for Auth/Privacy
        //
        ///////////////////////////////////////////////////////////////////////////

        public static ECipherAlgorithm FromCipherAlgorithm(_DOT11_CIPHER_ALGORITHM eCipher)
        {
            // Each listed native value maps one to one. Anything not listed maps to
            // CIPHER_ALGO_NONE, including values strictly between IHV_START and IHV_END, since
            // only those two endpoints are matched.
            switch (eCipher)
            {
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_CCMP:        return ECipherAlgorithm.CIPHER_ALGO_CCMP;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WEP40:       return ECipherAlgorithm.CIPHER_ALGO_WEP40;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WEP104:      return ECipherAlgorithm.CIPHER_ALGO_WEP104;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WEP:         return ECipherAlgorithm.CIPHER_ALGO_WEP;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_TKIP:        return ECipherAlgorithm.CIPHER_ALGO_TKIP;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_NONE:        return ECipherAlgorithm.CIPHER_ALGO_NONE;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_BIP:         return ECipherAlgorithm.CIPHER_ALGO_BIP;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_IHV_START:   return ECipherAlgorithm.CIPHER_ALGO_IHV_START;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_IHV_END:     return ECipherAlgorithm.CIPHER_ALGO_IHV_END;
                case _DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_WPA_USE_GROUP: return ECipherAlgorithm.CIPHER_ALGO_WPA_USE_GROUP;

            }
            return ECipherAlgorithm.CIPHER_ALGO_NONE;
        }

        public static EAuthAlgorithm FromAuthAlgorithm(_DOT11_AUTH_ALGORITHM eAuth)
        {
            // Unlisted auth values, including those strictly between the two IHV endpoints, fall
            // back to AUTH_ALGO_80211_OPEN, the same as a real open network.
            switch (eAuth)
            {
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_80211_OPEN:     return EAuthAlgorithm.AUTH_ALGO_80211_OPEN;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_80211_SHARED_KEY:return EAuthAlgorithm.AUTH_ALGO_80211_SHARED_KEY;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_RSNA:           return EAuthAlgorithm.AUTH_ALGO_RSNA;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_RSNA_PSK:        return EAuthAlgorithm.AUTH_ALGO_RSNA_PSK;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_WPA:            return EAuthAlgorithm.AUTH_ALGO_WPA;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_WPA_PSK:        return EAuthAlgorithm.AUTH_ALGO_WPA_PSK;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_WPA_NONE:       return EAuthAlgorithm.AUTH_ALGO_WPA_NONE;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_IHV_START:      return EAuthAlgorithm.AUTH_ALGO_IHV_START;
                case _DOT11_AUTH_ALGORITHM.DOT11_AUTH_ALGO_IHV_END:        return EAuthAlgorithm.AUTH_ALGO_IHV_END;
            }
            return EAuthAlgorithm.AUTH_ALGO_80211_OPEN;
        }
    }

    /// <summary>
    /// Display text of the driver's interference source codes.
    /// </summary>
    public class CUtilsv
    {
        private const int ITFR_UNIDENTIFIED = 9;

        /// <summary>
        /// Codes 1 to 9 each have a text (STR_RFID_SOURCE_n); any other code reads as
        /// unidentified.
        /// </summary>
        public string GetInterferenceSource(int iSource)
        {
            // The clamp means a resource is looked up only for codes 1 to 9. For example, 0 or 12
            // both load STR_RFID_SOURCE_9.
            if (iSource < 1 || iSource > ITFR_UNIDENTIFIED)
            {
                iSource = ITFR_UNIDENTIFIED;
            }
            // The key is the prefix plus the decimal code, so 3 looks up STR_RFID_SOURCE_3.
            return CStrUtils.LoadCString("STR_RFID_SOURCE_" + iSource);
        }
    }
}
