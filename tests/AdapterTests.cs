using commonlib;
using Xunit;

public class WlVAdapterTests
{
    public WlVAdapterTests() { TestEnv.Init(); }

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
            Assert.Equal(1, a.GetCongestionStats(1, 1, ref req));
            Assert.Equal(300u, req.secs.congest_ibss);
            Assert.Equal(1, a.GetCongestionStats(1, 30, ref req));
            Assert.Equal(400u, req.secs.congest_ibss);
            Assert.Equal(2000u, req.secs.duration);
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

    [Fact]
    public void WritesComeBackAndAssociationFollowsTheSsid()
    {
        using (WlVAdapter a = new WlVAdapter(TestEnv.Wl))
        {
            Assert.Equal(1, a.Open());
            Assert.Equal(0, a.SetPowerManagementMode(1));
            Assert.Equal(1u, a.GetPowerManagementMode());
            Assert.Equal(0u, a.SetChannel(11));
            Assert.Equal(11u, a.GetChannel());
            Assert.Equal(0u, a.Disconnect());
            Assert.Equal(0, a.IsLinkUp());
            Assert.Equal(0u, a.Connect("Office", "", 0));
            Assert.Equal(1, a.IsLinkUp());
            string profile = null;
            a.GetConnectedProfile(ref profile);
            Assert.Equal("Office", profile);
            a.SetChannel(6);
            a.Connect("HomeNet", "", 0);
        }
    }

    [Fact]
    public void AnAdapterTheDeviceDoesNotKnowDoesNotOpen()
    {
        using (WlVAdapter a = new WlVAdapter("{NO-SUCH}"))
        {
            Assert.Equal(0, a.Open());
            Assert.Equal(0, a.IsOpen());
            uint[] channels = null;
            a.GetChannels(ref channels);
            Assert.Empty(channels);
        }
    }
}
