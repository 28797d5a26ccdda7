/*
 * Holds two singletons, each created once by its static constructor: one stores a selected
 * running-process row and a display name, the other a selected configured row and its index. The
 * properties are plain storage with no checks.
 */
namespace WpfNetworkBandwidthManagerLib.Model
{
    public class NBMSelectedProcessInfo
    {
        public static NBMSelectedProcessInfo Instance { get; private set; }

        static NBMSelectedProcessInfo()
        {
            Instance = new NBMSelectedProcessInfo();
        }

        public NBMProcessListInfo SelectedProcessItem { get; set; }

        public string ProcessDisplayName { get; set; }
    }

    public class NBMConfiguredSelectedProcessInfo
    {
        public static NBMConfiguredSelectedProcessInfo Instance { get; private set; }

        static NBMConfiguredSelectedProcessInfo()
        {
            Instance = new NBMConfiguredSelectedProcessInfo();
        }

        public ViewModel.NBMProcessListInfoVM SelectedConfiguredProcessItem { get; set; }

        public int SelectedConfiguredProcessIndex { get; set; }
    }
}
