/*
 * Lists processes for selection and adds the selected one to the configured-process list. The full
 * process list is a static collection that the model fills when the type first initializes. The
 * selection and its display name live in NBMSelectedProcessInfo.Instance. Changing the selection
 * reports "ValidSelection" or "InvalidSelection" through CustomEvents. The save command rejects a
 * process whose name is already configured and otherwise appends a new item.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WpfNetworkBandwidthManagerLib.Model;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class ProcessListInfoObsevableCollection : BaseViewModel
    {
        private static ObservableCollection<NBMProcessListInfo> Instance;

        static ProcessListInfoObsevableCollection()
        {
            ColInstance = new ProcessListInfoObsevableCollection();
            Instance = new ObservableCollection<NBMProcessListInfo>();
            NBMProcessListInfo.Instance.FillProcessListCollection(Instance);
        }

        public static ObservableCollection<NBMProcessListInfo> ProcessCollectionInstance
        {
            get { return Instance; }
        }

        public static ProcessListInfoObsevableCollection ColInstance
        {
            get;
            private set;
        }

        public ObservableCollection<NBMProcessListInfo> GetTotalListedNetworkProcesses()
        {
            return Instance;
        }

        public NBMProcessListInfo SelectedProcessItem
        {
            get { return NBMSelectedProcessInfo.Instance.SelectedProcessItem; }
            set
            {
                NBMSelectedProcessInfo.Instance.SelectedProcessItem = value;
                // A null selection reports "InvalidSelection"; in both cases the control state is
                // raised before PropertyChanged.
                if (value == null)
                {
                    CustomEvents.GetInstance().ControlStateRaised = "InvalidSelection";
                }
                else
                {
                    CustomEvents.GetInstance().ControlStateRaised = "ValidSelection";
                }
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedProcessItem"));
            }
        }


        public string ProcessDisplayName
        {
            get { return NBMSelectedProcessInfo.Instance.ProcessDisplayName; }
            set
            {
                NBMSelectedProcessInfo.Instance.ProcessDisplayName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProcessDisplayName"));
            }
        }

        public ICommand ProcessListSaveCommand
        {
            get { return new RelayCommand(SaveProcessForNBMConfiguration, CanProcessConfigured); ; }
        }

        private bool CanProcessConfigured(object arg)
        {
            return true;
        }

        /// <summary>
        /// The command parameter must be a string or null and becomes the new item's priority; with
        /// no selection the command does nothing.
        /// </summary>
        private void SaveProcessForNBMConfiguration(object obj)
        {
            if (NBMSelectedProcessInfo.Instance.SelectedProcessItem != null)
            {
                // Duplicates are found by an exact, case-sensitive ProcessName match; a match only
                // sets IsDuplicateProcess to true and adds nothing.
                if (NBMProcessConfigurationVM.ConfiguredProcessCollectionInstance.Any(item => item.ProcessName == NBMSelectedProcessInfo.Instance.SelectedProcessItem.ProcessName))
                {
                    CustomDependencyProperties.Instance.IsDuplicateProcess = true;
                }
                else
                {
                    NBMProcessListInfoVM nBMtmpProcessInfoVM = new NBMProcessListInfoVM();
                    nBMtmpProcessInfoVM.ProcessName = NBMSelectedProcessInfo.Instance.SelectedProcessItem.ProcessName;
                    nBMtmpProcessInfoVM.ProcessPriority = (string)obj;
                    // Only null falls back to the process name: with ProcessName "a" and no
                    // display name the item shows "a", but an empty display name stays empty.
                    nBMtmpProcessInfoVM.ProcessDisplayName = NBMSelectedProcessInfo.Instance.ProcessDisplayName != null ? NBMSelectedProcessInfo.Instance.ProcessDisplayName : nBMtmpProcessInfoVM.ProcessName;
                    NBMProcessConfigurationVM.ConfiguredProcessCollectionInstance.Add(nBMtmpProcessInfoVM);
                    // Raised after the add, so handlers that inspect the collection already see
                    // the new item.
                    CustomEvents.GetInstance().CustomEventRaised = true;
                }
            }
        }
    }
}
