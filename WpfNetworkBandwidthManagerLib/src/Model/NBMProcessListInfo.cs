/*
 * Moves process lists between the client app's process and configuration services and the WPF
 * collections that show them, converting priority numbers on the way. The single Instance keeps
 * dialog and control state from CustomEvents in static fields, and the class also serves as the
 * row type of the running-process list. FillProcessListCollection stores the caller's collection,
 * which GetTheCurrentlyActiveProcessList then refreshes every second while the dialog state is
 * "Open". FillConfiguredCurrentlyRunningProcesses fills a status list and starts a five-second
 * poll over NBMConfiguredProcessStatusVM.Instance that never stops.
 */
using ManagedClientApp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WpfNetworkBandwidthManagerLib.Model;
using WpfNetworkBandwidthManagerLib.ViewModel;
using System.Linq;
using System.Threading.Tasks;

namespace WpfNetworkBandwidthManagerLib.Model
{
    public class NBMProcessListInfo
    {
        public static NBMProcessListInfo Instance { get; private set; }
        private string m_processName;
        private string m_processDisplayName;
        private string m_processPriority;
        /// <summary>
        /// Static so the static handler and both loops see one value; the handler turns null into
        /// empty, so the Equals calls in the loops never see null.
        /// </summary>
        private static string m_dlgState = string.Empty;
        /// <summary>
        /// The one-second loop resets this to empty after acting on "Checked" or "UnChecked"; the
        /// configured loop reads it without resetting.
        /// </summary>
        private static string m_cntrlState = string.Empty;
        private List<ProcessList> tempCurrentlyRunningProcessList;
        private List<ProcessList> tempConfiguredProcessList;
        private List<ProcessList> tempCurrentlyRurringCOnfiguresProcess;
        /// <summary>
        /// The caller's collection, kept so the one-second loop updates what the view shows; it
        /// stays null until FillProcessListCollection has run, and the loop uses it without a
        /// check.
        /// </summary>
        private ObservableCollection<NBMProcessListInfo> m_processListCollection;
        /// <summary>
        /// Set before the configured loop's first await and never cleared, so on this instance that
        /// loop starts once.
        /// </summary>
        private bool m_configuredPollRunning;

        static NBMProcessListInfo()
        {
            Instance = new NBMProcessListInfo();
            // The subscription is made when the type is first used, so state events raised before
            // then are not seen.
            CustomEvents nBMEvents = CustomEvents.GetInstance();
            //Register to the event.
            nBMEvents.OnDlgStateEvent += customEvents_OnDlgStateEvent;
        }

        private static void customEvents_OnDlgStateEvent(object Sender, ViewModel.DlgStateInfoData eventArgs)
        {
            m_dlgState = (eventArgs.DlgState == null) ? string.Empty : eventArgs.DlgState;
            m_cntrlState = (eventArgs.ControlState == null) ? string.Empty : eventArgs.ControlState; 
        }

        public string ProcessName
        {
            set { m_processName = value; }
            get { return m_processName; }
        }

        public string ProcessDisplayName
        {
            set { m_processDisplayName = value; }
            get { return m_processDisplayName; }
        }

        public string ProcessPriority
        {
            set { m_processPriority = value; }
            get { return m_processPriority; }
        }

        /// <summary>
        /// This function does the process of updation of the list and 
        /// set the values in the processlistcollection.
        /// </summary>
        /// <param name="listOfProcesses"></param>
        public void FillProcessListCollection(ObservableCollection<NBMProcessListInfo> listOfProcesses)
        {
            bool networkProcess = ViewModel.CustomDependencyProperties.Instance.IsActiveNetworkProcess;
            tempCurrentlyRunningProcessList = new List<ProcessList>();
            m_processListCollection = listOfProcesses;
            NBMClientApp.Instance().GetNBMProcessDetails().UpdateProcessList(networkProcess, ref tempCurrentlyRunningProcessList);

            m_processListCollection.Clear();

            foreach (var item in tempCurrentlyRunningProcessList)
            {
                // Running-process rows show the priority as stored, without PriorityConverterBack,
                // unlike the configured lists.
                m_processListCollection.Add(new NBMProcessListInfo() { ProcessName = item.ProcessName, ProcessPriority = item.Priority.ToString(), ProcessDisplayName=item.ProcessDisplayName });
            } 
        }

        /// <summary>
        /// This function fills the ConfiguredProcessList.
        /// </summary>
        /// <param name="listOfConfiguredProcess"></param>
        public void FillConfiguredProcessList(ObservableCollection<ViewModel.NBMProcessListInfoVM> listOfConfiguredProcess)
        {
            tempConfiguredProcessList = new List<ProcessList>();
            // Declared as ValueType because a ref argument must match the parameter type exactly;
            // true is boxed once here.
            ValueType configuredOnly = true;
            NBMClientApp.Instance().GetNBMConfiguration().UpdateConfigList(false, ref configuredOnly, ref tempConfiguredProcessList);

            listOfConfiguredProcess.Clear();

            foreach (var item in tempConfiguredProcessList)
            {
                listOfConfiguredProcess.Add(new ViewModel.NBMProcessListInfoVM() { ProcessName = item.ProcessName, ProcessPriority = PriorityConverterBack(item.Priority.ToString()), ProcessDisplayName = item.ProcessDisplayName });
            } 
        }

