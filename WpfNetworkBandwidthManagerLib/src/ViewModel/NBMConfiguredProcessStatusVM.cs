/*
 * Keeps one shared collection of configured processes that are currently running, which the model
 * fills once when the type is first used; the instance method only returns that static collection.
 */
using System.Collections.ObjectModel;
using WpfNetworkBandwidthManagerLib.Model;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class NBMConfiguredProcessStatusVM : ObservableCollection<NBMProcessListInfoVM>
    {
       static NBMConfiguredProcessStatusVM()
        {
            Instance = new NBMConfiguredProcessStatusVM();
            NBMProcessListInfo.Instance.FillConfiguredCurrentlyRunningProcesses(Instance);
        }

        public NBMConfiguredProcessStatusVM GetRunningAndConfiguredProcessCollectionInstance()
        {
            return Instance;
        }

        public static NBMConfiguredProcessStatusVM Instance { get; private set; }
       
    }
}
