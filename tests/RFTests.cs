/*
 * Exercises the congestion-analysis model, the RFAware singleton and the chart view model against
 * the shared adapter. The adapter's default scan data has channels 1, 6 and 11, with 6 current.
 * The helpers overwrite what the adapter reports by writing named values with SetOidNVP2. Every
 * test that changes the channel, channel list, capabilities or interference puts the defaults back
 * in a finally block, because later tests assume them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using CongestionAnalysis.Model;
using ManagedRFAPILib;
using WLRemoting;
using WpfCongestionAnalysisAppLib.ViewModel;
using Xunit;

/// <summary>
/// Shares the "server" collection so that channel and capability changes never overlap with other
/// tests using the same adapter.
/// </summary>
[Collection("server")]
public class RFClientTests
{
    readonly CAModel model = new CAModel();
    readonly IWlAdapterObject adapter = MGMTServer.connect();

    /// <summary>
    /// Builds a 12-byte value with flags at offset 0 and source at offset 4, leaving the last four
    /// bytes zero. The restore in DescribesTheInterferenceTheScanFound shows that flags 1 with
    /// source 3 is the default.
    /// </summary>
    void SetInterference(uint flags, uint source)
    {
        byte[] data = new byte[12];
        BitConverter.GetBytes(flags).CopyTo(data, 0);
        BitConverter.GetBytes(source).CopyTo(data, 4);
        adapter.SetOidNVP2("itfr_get_stats", data, 12);
    }

    void SetChannels(params uint[] channels)
    {
        // Layout is a 32-bit count followed by the channels, so (1, 6, 11) gives 16 bytes.
        // Buffer.BlockCopy counts bytes, which is why the length is 4 times the number of
        // channels.
        byte[] data = new byte[4 + 4 * channels.Length];
        BitConverter.GetBytes((uint)channels.Length).CopyTo(data, 0);
        Buffer.BlockCopy(channels, 0, data, 4, 4 * channels.Length);
        adapter.SetOidNVP2("channels", data, (uint)data.Length);
    }

    uint CurrentChannel()
    {
        var current = new List<RFData>();
        // Only the current-channel list is wanted, so the full list goes to a throwaway. If the
        // model reports no current channel, indexing item 0 throws.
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
        // Status 3 for other-network congestion on channel 6 matches the server-side
        // classification of the same scan data.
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
            // Once on the recommended channel the model recommends 0, meaning no move.
            Assert.Equal(0, model.GetRecommendedChannel());
        }
        finally
        {
            // Puts the adapter back on channel 6 for the tests that assume it.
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
            // At a retry count of 5 the retry gives up with -1 and resets the count to 0.
            rf.m_nRetryCount = 5;
            Assert.Equal(-1, rf.RetryChannelChange());
            Assert.Equal(0, rf.m_nRetryCount);

            // nor does it after a change that was asked and done
            Assert.True(rf.ChangeChannel());
            // The channel is moved back behind the RFAware's back, after a change it asked for and
            // completed, to check that the retry does not chase its earlier target.
            adapter.RFChangeChannel(6);
            rf.IsRFChannelChangeSupported();
            Assert.Equal(0, rf.RetryChannelChange());
            Assert.Equal(6u, CurrentChannel());
        }
        finally
        {
            // Stops any retry timer the test may have started, so it cannot move the channel
            // during later tests.
            rf.StopRetryChannelChangeTimer();
            adapter.RFChangeChannel(6);
        }
    }

    [Fact]
    public void RetriesAFailedChannelChangeASecondLater()
    {
        RFAware rf = RFAware.Instance();
        // The capability string with "cca_chanchange" allows the change. The one without it makes
        // the first retry fail and leave the change pending.
        byte[] cap = Encoding.ASCII.GetBytes("ap sta cca cca_chanchange ap_chanchange");
        byte[] noChange = Encoding.ASCII.GetBytes("ap sta cca ap_chanchange");
        try
        {
            // a change that was asked and has not taken effect
            typeof(RFAware).GetField("m_iMoveToChannel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rf, 11);
            adapter.SetOidNVP2("cap", noChange, (uint)noChange.Length);
            Assert.Equal(0, rf.RetryChannelChange());
            adapter.SetOidNVP2("cap", cap, (uint)cap.Length);
            // Polls for up to 50 × 100 ms, five seconds, so that the timer's later retry has time
            // to fire after the capability returns.
            for (int i = 0; i < 50 && CurrentChannel() != 11; ++i)
                Thread.Sleep(100);
            Assert.Equal(11u, CurrentChannel());
        }
        finally
        {
            // The full capability string is restored first, so a failed assertion cannot leave the
            // change blocked for other tests.
            adapter.SetOidNVP2("cap", cap, (uint)cap.Length);
            rf.StopRetryChannelChangeTimer();
            adapter.RFChangeChannel(6);
        }
    }

    /// <summary>
    /// Drops what the view model's endless loops post after their first wait.
    /// </summary>
    class Parked : SynchronizationContext
    {
        /// <summary>
        /// Discards every posted callback, so nothing queued through this context ever runs.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) { }
    }

    /// <summary>
    /// Runs a nested dispatcher frame on the test thread for the given time, so dispatcher timers
    /// and posted work get processed. The one-shot timer ends the frame by clearing Continue.
    /// </summary>
    static void RunDispatcher(int ms)
    {
        var frame = new DispatcherFrame();
        var stop = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(ms) };
        stop.Tick += (s, e) => { stop.Stop(); frame.Continue = false; };
        stop.Start();
        Dispatcher.PushFrame(frame);
    }

    [Fact]
    public void TheChartGrowsWithTheChannelListAndHoldsZeroReadings()
    {
        SynchronizationContext saved = SynchronizationContext.Current;
        // The view model is built under Parked and the previous context is restored right after,
        // so only work posted while the constructor runs is affected.
        SynchronizationContext.SetSynchronizationContext(new Parked());
        CAViewModel vm;
        try
        {
            vm = new CAViewModel();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(saved);
        }
        try
        {
            RunDispatcher(1500);
            Assert.Equal(18, vm.CongestionColl.Count);
            // channels 2 to 5, 7 to 10 and 12 to 20 have no readings
            SetChannels(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20);
            RunDispatcher(1500);
            Assert.Equal(20, vm.CongestionColl.Count);
            // Index 19 is the last of the 20 entries, and its key is the last channel, 20.
            Assert.Equal(20, vm.InterferenceColl[19].Key);
        }
        finally
        {
            // Restores the three-channel default list.
            SetChannels(1, 6, 11);
        }
    }

    [Fact]
    public void DescribesTheInterferenceTheScanFound()
    {
        try
        {
            // The default interference data describes a microwave oven. The following pairs show
            // that flags 4 means noisy with no known source, flags 0 means nothing detected
            // whatever the source, and an unknown source code gives the generic text.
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
        // The expected 2 and 1 after the restore are the adapter's values before the clear, so the
        // restore must return exactly what was saved.
        RFAware rf = RFAware.Instance();
        rf.ClearPowerSaveData();
        Assert.Equal(0, adapter.GetPowerManagementMode());
        Assert.Equal(0, adapter.GetMinPowerConsumption());
        rf.RestorePowerSaveData();
        Assert.Equal(2, adapter.GetPowerManagementMode());
        Assert.Equal(1, adapter.GetMinPowerConsumption());
    }
}
