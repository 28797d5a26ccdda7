/*
 * Holds one scanned wireless network, with some of its data in native memory reached through raw
 * pointers, and derives values for callers from it. The signal and noise percentages come from the
 * raw readings through WlAdapterBase. GetNetworkType and GetMaxRate both work from the rate list
 * m_rates, so it must be set before either is called. GetPreferredMatchConfig adds a fallback on
 * top of GetMatchConfigEx. Dispose frees the BSSID, TLV and basic MCS buffers through
 * Destroy_Native and then always passes on to CWlNet's Dispose.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace commonlib
{
    ///////////////////////////////////////////////////////////////////////////
    //
    // CAvailNet:: class to store information about available wireless networks
    // Done with unmanaged memory to reduce memory pressure on GC.
    //
    ///////////////////////////////////////////////////////////////////////////
    public partial class CAvailNet : CWlNet
    {
        ///////////////////////////////////////////////////////////////////////////
        //
        // Public class members
        //
        ///////////////////////////////////////////////////////////////////////////
        public int IsNotEqual(CAvailNet rhs) {
            // Returns 1 when IsEqual returns 0 and 0 otherwise, so any nonzero equality result
            // counts as equal.
            return (IsEqual(rhs) == 0) ? 1 : 0;
        }

        public int IsSecure() { return m_privacy; }
        /// <summary>
        /// Converts the raw rssi reading with WlAdapterBase's scale, so the percentage matches the
        /// one the adapter code reports.
        /// </summary>
        public int SignalPercent() { return WlAdapterBase.SignalPercent(rssi); }
        public int NoisePercent()  { return WlAdapterBase.NoisePercent(phy_noise); }
        public uint Channel() { return m_channel; }
        public ushort ChanSpec() { return m_ChannelSpec; }
        /// <summary>
        /// Both pointers must point to writable storage, because the fallback below writes through
        /// them directly.
        /// </summary>
        public unsafe int GetPreferredMatchConfig(E_AUTH* auth, E_CRYPT* crypt)
        {
            int bRes = GetMatchConfigEx(auth, crypt);
            // The fallback runs only when GetMatchConfigEx returns 0 and the privacy flag is set.
            // In every other case, whatever GetMatchConfigEx left in auth and crypt stays as it
            // is.
            if (bRes == 0)
            {
                if (m_privacy != 0)
                {
                    *auth = E_AUTH.OPEN;
                    *crypt = E_CRYPT.WEP;
                }
            }
            // The caller gets GetMatchConfigEx's own result even when the fallback filled in
            // OPEN/WEP, so a 0 return does not show whether the outputs were set here.
            return bRes;
        }

        public uint GetNetworkType()
        {
            uint wlConnectionMode = 0;
            // Only the channel number decides this flag, whatever its name suggests: any channel
            // above 14 sets it.
            bool bIs80211n = (m_channel > 14);

            if (m_Is80211n != 0)
            {
                // When m_Is80211n is set, the rates are never looked at. The result is 9 on a
                // channel above 14 and 14 otherwise.
                wlConnectionMode = (bIs80211n == true) ? 9u : 14u;
            }
            else
            {
                if (bIs80211n == true)
                {
                    wlConnectionMode = 1;
                }
                else
                {
                    bool bIsBeing80211BorG  = false;
                    bool bIsBeing80211GOnly = false;
                    uint speed;

                    // When neither check above applies, the result comes from the kinds of rate
                    // the network advertises.
                    int rates_len = m_rates.Count;
                    for (int i = 0; i < rates_len; ++i)
                    {
                        speed = m_rates[i];
                        // A zero entry ends the list, so no rate after it is counted, unlike in
                        // GetMaxRate.
                        if (speed == 0)
                            break;
                        switch (speed)
                        {
                        case 1:  /* 802.11 b/g rates */
                        case 2:
                        case 5:
                        case 11:
                            bIsBeing80211BorG = true;
                            break;
                        default:
                            // Any nonzero rate other than 1, 2, 5 or 11 sets the second flag.
                            bIsBeing80211GOnly = true;
                            break;
                        }
                    }
                    if (bIsBeing80211BorG)
                    {
                        // Worked example: rates {1, 2, 5, 11, 6, 12} set both flags and give 6.
                        // Rates {1, 2} give 2. Rates {6, 12} give 4. An empty list, or one that
                        // starts with 0, gives 0.
                        wlConnectionMode =  ((bIsBeing80211GOnly == true) ? 6u : 2u);
                    }
                    else
                    {
                        if (bIsBeing80211GOnly)
                        {
                            wlConnectionMode = 4;
                        }
                        else
                        {
                            wlConnectionMode = 0;
                        }
                    }
                }
            }
            return wlConnectionMode;
        }

        public uint GetMaxRate()
        {
            uint maxSpeed = 0;

            // The loop covers the whole list, zeros included; zeros cannot raise the maximum. An
            // empty list returns 0. For example, {2, 11, 0, 108} gives 108.
            for(int i = 0 ; i < m_rates.Count ; ++i)
            {
                if (m_rates[i] > maxSpeed)
                {
                    maxSpeed = m_rates[i];
                }
            }
            return maxSpeed;
        }

        public int m_privacy;
        public sbyte phy_noise;
        public int rssi;
        /// <summary>
        /// Points to native memory that Destroy_Native frees with delete and then sets to null.
        /// </summary>
        public unsafe ether_addr* bssid;
        /// <summary>
        /// Must not be null when GetNetworkType or GetMaxRate runs, since both read Count straight
        /// away.
        /// </summary>
        public List<uint> m_rates;

        public int m_bIsAlreadyPN;
        public int m_Is80211n;
        public uint m_80211nCapabilities;
        public byte m_80211nControlChannel;
        public unsafe byte* m_80211nBasicMCS;

        ///////////////////////////////////////////////////////////////////////////
        //
        // Private class members
        //
        ///////////////////////////////////////////////////////////////////////////

        private uint m_channel;
        private ushort m_ChannelSpec;
        unsafe private byte* m_tlvs;
        private uint m_tlvs_len;

        ///////////////////////////////////////////////////////////////////////////
        //
        // Private member functions
        //
        ///////////////////////////////////////////////////////////////////////////
        private void Destroy() {   // Dispose
            Destroy_Native();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing){
            // With disposing true, the work goes through Destroy, and with false it calls
            // Destroy_Native directly. Either way the finally block makes sure the base class
            // disposes even if freeing throws.
            if (disposing){
                try {
                    Destroy();
                } finally{
                    base.Dispose(true);
                }
            } else {
                try {
                    Destroy_Native();
                } finally {
                    base.Dispose(false);
                }
            }
        }

        private unsafe void Destroy_Native()    // Destructor()
        {
            // Each buffer is freed only when it is not null and is set to null right after, so a
            // second call frees nothing twice.
            byte* p = m_tlvs;
            if (p != null)
            {
                delete(p);
                this.m_tlvs = null;
            }
            ether_addr* b = this.bssid;
            if (b != null) {
                delete(b);
                this.bssid = null;
            }

            byte* w = this.m_80211nBasicMCS;
            if (w != null) {
                delete(w);
                this.m_80211nBasicMCS = null;
            }
        }
    }
}