        /// <summary>
        /// This function fills the Configured Currently Running list.
        /// </summary>
        public void FillConfiguredCurrentlyRunningProcesses(NBMConfiguredProcessStatusVM listOfConfiguredCurrentProcesses)
        {
            tempCurrentlyRurringCOnfiguresProcess = new List<ProcessList>();
            NBMClientApp.Instance().UpdateProcessList(ref tempCurrentlyRurringCOnfiguresProcess);

            listOfConfiguredCurrentProcesses.Clear();

            foreach (var item in tempCurrentlyRurringCOnfiguresProcess)
            {
                listOfConfiguredCurrentProcesses.Add(new ViewModel.NBMProcessListInfoVM() { ProcessName = item.ProcessName, 
                    ProcessPriority = PriorityConverterBack(item.Priority.ToString()), ProcessDisplayName = item.ProcessDisplayName });
            }

            // When the argument is NBMConfiguredProcessStatusVM.Instance, the rows just added are
            // cleared again by this call and come back on the loop's next poll, five seconds
            // later.
            GetTheConfiguredCurrentlyActiveProcessList();
        }

        /// <summary>
        /// This will save the configured process list.
        /// </summary>
        /// <param name="listOfConfiguredProcesses"></param>
        /// <param name="isNbmEnabled"></param>
        public void SaveConfiguredProcess(ObservableCollection<ViewModel.NBMProcessListInfoVM> listOfConfiguredProcesses, bool isNbmEnabled)
        {
            tempConfiguredProcessList = new List<ProcessList>();

            foreach (var item in listOfConfiguredProcesses)
            {
                ProcessList p = new ProcessList();
                p.ProcessName = item.ProcessName;
                p.ProcessDisplayName = item.ProcessDisplayName;
                // Convert.ToInt32 always gets "0", "1" or "2" here, since those are the only
                // values PriorityConverter returns.
                p.Priority = Convert.ToInt32(PriorityConverter(item.ProcessPriority));
                tempConfiguredProcessList.Add(p);
            }
            NBMClientApp.Instance().GetNBMConfiguration().SaveConfigPriority(tempConfiguredProcessList, isNbmEnabled);
        }
     
        /// <summary>
        /// As async void, the caller regains control at the first await and cannot observe
        /// exceptions from the loop. The condition is checked before each poll, so nothing happens
        /// unless the state is "Open" on entry, and the loop ends after the pass in progress once
        /// it changes.
        /// </summary>
        public async void GetTheCurrentlyActiveProcessList()
        {
            List<ProcessList> tempProcessList = new List<ProcessList>();
            while (m_dlgState.Equals("Open", StringComparison.OrdinalIgnoreCase))
            {
                //Pool the currently running process,with a 1 second time interval.
                tempProcessList.Clear();
                //Trigger the Pooling process asynchronously and wait for the response.
                await PoolTheCurrentlyActiveProcessList(tempProcessList);

                //Remove the items in the list if some process is terminated,or if items are checked/unchecked.
                if (m_cntrlState.Equals("Checked", StringComparison.OrdinalIgnoreCase) || m_cntrlState.Equals("UnChecked", StringComparison.OrdinalIgnoreCase))
                {
                    // A check or uncheck empties the whole view once; resetting m_cntrlState keeps
                    // later passes from clearing again.
                    m_processListCollection.Clear();
                    m_cntrlState = string.Empty;
                }

                // A shorter list, or a shown process missing from it, means a process ended;
                // clearing and re-adding is simpler than finding the missing one.
                if (tempProcessList.Count == 0||tempProcessList.Count<m_processListCollection.Count
                    || m_processListCollection.Any(item => !tempProcessList.Any(p => p.ProcessName.Equals(item.ProcessName, StringComparison.OrdinalIgnoreCase))))
                {
                    m_processListCollection.Clear();
                }

                // Adds only names not already shown, compared case-insensitively: shown a, b, c
                // and polled a, c, d clears all and re-adds a, c, d, while polled a, b, c, d keeps
                // the rows and appends d. A kept row's priority is not refreshed, and a name
                // repeated in one poll is added once.
                foreach (var ProcessItems in tempProcessList)
                {
                    if (!m_processListCollection.Any(item => ProcessItems.ProcessName.Equals(item.ProcessName, StringComparison.OrdinalIgnoreCase)))
                    {
                        m_processListCollection.Add(new NBMProcessListInfo() { ProcessName = ProcessItems.ProcessName, 
                            ProcessPriority = ProcessItems.Priority.ToString(), ProcessDisplayName = ProcessItems.ProcessDisplayName });
                    }
                }
            }
        }

