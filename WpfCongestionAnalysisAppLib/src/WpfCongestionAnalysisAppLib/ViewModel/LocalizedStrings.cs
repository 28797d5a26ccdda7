/*
 * Exposes display text as static read-only properties, each fetched by
 * commonlib.CStrUtils.LoadCString using a key spelled exactly like the property name. Nothing is
 * cached, so every read looks the string up again and returns whatever LoadCString yields at that
 * moment.
 */
using CongestionAnalysis.Model;

namespace WpfCongestionAnalysisAppLib.ViewModel
{
    /// <summary>
    /// The class has a public empty constructor, so it can be created as an object even though all
    /// of its members are static.
    /// </summary>
    public class LocalizedStrings
    {
        public LocalizedStrings()
        {

        }

        /// <summary>
        /// Each getter passes a literal key, so renaming a property does not change the key; the
        /// key must still match an entry that LoadCString can find.
        /// </summary>
        public static string STR_CONGESTION_ANALYSIS
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CONGESTION_ANALYSIS"); }
        }

        public static string STR_CONGESTION_CURRENT_BSS
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CONGESTION_CURRENT_BSS"); }
        }

        public static string STR_CONGESTION_OTHER_BSS
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CONGESTION_OTHER_BSS"); }
        }

        public static string STR_INTERFERENCE
        {
            get { return commonlib.CStrUtils.LoadCString("STR_INTERFERENCE"); }
        }

        /// <summary>
        /// The key is an identifier-style name rather than descriptive text; it is passed to
        /// LoadCString exactly as written.
        /// </summary>
        public static string IDS_1017
        {
            get { return commonlib.CStrUtils.LoadCString("IDS_1017"); }
        }

        public static string STR_CONGESTION_CURRENT_CHANNEL
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CONGESTION_CURRENT_CHANNEL"); }
        }

        public static string STR_CONGESTION_TOTAL
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CONGESTION_TOTAL"); }
        }
        public static string STR_IN_NETWORK
        {
            get { return commonlib.CStrUtils.LoadCString("STR_IN_NETWORK"); }
        }

        public static string STR_OTHER_NETWORKS
        {
            get { return commonlib.CStrUtils.LoadCString("STR_OTHER_NETWORKS"); }
        }

        public static string STR_CONGESTION_WIFI
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CONGESTION_WIFI"); }
        }

        public static string STR_INTERFERENCE_NON_WIFI
        {
            get { return commonlib.CStrUtils.LoadCString("STR_INTERFERENCE_NON_WIFI"); }
        }

        public static string STR_INTERFERENCE_SOURCE
        {
            get { return commonlib.CStrUtils.LoadCString("STR_INTERFERENCE_SOURCE"); }
        }
        public static string STR_INTERFERENCE_TYPE
        {
            get { return commonlib.CStrUtils.LoadCString("STR_INTERFERENCE_TYPE"); }
        }
        
        /// <summary>
        /// The property name and the key share the same spelling; correcting only one of them would
        /// make them differ.
        /// </summary>
        public static string STR_RECOMMENEDED_CHANNEL
        {
            get { return commonlib.CStrUtils.LoadCString("STR_RECOMMENEDED_CHANNEL"); }
        }

        public static string STR_CHANGE_CHANNEL
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CHANGE_CHANNEL"); }
        }

        public static string STR_ENABLE_AUTO_INTERFERENCE_DETECTION
        {
            get { return commonlib.CStrUtils.LoadCString("STR_ENABLE_AUTO_INTERFERENCE_DETECTION"); }
        }
        public static string STR_RFID_NOISY_ENVIRONMENT
        {
            get { return commonlib.CStrUtils.LoadCString("STR_RFID_NOISY_ENVIRONMENT"); }
        }
        public static string STR_RFID_NO_INTERFERENCE_DETECTED
        {
            get { return commonlib.CStrUtils.LoadCString("STR_RFID_NO_INTERFERENCE_DETECTED"); }
        }
        public static string STR_CONGESTION_ALL_CHANNELS
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CONGESTION_ALL_CHANNELS"); }
        }
        /// <summary>
        /// This key and the next name the title and message used for automatic interference
        /// detection.
        /// </summary>
        public static string IDS_RFID_AUTO_BALLOON_INFORMATION_TITLE
        {
            get { return commonlib.CStrUtils.LoadCString("IDS_RFID_AUTO_BALLOON_INFORMATION_TITLE"); }
        }
        public static string IDS_RFID_AUTO_INTERFERENCE_SOURCE_DETECTED_MESSAGE
        {
            get { return commonlib.CStrUtils.LoadCString("IDS_RFID_AUTO_INTERFERENCE_SOURCE_DETECTED_MESSAGE"); }
        }
        /// <summary>
        /// This text is for a failed channel change, which CAModel.ChangeChannel reports by
        /// returning its bool result.
        /// </summary>
        public static string IDS_RF_CHANNEL_CHANGE_FAILED
        {
            get { return commonlib.CStrUtils.LoadCString("IDS_RF_CHANNEL_CHANGE_FAILED"); }
        }
        /// <summary>
        /// Freeze and Unfreeze are separate keys, so the two labels are looked up independently and
        /// each must exist as its own entry.
        /// </summary>
        public static string STR_FREEZE
        {
            get { return commonlib.CStrUtils.LoadCString("STR_FREEZE"); }
        }
        public static string STR_UNFREEZE
        {
            get { return commonlib.CStrUtils.LoadCString("STR_UNFREEZE"); }
        }
        public static string STR_CLOSE
        {
            get { return commonlib.CStrUtils.LoadCString("STR_CLOSE"); }
        }
        public static string IDS_TRAY_HELP
        {
            get { return commonlib.CStrUtils.LoadCString("IDS_TRAY_HELP"); }
        }
        /// <summary>
        /// Like every other property here, this performs a lookup on each read, so a view that
        /// binds to it repeatedly triggers a lookup each time.
        /// </summary>
        public static string STR_VERSION
        {
            get { return commonlib.CStrUtils.LoadCString("STR_VERSION"); }
        }
    }
}
