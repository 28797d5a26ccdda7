/*
 * Drives the bandwidth-manager client against the shared test server: process listing, saving and
 * reading the priority and bandwidth configuration, and pushing that configuration to the adapter
 * as driver settings and per-connection filters. Each test saves its own configuration through
 * Configure or NBMOptions before it reads anything back, so earlier tests' settings do not leak
 * in. The filter checks read the driver's filter table straight from the adapter with
 * AdapterFilters and match entries by the local port of a socket the test opens. The help and
 * dialog-event checks need no adapter state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using commonlib;
using ManagedClientApp;
using WLRemoting;
using WpfNetworkBandwidthManagerLib.ViewModel;
using Xunit;

/// <summary>
/// Tests in the "server" xUnit collection never run in parallel with each other, which these tests
/// rely on because they all change the same server and adapter state.
/// </summary>
[Collection("server")]
public class NBMClientTests
{
    /// <summary>
    /// The test process's own name, used as a process that is known to be running and, once a
    /// socket is open, to have a connection.
    /// </summary>
    static readonly string Self = Process.GetCurrentProcess().ProcessName;
    readonly NBMClientApp app = NBMClientApp.Instance();

    /// <summary>
    /// Takes alternating name and priority arguments, so Configure(true, "a", 2) stores one entry.
    /// An odd count throws on the missing priority, and a non-string name or non-int priority
    /// throws an InvalidCastException. The list is returned as saved.
    /// </summary>
    static List<ProcessList> Configure(bool enabled, params object[] nameAndPriority)
    {
        var list = new List<ProcessList>();
        for (int i = 0; i < nameAndPriority.Length; i += 2)
            list.Add(new ProcessList { ProcessName = (string)nameAndPriority[i], Priority = (int)nameAndPriority[i + 1] });
        // The configuration object is disposed straight after the save, so each call uses a fresh
        // one.
        using (NBMConfiguration c = NBMClientApp.Instance().GetNBMConfiguration())
            c.SaveConfigPriority(list, enabled);
        return list;
    }

    [Fact]
    public void ListsRunningProcessesOrOnlyThoseWithConnectionsEachOnce()
    {
        // Two sleep processes with the same name check that the listing reports each name once.
        // Neither process opens a socket, so neither should count as connected.
        using (Process sleeper = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
        using (Process second = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
        {
            // A listener on an ephemeral loopback port gives this test process an open socket,
            // which is what puts Self in the connected-only list.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var all = new List<ProcessList>();
                app.GetNBMProcessDetails().UpdateProcessList(false, ref all);
                var connected = new List<ProcessList>();
                app.GetNBMProcessDetails().UpdateProcessList(true, ref connected);
                var allNames = all.Select(p => p.ProcessName).ToList();
                Assert.Contains("sleep", allNames);
                Assert.Contains(Self, allNames);
                Assert.Equal(allNames.Count, allNames.Distinct().Count());
                Assert.Contains(Self, connected.Select(p => p.ProcessName));
                Assert.DoesNotContain("sleep", connected.Select(p => p.ProcessName));

                // with duplicates allowed the second sleep takes the first one's place
                var duplicates = new ProcessInfoList(1);
                // The key is "sleep" whichever instance ends up stored.
                new ProcessList().GetProcessName(ref duplicates, false);
                Assert.True(duplicates.mMapProcessInfo.ContainsKey("sleep"));
            }
            finally
            {
                // Stops the listener and kills both sleepers even when an assertion fails, so no
                // processes outlive the test.
                listener.Stop();
                second.Kill();
                sleeper.Kill();
            }
        }
    }

    [Fact]
    public void SavesTheConfigurationAndListsTheConfiguredProcessesThatRun()
    {
        // A process that does not exist is saved next to Self so that the later listing shows
        // which entries are filtered out.
        Configure(false, "no-such-process", 0, Self, 2);
        var list = new List<ProcessList>();
        // The flag starts as true, so reading false afterwards proves the saved disabled state
        // overwrote it.
        ValueType enabled = true;
        using (NBMConfiguration c = app.GetNBMConfiguration())
            c.UpdateConfigList(false, ref enabled, ref list);
        Assert.False((bool)enabled);
        var bandwidth = new BandwidthConfig();
        using (NBMOptions o = app.GetNBMOptions())
            o.GetCtrlSettings(bandwidth);
        // Disabling in the priority configuration also shows up as TrfMgmtEnabled 0 in the
        // options' control settings.
        Assert.Equal(0u, bandwidth.TrfMgmtEnabled);
        Assert.Equal(new[] { "no-such-process", Self }, list.Select(p => p.ProcessName));
        Assert.Equal(new[] { 0, 2 }, list.Select(p => p.Priority));

        var running = new List<ProcessList>();
        // Only configured processes that are running come back, so "no-such-process" is dropped
        // and Self is all that remains.
        app.UpdateProcessList(ref running);
        Assert.Equal(new[] { Self }, running.Select(p => p.ProcessName));
    }

    [Fact]
    public void SavesAndLoadsTheBandwidthSettings()
    {
        var saved = new BandwidthConfig { TrfMgmtEnabled = 1, DownlinkBandwidth = 800, UplinkBandwidth = 200, MinTxBandwidthHigh = 400, MinRxBandwidthLow = 50 };
        using (NBMOptions o = app.GetNBMOptions())
            o.SaveBandwidthConfig(saved);
        var loaded = new BandwidthConfig();
        using (NBMOptions o = app.GetNBMOptions())
            o.GetCtrlSettings(loaded);
        // MinTxBandwidthMedium is never set, so the 0 in the expected array is its default
        // surviving the round trip.
        Assert.Equal(new uint[] { 1, 800, 200, 400, 0, 50 },
            new[] { loaded.TrfMgmtEnabled, loaded.DownlinkBandwidth, loaded.UplinkBandwidth, loaded.MinTxBandwidthHigh, loaded.MinTxBandwidthMedium, loaded.MinRxBandwidthLow });
    }

    /// <summary>
    /// The filter table starts with a 4-byte count followed by 24-byte entries, and the query
    /// allows up to 64 of them. An entry matches when its 16-bit value at offset 14 equals the
    /// port. For example, with count 1 the entry spans bytes 4 to 27, the port is read at byte 18,
    /// and the 16-bit and 32-bit fields returned are read at bytes 20 and 24. With no match only
    /// the count is returned.
    /// </summary>
    static uint[] AdapterFilters(IWlAdapterObject adapter, ushort port)
    {
        byte[] data = adapter.QueryOid(WlVAdapter.OID_TRF_MGMT_FILTERS, 4 + 64 * 24).buffer;
        uint count = BitConverter.ToUInt32(data, 0);
        for (int i = 0; i < count; ++i)
            if (BitConverter.ToUInt16(data, 4 + 24 * i + 14) == port)
                return new uint[] { count, BitConverter.ToUInt16(data, 4 + 24 * i + 16), BitConverter.ToUInt32(data, 4 + 24 * i + 20) };
        return new uint[] { count };
    }

    [Fact]
    public void PushesTheSettingsAndAFilterPerConnectionOfAConfiguredProcess()
    {
        IWlAdapterObject adapter = MGMTServer.connect();
        // The UDP socket on an ephemeral loopback port gives this process a connection whose local
        // port identifies its filter entry.
        using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            ushort port = (ushort)((IPEndPoint)udp.Client.LocalEndPoint).Port;
            // TrfMgmtEnabled is saved as 0 here, yet the pushed config word reads 1 below, so the
            // enabled state sent to the driver follows Configure(true, ...) and not this option.
            using (NBMOptions o = app.GetNBMOptions())
                o.SaveBandwidthConfig(new BandwidthConfig { TrfMgmtEnabled = 0, DownlinkBandwidth = 900 });
            Configure(true, Self, 2);
            app.SetTrfMgmtConfig();
            byte[] config = adapter.QueryOid(WlVAdapter.OID_TRF_MGMT_CONFIG, 48).buffer;
            Assert.Equal(1u, BitConverter.ToUInt32(config, 0));
            Assert.Equal(900u, BitConverter.ToUInt32(config, 16));
            uint[] filter = AdapterFilters(adapter, port);
            // Skipping the count leaves the two fields of the matched entry. 17 is the value the
            // server tests read for a UDP filter, and 2 is the configured priority.
            Assert.Equal(new uint[] { 17, 2 }, filter.Skip(1));

            // a priority outside low, medium and high goes as no-change
            Configure(true, Self, 7);
            app.SetTrfMgmtConfig();
            Assert.Equal(3u, AdapterFilters(adapter, port)[2]);

            // Disabling and pushing again must zero the enabled word and remove every filter, so
            // only a count of 0 comes back.
            Configure(false, Self, 2);
            app.SetTrfMgmtConfig();
            Assert.Equal(0u, BitConverter.ToUInt32(adapter.QueryOid(WlVAdapter.OID_TRF_MGMT_CONFIG, 48).buffer, 0));
            Assert.Equal(new uint[] { 0 }, AdapterFilters(adapter, port));
        }
    }

    [Fact]
    public void HelpShowsTheDriverVersion()
    {
        Assert.Equal("5.16.0.0", NBMHelpInfo.GetNBMHelpInfo().GetInstallVersion());
    }
}

/// <summary>
/// Not in the "server" collection, because it uses only the event singleton. Setting the event
/// properties with no subscribers must not throw, and the control state is stored in
/// m_controlStateRaised.
/// </summary>
public class NBMDialogEventTests
{
    [Fact]
    public void RaisesTheDialogEventsWithNoHandlerAttached()
    {
        CustomEvents events = CustomEvents.GetInstance();
        events.CustomEventRaised = true;
        events.ControlStateRaised = "DisableNBMCheckboxChecked";
        events.DlgStateEventRaised = "Open";
        Assert.Equal("DisableNBMCheckboxChecked", events.m_controlStateRaised);
    }
}