        private async Task<List<ProcessList>> PoolTheCurrentlyActiveProcessList(List<ProcessList> tempProcessList)
        {
            // The first list arrives one second after the loop starts; IsActiveNetworkProcess is
            // read on each pass, so a change takes effect on the next poll.
            await Task.Delay(1000);
            bool networkProcess = ViewModel.CustomDependencyProperties.Instance.IsActiveNetworkProcess;
            // ref targets this method's parameter, so a new list assigned here reaches callers
            // only through the return value, which the loop does not read; it sees results only
            // when they go into the list it passed.
            NBMClientApp.Instance().GetNBMProcessDetails().UpdateProcessList(networkProcess, ref tempProcessList);
            return tempProcessList;
        }


        /// <summary>
        /// Loops with no exit condition for the rest of the program; a later call to
        /// FillConfiguredCurrentlyRunningProcesses leaves it to the loop already running.
        /// </summary>
        private async void GetTheConfiguredCurrentlyActiveProcessList()
        {
            List<ProcessList> tempProcessList =new List<ProcessList>();
            // Every call empties the status list, including one that then returns because the loop
            // is already running.
            NBMConfiguredProcessStatusVM.Instance.Clear();
            if (m_configuredPollRunning)
            {
                return;
            }
            m_configuredPollRunning = true;

            while (true)
            {
                tempProcessList.Clear();
                //Trigger the Pooling process asynchronously and wait for the response.
                await PoolConfiguredCurrentlyRunningProcesses(tempProcessList); 

                //Remove the items in the list if some process is terminated,or if items are checked/unchecked.
                if (m_cntrlState.Equals("DisableNBMCheckboxChecked", StringComparison.OrdinalIgnoreCase))
                {
                    // m_cntrlState is not reset here, so while it stays
                    // "DisableNBMCheckboxChecked" the list is emptied and rebuilt on every pass.
                    NBMConfiguredProcessStatusVM.Instance.Clear();
                }

                // Same rule as the one-second loop: clear on an empty or shorter poll or a missing
                // shown name, then add only new names.
                if (tempProcessList.Count == 0 || tempProcessList.Count < NBMConfiguredProcessStatusVM.Instance.Count
                    || NBMConfiguredProcessStatusVM.Instance.Any(item => !tempProcessList.Any(p => p.ProcessName.Equals(item.ProcessName, StringComparison.OrdinalIgnoreCase))))
                {
                    NBMConfiguredProcessStatusVM.Instance.Clear();
                }

                foreach (var ProcessItems in tempProcessList)
                {
                    if (!NBMConfiguredProcessStatusVM.Instance.Any(item => ProcessItems.ProcessName.Equals(item.ProcessName, StringComparison.OrdinalIgnoreCase)))
                    {
                        NBMConfiguredProcessStatusVM.Instance.Add(new ViewModel.NBMProcessListInfoVM()
                            { ProcessName = ProcessItems.ProcessName, ProcessPriority = PriorityConverterBack(ProcessItems.Priority.ToString()), ProcessDisplayName = ProcessItems.ProcessDisplayName });
                    }
                } 
            }
        }
        /// <summary>
        /// This function will pool for the Configured Currently Active Process
        /// </summary>
        /// <returns></returns>
        private async Task<List<ProcessList>> PoolConfiguredCurrentlyRunningProcesses(List<ProcessList> tempProcessList)
        {
           
            // Five-second wait before each query; the source is
            // NBMClientApp.Instance().UpdateProcessList, not the GetNBMProcessDetails call the
            // one-second loop uses.
            await Task.Delay(5000);
            NBMClientApp.Instance().UpdateProcessList(ref tempProcessList);
            return tempProcessList;
        }

        /// <summary>
        /// Maps a shown priority to a stored one: "3" to "2", "2" to "1", "1" to "0", and anything
        /// else, null included, to "1", which reads back as "2".
        /// </summary>
        private string PriorityConverter(string priority)
        {
            string tempPriority = string.Empty;
            switch (priority)
            {
                case "3":
                    tempPriority = "2";
                    break;
                case "2":
                    tempPriority = "1";
                    break;
                case "1":
                    tempPriority = "0";
                    break;
                default:
                    tempPriority = "1";
                    break;
            }
            return tempPriority;
        }

        /// <summary>
        /// Inverse of PriorityConverter for 0, 1 and 2; any other stored value, such as 5, shows as
        /// "1", which PriorityConverter then saves as 0.
        /// </summary>
        private string PriorityConverterBack(string priority)
        {
            string tempPriority = string.Empty;
            switch (priority)
            {
                case "0":
                    tempPriority = "1";
                    break;
                case "1":
                    tempPriority = "2";
                    break;
                case "2":
                    tempPriority = "3";
                    break;
                default:
                    tempPriority = "1";
                    break;
            }
            return tempPriority;
        }
   }
}
