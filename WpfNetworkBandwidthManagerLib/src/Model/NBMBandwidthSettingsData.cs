/*
 * Loads the bandwidth-control settings once into a single shared instance as strings for editing,
 * and writes them back as unsigned numbers on save. The static constructor creates
 * SettingInstance, passes one shared BandwidthConfig to GetCtrlSettings, then copies its values
 * into the string properties through FillOptionsData. SaveNBMBandWidthSettingsData parses those
 * strings back into the same BandwidthConfig object, sets the traffic flag from a checkbox
 * property, and hands the config to the client app.
 */
using ManagedClientApp;
using System;
using System.Runtime.CompilerServices;
namespace WpfNetworkBandwidthManagerLib.Model
{
    public class NBMBandwidthSettingsData
    {
        public static NBMBandwidthSettingsData SettingInstance { get; private set; }
        static NBMBandwidthSettingsData()
        {
            // SettingInstance must be assigned before FillOptionsData runs, because that method
            // writes through SettingInstance rather than through an instance it is given.
            SettingInstance = new NBMBandwidthSettingsData();
            m_bandWidthConfig = new BandwidthConfig();
            NBMClientApp.Instance().GetNBMOptions().GetCtrlSettings(m_bandWidthConfig);
            FillOptionsData(m_bandWidthConfig);
        }
        /// <summary>
        /// Held as text; FillOptionsData sets these from the loaded numbers and saving parses them
        /// back, so each must hold a base-10 unsigned integer at save time.
        /// </summary>
        private string m_totalDownLinkBandWidth = null;
        private string m_downLinkBandwidthHigh = null;
        private string m_downLinkBandwidthMedium = null;
        private string m_downLinkBandWidthLow = null;

        private string m_totalUpLinkBandWidth = null;
        private string m_upLinkBandWidthHigh = null;
        private string m_upLinkBandWidthMedium = null;
        private string m_upLinkBandWidthLow = null;

        private uint m_trfMgmtEnabled;
        /// <summary>
        /// Static and shared: the object loaded at startup is the one updated and saved later, so
        /// any BandwidthConfig field not copied here keeps the value it was loaded with.
        /// </summary>
        private static BandwidthConfig m_bandWidthConfig;

        public string TotalDownLinkBandWidth
        {
            get { return m_totalDownLinkBandWidth; }
            set { m_totalDownLinkBandWidth = value; }
        }

        public string DownLinkBandwidthHigh
        {
            get { return m_downLinkBandwidthHigh; }
            set { m_downLinkBandwidthHigh = value; }
        }

        public string DownLinkBandWidthMedium
        {
            set { m_downLinkBandwidthMedium = value; }
            get { return m_downLinkBandwidthMedium; }
        }

        public string DownLinkBandWidthLow
        {
            get { return m_downLinkBandWidthLow; }
            set { m_downLinkBandWidthLow = value; }
        }

        public string UpLinkBandWidth
        {
            get { return m_totalUpLinkBandWidth; }
            set { m_totalUpLinkBandWidth = value; }
        }

        public string UpLinkBandWidthHigh
        {
            get { return m_upLinkBandWidthHigh; }
            set { m_upLinkBandWidthHigh = value; }
        }

        public string UpLinkBandWidthMedium
        {

            get { return m_upLinkBandWidthMedium; }
            set { m_upLinkBandWidthMedium = value; }
        }

        public string UpLinkBandWidthLow
        {
            get { return m_upLinkBandWidthLow; }
            set { m_upLinkBandWidthLow = value; }
        }

        public uint TrfMgmtEnabled
        {
            get { return m_trfMgmtEnabled; }
            set { m_trfMgmtEnabled = value; }
        }

        /// <summary>
        /// The parameter hides the static field of the same name; the constructor passes that
        /// field, so both are the same object. Downlink properties take the MinTx values and uplink
        /// properties the MinRx values, e.g. a MinTxBandwidthHigh of 500 shows as
        /// DownLinkBandwidthHigh "500".
        /// </summary>
        private static void FillOptionsData(BandwidthConfig m_bandWidthConfig)
        {
            SettingInstance.TotalDownLinkBandWidth = m_bandWidthConfig.DownlinkBandwidth.ToString();
            SettingInstance.DownLinkBandwidthHigh = m_bandWidthConfig.MinTxBandwidthHigh.ToString();
            SettingInstance.DownLinkBandWidthMedium = m_bandWidthConfig.MinTxBandwidthMedium.ToString();
            SettingInstance.DownLinkBandWidthLow = m_bandWidthConfig.MinTxBandwidthLow.ToString();
            SettingInstance.UpLinkBandWidth = m_bandWidthConfig.UplinkBandwidth.ToString();
            SettingInstance.UpLinkBandWidthHigh = m_bandWidthConfig.MinRxBandwidthHigh.ToString();
            SettingInstance.UpLinkBandWidthMedium = m_bandWidthConfig.MinRxBandwidthMedium.ToString();
            SettingInstance.UpLinkBandWidthLow = m_bandWidthConfig.MinRxBandwidthLow.ToString();
            SettingInstance.TrfMgmtEnabled = m_bandWidthConfig.TrfMgmtEnabled;
        }

        /// <summary>
        /// Reads SettingInstance, not this, so a call on any instance saves the shared values.
        /// Convert.ToUInt32 gives 0 for null, throws FormatException on "12a" and OverflowException
        /// on "-1" or above 4294967295; a throw leaves earlier fields updated and nothing saved.
        /// </summary>
        public void SaveNBMBandWidthSettingsData()
        {
            m_bandWidthConfig.DownlinkBandwidth = Convert.ToUInt32(SettingInstance.TotalDownLinkBandWidth);
            m_bandWidthConfig.MinTxBandwidthHigh = Convert.ToUInt32(SettingInstance.DownLinkBandwidthHigh);
            m_bandWidthConfig.MinTxBandwidthMedium = Convert.ToUInt32(SettingInstance.DownLinkBandWidthMedium);
            m_bandWidthConfig.MinTxBandwidthLow = Convert.ToUInt32(SettingInstance.DownLinkBandWidthLow);

            m_bandWidthConfig.UplinkBandwidth = Convert.ToUInt32(SettingInstance.UpLinkBandWidth);
            m_bandWidthConfig.MinRxBandwidthHigh = Convert.ToUInt32(SettingInstance.UpLinkBandWidthHigh);
            m_bandWidthConfig.MinRxBandwidthMedium = Convert.ToUInt32(SettingInstance.UpLinkBandWidthMedium);
            m_bandWidthConfig.MinRxBandwidthLow = Convert.ToUInt32(SettingInstance.UpLinkBandWidthLow);

            // The flag comes from the checkbox, not from TrfMgmtEnabled: a checked disable box
            // stores 0, otherwise 1.
            if (WpfNetworkBandwidthManagerLib.ViewModel.CustomDependencyProperties.Instance.IsNBMDisableChecked)
            {
                m_bandWidthConfig.TrfMgmtEnabled = 0;
            }
            else
            {
                m_bandWidthConfig.TrfMgmtEnabled = 1;
            }
            // The config is saved before SetTrfMgmtConfig is called, so that call comes after the
            // new values are handed over.
            NBMClientApp.Instance().GetNBMOptions().SaveBandwidthConfig(m_bandWidthConfig);
            NBMClientApp.Instance().SetTrfMgmtConfig();
        }
    }
}
