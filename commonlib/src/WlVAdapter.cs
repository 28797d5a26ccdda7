using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace commonlib
{
    /// <summary>
    /// <para>Wireless adapter: every call is a driver request built and read here</para>
    /// </summary>
    public class WlVAdapter : WlAdapterBase
    {
        /// <summary>
        /// PCI vendor id of the adapters this utility serves.
        /// </summary>
        public const int VENDOR_ID = 0x14E4;
        public const uint OID_GEN_XMIT_OK = 0x00020101;
        public const uint OID_GEN_RCV_OK = 0x00020102;
        public const uint OID_GEN_XMIT_ERROR = 0x00020103;
        public const uint OID_GEN_RCV_ERROR = 0x00020104;
        /// <summary>
        /// Vendor OIDs of traffic management: the config (twelve 32 bit values) and the filter
        /// list (a 32 bit count, then 24 byte filters).
        /// </summary>
        public const uint OID_TRF_MGMT_CONFIG = 0xFF710001;
        public const uint OID_TRF_MGMT_FILTERS = 0xFF710002;
        private const int SSID_LEN = 32;
        private const uint ERROR_NOT_FOUND = 1168;

        public WlVAdapter(string strAdapterName) : base(strAdapterName)
        {
        }

        public uint GetInstance()
        {
            return GetVarUInt("instance", UInt32.MaxValue);
        }

        /// <summary>
        /// <para>Reopens the device of the physical adapter this one runs on</para>
        /// </summary>
        public void ConnectToPhysicalAdapter()
        {
            Open();
        }

        public int IsBroadcomAdapter()
        {
            CRevInformation rev = new CRevInformation();
            return (GetRevInfo(ref rev) == 0 && rev.vendorid == VENDOR_ID) ? 1 : 0;
        }

        /// <summary>
        /// <para>The SSID of the network the adapter is associated with; empty when none</para>
        /// </summary>
        public void GetSSID(ref string ssid)
        {
            byte[] data = GetVarBytes("ssid", 4 + SSID_LEN);
            ssid = string.Empty;
            if (data != null && data.Length >= 4)
            {
                int len = Math.Min((int)BitConverter.ToUInt32(data, 0), Math.Min(SSID_LEN, data.Length - 4));
                ssid = Encoding.UTF8.GetString(data, 4, len);
            }
        }

        /// <summary>
        /// <para>Revision info: twelve 32 bit values in CRevInformation's order; 0 on success</para>
        /// </summary>
        public int GetRevInfo(ref CRevInformation rev)
        {
            byte[] data = GetVarBytes("revinfo", 48);
            if (data == null || data.Length < 48)
            {
                return 1;
            }
            int[] v = new int[12];
            Buffer.BlockCopy(data, 0, v, 0, 48);
            rev.vendorid = v[0]; rev.deviceid = v[1]; rev.radiorev = v[2]; rev.chiprev = v[3];
            rev.corerev = v[4]; rev.boardid = v[5]; rev.boardvendor = v[6]; rev.boardrev = v[7];
            rev.driverrev = v[8]; rev.ucoderev = v[9]; rev.bus = v[10]; rev.chipnum = v[11];
            return 0;
        }

        public void GetCountryCode(ref string strCountryCode)
        {
            byte[] data = GetVarBytes("country", 4);
            strCountryCode = (data == null) ? string.Empty : Encoding.ASCII.GetString(data).TrimEnd('\0');
        }

        /// <summary>
        /// <para>Sets the country of the system's region; 0 on success</para>
        /// </summary>
        public uint SetEnhancedCountryCode()
        {
            string strCountry = RegionInfo.CurrentRegion.TwoLetterISORegionName.ToUpperInvariant();
            return SetVar("country", Encoding.ASCII.GetBytes(strCountry + "\0\0"));
        }

        public uint GetBand()
        {
            return GetVarUInt("band", 0);
        }

        private uint[] GetList(string name)
        {
            byte[] data = GetVarBytes(name, 4 + 4 * 256);
            if (data == null || data.Length < 4)
            {
                return null;
            }
            uint count = Math.Min(BitConverter.ToUInt32(data, 0), (uint)(data.Length - 4) / 4);
            uint[] list = new uint[count];
            Buffer.BlockCopy(data, 4, list, 0, (int)count * 4);
            return list;
        }

        /// <summary>
        /// <para>The bands, as "a" (5 GHz) and "b/g" (2.4 GHz) joined by ", "</para>
        /// </summary>
        public void GetBandListString(ref string strBandList)
        {
            List<string> names = new List<string>();
            foreach (uint band in GetBandList())
            {
                names.Add(band == 1 ? "a" : band == 2 ? "b/g" : band.ToString());
            }
            strBandList = string.Join(", ", names);
        }

        public uint[] GetBandList()
        {
            return GetList("bandlist") ?? new uint[0];
        }

        public void GetChannels(ref uint[] channels)
        {
            channels = GetList("channels") ?? new uint[0];
        }

        /// <summary>
        /// <para>The 2.4 GHz channels (1 to 14) of the channel list; 0 on failure</para>
        /// </summary>
        public int GetValidChannelsList(ref ushort[] channels)
        {
            uint[] all = GetList("channels");
            if (all == null)
            {
                return 0;
            }
            List<ushort> valid = new List<ushort>();
            foreach (uint ch in all)
            {
                if (ch >= 1 && ch <= 14)
                {
                    valid.Add((ushort)ch);
                }
            }
            channels = valid.ToArray();
            return 1;
        }

        /// <summary>
        /// <para>Profile names, kept by the driver as terminated strings; 0 on success</para>
        /// </summary>
        public int GetProfileList(ref string[] profiles)
        {
            byte[] data = GetVarBytes("profiles", 8192);
            if (data == null)
            {
                return (int)GetError();
            }
            profiles = Encoding.UTF8.GetString(data).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            return 0;
        }

        /// <summary>
        /// <para>The first profile, the one fast connect joins</para>
        /// </summary>
        public void GetPreferredSSID(ref string ssid)
        {
            string[] profiles = null;
            ssid = (GetProfileList(ref profiles) == 0 && profiles.Length > 0) ? profiles[0] : string.Empty;
        }

        public void GetConnectedProfile(ref string profile)
        {
            profile = string.Empty;
            if (IsLinkUp() != 0)
            {
                GetSSID(ref profile);
            }
        }

        public int IsLinkUp()
        {
            return (GetVarUInt("link", 0) != 0) ? 1 : 0;
        }

        /// <summary>
        /// <para>Joins the network of this SSID; the key is not kept by this call. 0 on
        /// success</para>
        /// </summary>
        public uint Connect(string ssid, string key, int flags)
        {
            return SetVar("ssid", SsidBuffer(ssid));
        }

        public uint Disconnect()
        {
            return SetVar("disassoc", null);
        }

        private static byte[] SsidBuffer(string ssid)
        {
            byte[] data = new byte[4 + SSID_LEN];
            byte[] text = Encoding.UTF8.GetBytes(ssid ?? string.Empty);
            int len = Math.Min(text.Length, SSID_LEN);
            BitConverter.GetBytes((uint)len).CopyTo(data, 0);
            Array.Copy(text, 0, data, 4, len);
            return data;
        }

        public string Dump()
        {
            byte[] data = GetVarBytes("dump", 16384);
            return (data == null) ? string.Empty : Encoding.ASCII.GetString(data).TrimEnd('\0');
        }

        public uint GetPowerManagementMode()
        {
            return GetVarUInt("PM", 0);
        }

        public int SetPowerManagementMode(uint mode)
        {
            return (int)SetVarUInt("PM", mode);
        }

        public uint GetMinPowerConsumption()
        {
            return GetVarUInt("mpc", 0);
        }

        public int SetMinPowerConsumption(uint mpc)
        {
            return (int)SetVarUInt("mpc", mpc);
        }

        public int IsPhyTypeN()
        {
            return (GetVarUInt("nmode", 0) != 0) ? 1 : 0;
        }

        /// <summary>
        /// <para>Ad hoc when the driver's infrastructure mode is 0</para>
        /// </summary>
        public int IsIBSS()
        {
            return (GetVarUInt("infra", 1) == 0) ? 1 : 0;
        }

        /// <summary>
        /// <para>Link speed in Mbps; the driver gives it in 500 Kbps units</para>
        /// </summary>
        public uint LinkSpeed()
        {
            return GetVarUInt("rate", 0) / 2;
        }

        public int IsRadioEnabled()
        {
            return (GetVarUInt("radio", 1) != 0) ? 1 : 0;
        }

        public uint SetRadio(int bEnable)
        {
            return SetVarUInt("radio", (bEnable != 0) ? 1u : 0u);
        }

        /// <summary>
        /// <para>Signal strength in dBm</para>
        /// </summary>
        public int GetRSSI()
        {
            return (int)GetVarUInt("rssi", unchecked((uint)-100));
        }

        public sbyte GetNoise()
        {
            return (sbyte)(int)GetVarUInt("noise", unchecked((uint)-100));
        }

        public byte[] GetClientMacAddress()
        {
            return GetVarBytes("cur_etheraddr", 6);
        }

        public byte[] GetAPMacAddress()
        {
            return GetVarBytes("bssid", 6);
        }

        public uint GetChannel()
        {
            return GetVarUInt("channel", 0);
        }

        public uint SetChannel(uint channel)
        {
            return SetVarUInt("channel", channel);
        }

        public ulong QueryOidCounter(uint oid)
        {
            byte[] data = new byte[8];
            uint returned;
            return (DriverRequest(IOCTL_QUERY_OID, BitConverter.GetBytes(oid), data, out returned) == 0) ? BitConverter.ToUInt64(data, 0) : 0;
        }

        /// <summary>
        /// <para>Scans for all networks, or for one SSID; 0 on success</para>
        /// </summary>
        public uint Scan()
        {
            return Scan(null);
        }

        public uint Scan(string ssid)
        {
            return SetVar("scan", SsidBuffer(ssid));
        }

        /// <summary>
        /// <para>A passive scan that keeps the current network in the list; 0 on success</para>
        /// </summary>
        public uint CustomScan()
        {
            return CustomScan(null);
        }

        public uint CustomScan(string ssid)
        {
            return SetVar("escan", SsidBuffer(ssid));
        }

        public uint ScanChannel(ushort channel, int dwelltime)
        {
            ushort[] channels = new ushort[] { channel };
            return ScanChannel(ref channels, dwelltime);
        }

        /// <summary>
        /// <para>Scans the given channels: SSID, dwell time, channel count, channels</para>
        /// </summary>
        public uint ScanChannel(ref ushort[] channels, int dwelltime)
        {
            byte[] data = new byte[4 + SSID_LEN + 8 + 2 * channels.Length];
            SsidBuffer(null).CopyTo(data, 0);
            BitConverter.GetBytes(dwelltime).CopyTo(data, 4 + SSID_LEN);
            BitConverter.GetBytes(channels.Length).CopyTo(data, 8 + SSID_LEN);
            Buffer.BlockCopy(channels, 0, data, 12 + SSID_LEN, 2 * channels.Length);
            return SetVar("escan", data);
        }

        public void SetAPSTAMode(int bEnable)
        {
            SetVarUInt("apsta", (bEnable != 0) ? 1u : 0u);
        }

        /// <summary>
        /// <para>Is the capability named in the driver's space separated capability list</para>
        /// </summary>
        public int HasCapability(string strCap)
        {
            byte[] data = GetVarBytes("cap", 1024);
            if (data == null)
            {
                return 0;
            }
            string[] caps = Encoding.ASCII.GetString(data).TrimEnd('\0').Split(' ');
            return (Array.IndexOf(caps, strCap) >= 0) ? 1 : 0;
        }

        public int IsCongestionStatsSupported()
        {
            return HasCapability("cca");
        }

        public int IsCongestionStatsChannelChangeSupported()
        {
            return HasCapability("cca_chanchange");
        }

        public int IsAPChannelChangeSupported()
        {
            return HasCapability("ap_chanchange");
        }

        /// <summary>
        /// <para>Congestion of one channel over its last numSecs seconds. The driver keeps
        /// records of chanspec (16 bits), second count (8 bits), one pad byte, then per second
        /// duration, in-network, other-network and interference time and a timestamp (32 bits
        /// each); the seconds are summed into req.secs. 1 when the channel was found</para>
        /// </summary>
        public int GetCongestionStats(ushort chanspec, byte numSecs, ref Managedcca_congest_channel_req_t req)
        {
            byte[] data = GetVarBytes("cca_get_stats", 32768);
            int offset = 0;
            while (data != null && offset + 4 <= data.Length)
            {
                ushort spec = BitConverter.ToUInt16(data, offset);
                int count = data[offset + 2];
                int start = offset + 4;
                offset = start + 20 * count;
                if (spec != chanspec || offset > data.Length)
                {
                    continue;
                }
                req.chanspec = spec;
                req.num_secs = (byte)Math.Min(count, numSecs);
                req.secs = new Managedcca_congest_t();
                for (int i = count - req.num_secs; i < count; ++i)
                {
                    int rec = start + 20 * i;
                    req.secs.duration += BitConverter.ToUInt32(data, rec);
                    req.secs.congest_ibss += BitConverter.ToUInt32(data, rec + 4);
                    req.secs.congest_obss += BitConverter.ToUInt32(data, rec + 8);
                    req.secs.interference += BitConverter.ToUInt32(data, rec + 12);
                    req.secs.timestamp = BitConverter.ToUInt32(data, rec + 16);
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// <para>Starts an interference source scan; 0 on success</para>
        /// </summary>
        public int RFIDScan()
        {
            return (int)SetVarUInt("itfr_detect", 1);
        }

        public int RFIDAbortScan()
        {
            return (int)SetVarUInt("itfr_detect", 0);
        }

        /// <summary>
        /// <para>The last interference scan result: flags, source and timestamp (32 bits each);
        /// 1 when there is one</para>
        /// </summary>
        public int GetRFIDScanResults(ref Managedinterference_source_rep_t intSource)
        {
            byte[] data = GetVarBytes("itfr_get_stats", 12);
            if (data == null || data.Length < 12)
            {
                return 0;
            }
            intSource.flags = BitConverter.ToUInt32(data, 0);
            intSource.source = BitConverter.ToUInt32(data, 4);
            intSource.timestamp = BitConverter.ToUInt32(data, 8);
            return 1;
        }
    }
}
