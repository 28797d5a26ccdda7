/*
 * Wraps one process model for the configured-process lists and the views bound to them. Each view
 * model creates its own NBMProcessListInfo, and every property reads and writes that model,
 * raising PropertyChanged after each write.
 */
using System.ComponentModel;
using WpfNetworkBandwidthManagerLib.Model;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class NBMProcessListInfoVM : BaseViewModel
    {
        static NBMProcessListInfoVM()
        {
           // Instance is a standalone object that wraps its own model, separate from the model of
           // any view model built with the public constructor.
           Instance = new NBMProcessListInfoVM();
        }

        public NBMProcessListInfoVM()
        {
            ProcessInstance = new NBMProcessListInfo();

        }
        public static NBMProcessListInfoVM Instance { get; private set; }

        /// <summary>
        /// Set only by the constructor, so the wrapped model stays the same for the life of the
        /// view model.
        /// </summary>
        public NBMProcessListInfo ProcessInstance { get; private set; }

        public string ProcessName
        {
            get { return ProcessInstance.ProcessName; }
            set
            {
                ProcessInstance.ProcessName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProcessName"));
            }
        }

        public string ProcessDisplayName
        {
            get { return ProcessInstance.ProcessDisplayName; }
            set
            {
                ProcessInstance.ProcessDisplayName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProcessDisplayName"));
            }
        }

        public string ProcessPriority
        {
            get { return ProcessInstance.ProcessPriority; }
            set
            {
                ProcessInstance.ProcessPriority = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProcessPriority"));
            }
        }
        
    }
}
