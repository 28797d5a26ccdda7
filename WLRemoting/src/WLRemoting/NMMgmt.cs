using System;

namespace WLRemoting
{
    /// <summary>
    /// Traffic-management configuration sent to the adapter; the twelve values of the driver's
    /// config record, in its order.
    /// </summary>
    [Serializable()]
    public class NMMgmtConfig
    {
        public UInt32 trfMgmtEnabled;
        public UInt32 flags;
        public UInt32 hostIPAddr;
        public UInt32 hostSubnetMask;
        public UInt32 downlinkBandwidth;
        public UInt32 uplinkBandwidth;
        public UInt32 minTxBandwidthHigh;
        public UInt32 minTxBandwidthMedium;
        public UInt32 minTxBandwidthLow;
        public UInt32 minRxBandwidthHigh;
        public UInt32 minRxBandwidthMedium;
        public UInt32 minRxBandwidthLow;
    }

    /// <summary>
    /// One traffic filter: packets of this protocol on this local port get this priority.
    /// </summary>
    [Serializable()]
    public class NMMgmtFilter
    {
        public UInt32 dstIPAddr;
        public UInt16 dstPort;
        public UInt16 srcPort;
        public NMMgmtProtocol protocol;
        public NMMgmtPriority priority;
    }

    [Serializable()]
    public class NMMgmtFilterList
    {
        /// <summary>
        /// Count kept alongside the array, like Channels and BandList.
        /// </summary>
        public UInt32 numFilters;
        public NMMgmtFilter[] filters;
    }
}
