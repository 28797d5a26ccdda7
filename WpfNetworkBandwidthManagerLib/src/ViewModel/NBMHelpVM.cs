/*
 * Shows the driver version for binding; each read asks the model again, and no change notification
 * is raised.
 */
using WpfNetworkBandwidthManagerLib.Model;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class NBMHelpVM : BaseViewModel
    {
        static NBMHelpVM()
        {
            Instance = new NBMHelpVM();
        }

        public static NBMHelpVM Instance { get; private set; }

        public string DriverVersion
        {
            get{ return WpfNetworkBandwidthManagerLib.Model.NBMHelp.Instance.GetDriverVersion();}
           
        }
   }
}
