/*
 * Holds one network adapter's identity and address settings as public strings and int flags, and
 * copies them as values. Both the copy constructor and Assign go through one field-by-field copy.
 */
namespace commonlib
{
    //
    // information about the adapter: name, description, ip addr, etc.
    //
    public class  AdapterInfo
    {
        public 
            string  strName;

        public 
            string strDescription;

        public 
            string strDhcpServer;

        public 
            string strDNSSuffix;

        public 
            string strIpAddr;

        public 
            string strIpGateway;

        public 
            int bDhcpEnabled;

        public int bAutoDNS;

        public 
            string strMacAddress;

        /// <summary>
        /// Copy reads every field of info, so info must not be null.
        /// </summary>
        public AdapterInfo(AdapterInfo info) { Copy(info); }

        public AdapterInfo()
        {
            // Every string starts empty and both flags start at zero, so a record that has not
            // been filled in holds no null strings.
            strName = (string.Empty);
            strDescription = (string.Empty);
            strDhcpServer = (string.Empty);
            strDNSSuffix = (string.Empty);
            strIpAddr = (string.Empty);
            strIpGateway = (string.Empty);
            strMacAddress = (string.Empty);

            bDhcpEnabled = 0;
            bAutoDNS = 0;
        }

        public AdapterInfo Assign(AdapterInfo info)
        {
            // Reference check so self-assignment does nothing.
            if (this != info)
                Copy(info);
            // Returns this, so the call can be used as an expression, the way an assignment
            // operator is.
            return this;
        }

        //
        // does an actual copy
        //
        private void Copy(AdapterInfo info)
        {
            // Strings are immutable, so sharing references behaves as a deep copy.
            strName = info.strName;
            strDescription = info.strDescription;

            strDhcpServer = (info.strDhcpServer);

            strDNSSuffix = info.strDNSSuffix;

            strIpAddr = (info.strIpAddr);

            strIpGateway = (info.strIpGateway);

            strMacAddress = (info.strMacAddress);

            bDhcpEnabled = (info.bDhcpEnabled);

            bAutoDNS = (info.bAutoDNS);
        }

    }
}
