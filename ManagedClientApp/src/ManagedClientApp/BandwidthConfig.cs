/*
 * Holds one set of traffic-management settings as unsigned integer fields, each read and written
 * unchanged through a matching property: an enable value, flags, a host IP address and subnet
 * mask, downlink and uplink bandwidth, and minimum transmit and receive bandwidth at high, medium
 * and low priority. No property checks, converts or ties its value to another, so any units,
 * ranges or meaning of the flag bits are left to the code that fills and reads the object. A new
 * instance has every field at zero.
 */
using System;

namespace ManagedClientApp
{
    public class BandwidthConfig
    {
        uint trf_mgmt_enabled;
        uint flags;
        uint host_ip_addr;      /* where applicable */
        uint host_subnet_mask;  /* where applicable */

        uint downlink_bandwidth;
        uint uplink_bandwidth;

        /// <summary>
        /// The six minimum fields are independent of each other and of the uplink and downlink
        /// totals; nothing here keeps high at or above medium, or keeps their sum within the link
        /// bandwidth.
        /// </summary>
        uint min_tx_bandwidth_high;
        uint min_tx_bandwidth_medium;
        uint min_tx_bandwidth_low;

        uint min_rx_bandwidth_high;
        uint min_rx_bandwidth_medium;
        uint min_rx_bandwidth_low;

        public uint TrfMgmtEnabled
        {
            get { return trf_mgmt_enabled; }
            set { trf_mgmt_enabled = value; }
        }
        public uint Flags
        {
            get { return flags; }
            set { flags = value; }
        }
        public uint HostIPAddr
        {
            get { return host_ip_addr; }
            set { host_ip_addr = value; }
        }
        public uint HostSubnetMask
        {
            get { return host_subnet_mask; }
            set { host_subnet_mask = value; }
        }
        public uint DownlinkBandwidth
        {
            get { return downlink_bandwidth; }
            set { downlink_bandwidth = value; }
        }
        public uint UplinkBandwidth
        {
            get { return uplink_bandwidth; }
            set { uplink_bandwidth = value; }
        }
        public uint MinTxBandwidthHigh
        {
            get { return min_tx_bandwidth_high; }
            set { min_tx_bandwidth_high = value; }
        }
        public uint MinTxBandwidthMedium
        {
            get { return min_tx_bandwidth_medium; }
            set { min_tx_bandwidth_medium = value; }
        }
        public uint MinTxBandwidthLow
        {
            get { return min_tx_bandwidth_low; }
            set { min_tx_bandwidth_low = value; }
        }
        public uint MinRxBandwidthHigh
        {
            get { return min_rx_bandwidth_high; }
            set { min_rx_bandwidth_high = value; }
        }
        public uint MinRxBandwidthMedium
        {
            get { return min_rx_bandwidth_medium; }
            set { min_rx_bandwidth_medium = value; }
        }
        public uint MinRxBandwidthLow
        {
            get { return min_rx_bandwidth_low; }
            set { min_rx_bandwidth_low = value; }
        }
    }
}
