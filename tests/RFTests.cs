using System;
using System.Collections.Generic;
using CongestionAnalysis.Model;
using ManagedRFAPILib;
using WLRemoting;
using Xunit;

[Collection("server")]
public class RFClientTests
{
    readonly CAModel model = new CAModel();
    readonly IWlAdapterObject adapter = MGMTServer.connect();

    void SetInterference(uint flags, uint source)
    {
        byte[] data = new byte[12];
        BitConverter.GetBytes(flags).CopyTo(data, 0);
        BitConverter.GetBytes(source).CopyTo(data, 4);
        adapter.SetOidNVP2("itfr_get_stats", data, 12);
    }

    uint CurrentChannel()
    {
        var current = new List<RFData>();
        model.UpdateData(new List<RFData>(), current);
        return current[0].m_uChannel;
    }

    [Fact]
    public void UpdateDataListsEveryChannelAndTheCurrentOne()
    {
        var all = new List<RFData>();
        var current = new List<RFData>();
        model.UpdateData(all, current);
        Assert.Equal(new uint[] { 1, 6, 11 }, all.ConvertAll(d => d.m_uChannel));
        Assert.Equal(3, all[1].m_iCongOtherBssStatus);
        Assert.Single(current);
        Assert.Equal(6u, current[0].m_uChannel);
    }

    [Fact]
    public void ChangesToTheRecommendedChannel()
    {
        try
        {
            Assert.Equal(1, model.GetRecommendedChannel());
            Assert.True(model.ChangeChannel());
            Assert.Equal(1u, CurrentChannel());
            Assert.Equal(0, model.GetRecommendedChannel());
        }
        finally
        {
            adapter.RFChangeChannel(6);
        }
    }

    [Fact]
    public void NeverMovesTheChannelUnaskedAndStopsRetryingAtTheLimit()
    {
        RFAware rf = RFAware.Instance();
        try
        {
            // the dialog's poll: asking for the recommended channel moves nothing
            Assert.Equal(1, rf.GetRecommendedChannel());
            Assert.True(rf.IsRFChannelChangeSupported());
            Assert.Equal(0, rf.RetryChannelChange());
            Assert.Equal(6u, CurrentChannel());
            rf.m_nRetryCount = 5;
            Assert.Equal(-1, rf.RetryChannelChange());
            Assert.Equal(0, rf.m_nRetryCount);

            // nor does it after a change that was asked and done
            Assert.True(rf.ChangeChannel());
            adapter.RFChangeChannel(6);
            rf.IsRFChannelChangeSupported();
            Assert.Equal(0, rf.RetryChannelChange());
            Assert.Equal(6u, CurrentChannel());
        }
        finally
        {
            rf.StopRetryChannelChangeTimer();
            adapter.RFChangeChannel(6);
        }
    }

    [Fact]
    public void DescribesTheInterferenceTheScanFound()
    {
        try
        {
            Assert.Equal("Microwave oven", model.UpdateInterferenceSource());
            SetInterference(4, 0);
            Assert.Equal("Noisy environment - no known interference source.", model.UpdateInterferenceSource());
            SetInterference(0, 3);
            Assert.Equal("No interference detected.", model.UpdateInterferenceSource());
            SetInterference(1, 42);
            Assert.Equal("Unidentified source", model.UpdateInterferenceSource());
        }
        finally
        {
            SetInterference(1, 3);
        }
    }

    [Fact]
    public void KeepsTheAutoInterferenceDetectionMode()
    {
        model.RFIDSetMode(true);
        Assert.True(model.GetRFIDAutoInt());
        model.RFIDSetMode(false);
        Assert.False(model.GetRFIDAutoInt());
    }

    [Fact]
    public void ClearsAndRestoresThePowerSaveSettings()
    {
        RFAware rf = RFAware.Instance();
        rf.ClearPowerSaveData();
        Assert.Equal(0, adapter.GetPowerManagementMode());
        Assert.Equal(0, adapter.GetMinPowerConsumption());
        rf.RestorePowerSaveData();
        Assert.Equal(2, adapter.GetPowerManagementMode());
        Assert.Equal(1, adapter.GetMinPowerConsumption());
    }
}
