namespace WpfNetworkBandwidthManagerLib.Model
{
    using ManagedClientApp;

    /// <summary>
    /// This class is used to get the helpinfo.
    /// </summary>
    internal class NBMHelp
    {
        /// <summary>
        /// Gets the <see cref="NBMHelp"/> instance.
        /// </summary>
        public static NBMHelp Instance { get; private set; }


        private string m_driverVersion;

        static NBMHelp()
        {
            Instance = new NBMHelp();
        }

        /// <summary>
        /// Sets or gets the Driver Version.
        /// </summary>
        public string DriverVersion 
        { 
            set { m_driverVersion = value; }
            get { return m_driverVersion; }
        }

        /// <summary>
        /// Gets the Driver Version.
        /// </summary>
        /// <returns></returns>
        public string GetDriverVersion()
        {
            DriverVersion = NBMHelpInfo.GetNBMHelpInfo().GetInstallVersion();
            return DriverVersion;
        }
    }
}
