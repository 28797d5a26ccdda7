/*
 * Exposes the bandwidth settings for binding and provides commands to save them or restore
 * defaults. The view model holds no values of its own: every property reads and writes
 * NBMBandwidthSettingsData.SettingInstance and raises PropertyChanged after each write, even when
 * the value is unchanged. The save command persists whatever the model currently holds. The reset
 * command writes defaults through the view model's setters so bound views refresh, then persists
 * them. Each command class publishes its RelayCommand in a static property that its constructor
 * fills.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WpfNetworkBandwidthManagerLib.Model;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class NBMBandWidthSettingsVM : BaseViewModel
    {
        /// <summary>
        /// Instance is the object views bind to; another instance would show the same model values
        /// but would not receive the PropertyChanged events raised through Instance.
        /// </summary>
        static NBMBandWidthSettingsVM()
        {
            Instance = new NBMBandWidthSettingsVM();
        }

        public static NBMBandWidthSettingsVM Instance { get; private set; }
        
        /// <summary>
        /// Bandwidth values are kept as strings, and nothing here parses or range-checks them, so
        /// whatever is typed reaches the model unchanged.
        /// </summary>
        public string TotalDownLinkBandWidth
        {
            get { return NBMBandwidthSettingsData.SettingInstance.TotalDownLinkBandWidth; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.TotalDownLinkBandWidth = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TotalDownLinkBandWidth"));
            }
        }

        public string DownLinkBandwidthHigh
        {
            get { return NBMBandwidthSettingsData.SettingInstance.DownLinkBandwidthHigh; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.DownLinkBandwidthHigh = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DownLinkBandwidthHigh"));
            }
        }

        public string DownLinkBandWidthMedium
        {
            get { return NBMBandwidthSettingsData.SettingInstance.DownLinkBandWidthMedium; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.DownLinkBandWidthMedium = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DownLinkBandWidthMedium"));
            }
        }

        public string DownLinkBandWidthLow
        {
            get { return NBMBandwidthSettingsData.SettingInstance.DownLinkBandWidthLow; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.DownLinkBandWidthLow = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DownLinkBandWidthLow"));
            }
        }

        public string UpLinkBandWidth
        {
            get { return NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidth; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidth = value;
                OnPropertyChanged(new PropertyChangedEventArgs("UpLinkBandWidth"));
            }
        }

        public string UpLinkBandWidthHigh
        {
            get { return NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidthHigh; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidthHigh = value;
                OnPropertyChanged(new PropertyChangedEventArgs("UpLinkBandWidthHigh"));
            }
        }

        public string UpLinkBandWidthMedium
        {
            get { return NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidthMedium; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidthMedium = value;
                OnPropertyChanged(new PropertyChangedEventArgs("UpLinkBandWidthMedium"));
            }
        }

        public string UpLinkBandWidthLow
        {
            get { return NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidthLow; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.UpLinkBandWidthLow = value;
                OnPropertyChanged(new PropertyChangedEventArgs("UpLinkBandWidthLow"));
            }
        }

        /// <summary>
        /// Stored as an unsigned number; the static constructor of NBMProcessConfigurationVM reads
        /// 0 as the disable checkbox being checked.
        /// </summary>
        public uint TrfMgmtEnabled
        {
            get { return NBMBandwidthSettingsData.SettingInstance.TrfMgmtEnabled; }
            set
            {
                NBMBandwidthSettingsData.SettingInstance.TrfMgmtEnabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TrfMgmtEnabled"));
            }
        }
    }

    public class NBMBandWidthSettingSaveCommand
    {
        /// <summary>
        /// Stays null until a NBMBandWidthSettingSaveCommand is constructed, and each new
        /// construction replaces it with a fresh RelayCommand.
        /// </summary>
        public static ICommand NBMBandWidthSaveCommandInstance { get; private set; }

        public NBMBandWidthSettingSaveCommand()
        {
            NBMBandWidthSaveCommandInstance = new RelayCommand(SaveBandWidthSettings, CanSettingNeedTobeSaved);
        }

        /// <summary>
        /// Returns true, so the save command is always enabled.
        /// </summary>
        private Boolean CanSettingNeedTobeSaved(Object obj)
        {
            return true;
        }

        /// <summary>
        /// Saves the model directly, so storage gets the values the view model last wrote; the
        /// command parameter is ignored.
        /// </summary>
        private void SaveBandWidthSettings(Object arg)
        {
            //save the band width settings
            NBMBandwidthSettingsData.SettingInstance.SaveNBMBandWidthSettingsData();
        }
    }

    public class NBMBandWidthSettingsResetCommand
    {
        /// <summary>
        /// Like the save command's property, this is null until the class is constructed and is
        /// replaced by each later construction.
        /// </summary>
        public static ICommand NBMBandWidthSettingsResetCommandInstance { get; private set; }

        public NBMBandWidthSettingsResetCommand()
        {
            NBMBandWidthSettingsResetCommandInstance = new RelayCommand(ResetBandWidthSettings, CanResetSettings);
        }

        private Boolean CanResetSettings(Object obj)
        {
            return true;

        }
        /// <summary>
        /// Writes the defaults through NBMBandWidthSettingsVM.Instance rather than the model, so
        /// each bound field gets its own PropertyChanged.
        /// </summary>
        private void ResetBandWidthSettings(Object arg)
        {
            NBMBandWidthSettingsVM.Instance.TotalDownLinkBandWidth = "6000";
            NBMBandWidthSettingsVM.Instance.DownLinkBandwidthHigh = "70";
            NBMBandWidthSettingsVM.Instance.DownLinkBandWidthMedium = "20";
            NBMBandWidthSettingsVM.Instance.DownLinkBandWidthLow = "10";

            NBMBandWidthSettingsVM.Instance.UpLinkBandWidth = "400";
            NBMBandWidthSettingsVM.Instance.UpLinkBandWidthHigh = "70";
            NBMBandWidthSettingsVM.Instance.UpLinkBandWidthMedium = "20";
            NBMBandWidthSettingsVM.Instance.UpLinkBandWidthLow = "10";
            // Setting 0 here does not change CustomDependencyProperties.IsNBMDisableChecked; the
            // checkbox follows this value only in the static constructor of
            // NBMProcessConfigurationVM, which reads it once.
            NBMBandWidthSettingsVM.Instance.TrfMgmtEnabled = 0u;

            // Because persisting comes last, the defaults are already shown in the bound views
            // even if saving fails.
            NBMBandwidthSettingsData.SettingInstance.SaveNBMBandWidthSettingsData(); 
        }

    }
}
