/*
 * Manages the list of configured processes and its selection, and offers save, delete and priority
 * commands for that list. The list is one static collection, filled from the model when the type
 * initializes. The selection lives in NBMConfiguredSelectedProcessInfo.Instance, so every instance
 * of this view model shares it. Each edit sets CustomEvents.CustomEventRaised to true. A save
 * first reports the disable checkbox state through ControlStateRaised and then sets
 * CustomEventRaised to false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WpfNetworkBandwidthManagerLib.Model;
using System.Windows;
using System.Windows.Input;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class NBMProcessConfigurationVM : BaseViewModel
    {
        static NBMProcessConfigurationVM()
        {
            // ClsInstance is created before the collection is filled; this works because the
            // collection is static and instance members only read it when called.
            ClsInstance = new NBMProcessConfigurationVM();
            ConfiguredProcessCollectionInstance = new ObservableCollection<NBMProcessListInfoVM>();
            NBMProcessListInfo.Instance.FillConfiguredProcessList(ConfiguredProcessCollectionInstance);
            // At startup a stored zero state ticks the disable checkbox and announces it to any
            // CustomEvents handler already attached.
            if (NBMBandWidthSettingsVM.Instance.TrfMgmtEnabled == 0u)
            {
                CustomDependencyProperties.Instance.IsNBMDisableChecked = true;
                CustomEvents.GetInstance().ControlStateRaised = "DisableNBMCheckboxChecked";
            }
        }

        public static NBMProcessConfigurationVM ClsInstance { get; private set; }

        public static ObservableCollection<NBMProcessListInfoVM> ConfiguredProcessCollectionInstance
        {
            get;
            private set;
        }

        public ObservableCollection<NBMProcessListInfoVM> GetConfiguredProcessCollectionInstance()
        {
            return ConfiguredProcessCollectionInstance;
        }


        /// <summary>
        /// The getter and setter both go to the shared NBMConfiguredSelectedProcessInfo, so a
        /// selection made through any instance shows in all of them.
        /// </summary>
        public NBMProcessListInfoVM SelectedConfiguredProcessItem
        {
            get { return NBMConfiguredSelectedProcessInfo.Instance.SelectedConfiguredProcessItem; }
            set
            {
                NBMConfiguredSelectedProcessInfo.Instance.SelectedConfiguredProcessItem = value;
                
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedConfiguredProcessItem"));
            }
        }

        public Int32 SelectedConfiguredProcessIndex
        {
            get { return NBMConfiguredSelectedProcessInfo.Instance.SelectedConfiguredProcessIndex; }
            set
            {
                NBMConfiguredSelectedProcessInfo.Instance.SelectedConfiguredProcessIndex = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedConfiguredProcessIndex"));
            }
        }

        public ICommand ConfiguredProcessListSaveCommand
        {
            // Each read builds a new RelayCommand; the save and delete handlers ignore the command
            // parameter.
            get { return new RelayCommand(SaveConfiguredProcess, CanSaveConfiguredProcess); ; }
            }

        private Boolean CanSaveConfiguredProcess(Object arg)
        {
            return true;
        }

        private void SaveConfiguredProcess(Object obj)
        {
            // The model receives the enabled flag as the inverse of the checkbox, so a checked box
            // passes false.
            NBMProcessListInfo.Instance.SaveConfiguredProcess(GetConfiguredProcessCollectionInstance(), !(CustomDependencyProperties.Instance.IsNBMDisableChecked));
            if (CustomDependencyProperties.Instance.IsNBMDisableChecked)
            {
                CustomEvents.GetInstance().ControlStateRaised = "DisableNBMCheckboxChecked";
            }
            else
            {
                CustomEvents.GetInstance().ControlStateRaised = "DisableNBMCheckboxUnChecked";
            }
            // Raised last, after the control state, so handlers see the checkbox state before the
            // false flag arrives.
            CustomEvents.GetInstance().CustomEventRaised = false;
        }

        public ICommand ConfiguredProcessListDeleteCommand
        {
            get { return new RelayCommand(DeleteConfiguredProcess, CanDeleteConfiguredProcess); ; }
        }

        private Boolean CanDeleteConfiguredProcess(Object arg)
        {
            return true;
        }

        private void DeleteConfiguredProcess(Object obj)
        {
            // Reads the selection through ClsInstance, which shares its storage with this
            // instance; with nothing selected the command does nothing and raises no event.
            if (ClsInstance.SelectedConfiguredProcessItem != null)
            {
                ConfiguredProcessCollectionInstance.Remove(ClsInstance.SelectedConfiguredProcessItem);
                CustomEvents.GetInstance().CustomEventRaised = true;
            }
        }

        public ICommand PriorityChangeThroughContextMenuCommand
        {
            get { return new RelayCommand(ModifySelectedProcessPriority, CanModifySelectedProcessPriority); ; }
        }

        private Boolean CanModifySelectedProcessPriority(Object arg)
        {
            return true;
        }

        private void ModifySelectedProcessPriority(Object obj)
        {
            // The command parameter must be a string or null. The item is found by comparing with
            // == against the selection; with no selection, FirstOrDefault returns null and this
            // line throws a NullReferenceException before any event is raised.
            NBMProcessConfigurationVM.ConfiguredProcessCollectionInstance.Where(x => x == SelectedConfiguredProcessItem).FirstOrDefault().ProcessPriority = (String)obj;
            CustomEvents.GetInstance().CustomEventRaised = true;
        }
        

    }
}
