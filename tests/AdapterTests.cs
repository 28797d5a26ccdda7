/*
 * Opens the adapter TestEnv.Wl against the device state TestEnv writes. It checks that the
 * channels, congestion samples, interference source, capability checks and SSID come back as that
 * state defines them.
 */
using commonlib;
using Xunit;

public class WlVAdapterTests
{
    [Fact]
    public void ReadsChannelsCongestionAndInterferenceFromTheDevice()
    {
        using (WlVAdapter a = new WlVAdapter(TestEnv.Wl))
        {
            Assert.Equal(1, a.Open());
            uint[] channels = null;
            a.GetChannels(ref channels);
            Assert.Equal(new uint[] { 1, 6, 11 }, channels);
            var req = new Managedcca_congest_channel_req_t();
            // With 1 as the second argument only the last channel-1 sample counts (300). With 30
            // both samples are summed: 100 + 300 = 400 over 1000 + 1000 = 2000.
            Assert.Equal(1, a.GetCongestionStats(1, 1, ref req));
            Assert.Equal(300u, req.secs.congest_ibss);
            Assert.Equal(1, a.GetCongestionStats(1, 30, ref req));
            Assert.Equal(400u, req.secs.congest_ibss);
            Assert.Equal(2000u, req.secs.duration);
            // Channel 2 is not in the device's channel list, so the call returns 0.
            Assert.Equal(0, a.GetCongestionStats(2, 1, ref req));
            var itfr = new Managedinterference_source_rep_t();
            Assert.Equal(1, a.GetRFIDScanResults(ref itfr));
            Assert.Equal(3u, itfr.source);
            Assert.Equal(1, a.IsBroadcomAdapter());
            Assert.Equal(1, a.IsCongestionStatsChannelChangeSupported());
            string ssid = null;
            a.GetSSID(ref ssid);
            Assert.Equal("HomeNet", ssid);
        }
    }

}
