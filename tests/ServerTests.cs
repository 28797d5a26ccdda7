/*
 * Tests the congestion server library in process and the server program through remoting. The
 * in-process tests share one CManagedMainFrame, built on first use the way the server program
 * builds it, and reach the test adapter through it. ServerProgramTests goes through the remoting
 * URLs that MGMTServer supplies, and the event test checks that a raised event arrives at a remote
 * sink. ServerQuitTests starts its own server process, so it runs outside the shared collection
 * and checks that a failed event delivery ends that process with exit code 1.
 */
using System;
using System.Collections;
using System.Threading;
using ManagedCongestionServerAppLib;
using commonlib;
using WLRemoting;
using Xunit;

/// <summary>
/// In the "server" collection so that these tests never change the shared adapter while the remote
/// tests are using it.
/// </summary>
[Collection("server")]
public class ServerLibTests
{
    /// <summary>
    /// Guards the lazy build of the shared main frame, so that concurrent callers create it and
    /// enumerate the adapters only once.
    /// </summary>
    static readonly object s_lock = new object();
    static CManagedMainFrame s_mainFrame;

    /// <summary>
    /// The server lib as the server program builds it: the singleton first, then the adapters.
    /// </summary>
    public static CManagedMainFrame MainFrame()
    {
        lock (s_lock)
        {
            if (s_mainFrame == null)
            {
                s_mainFrame = CManagedCongestionServerAppLib.Instance().m_pMainFrame;
                s_mainFrame.EnumerateAdapters();
            }
            return s_mainFrame;
        }
    }

    /// <summary>
    /// Picks the adapter whose ID is TestEnv.Wl. If enumeration did not produce it, the test fails
    /// with an InvalidOperationException instead of a null reference.
    /// </summary>
    public static IWlAdapterObject Adapter()
    {
        foreach (object o in MainFrame().GetAdapterObjects())
            if (((IAdapterObject)o).GetID() == TestEnv.Wl) return (IWlAdapterObject)o;
        throw new InvalidOperationException("test adapter not served");
    }

    /// <summary>
    /// The cast throws if the served adapter is not a WlAdapterFrame. The result is the device
    /// object that the driver OID queries go through.
    /// </summary>
    static WlVAdapter Device() { return ((WlAdapterFrame)Adapter()).GetWlAdapter(); }

    [Fact]
    public void ServesOnlyTheWirelessAdapterTheDeviceKnowsWithItsInfo()
    {
        ArrayList adapters = MainFrame().GetAdapterObjects();
        Assert.Single(adapters);
        IWlAdapterObject a = Adapter();
        Assert.Equal("Adapter 0200", a.GetDescription());
        Assert.Equal("Wireless 1", a.GetInterfaceName());
        Assert.Equal(0x14e4, a.GetRevInfo().vendorid);
        Assert.Equal("US", a.GetCountryCode());
        Assert.Equal("a, b/g", a.GetBandListString());
        Assert.Equal(3u, a.GetChannels().numChannels);
        Assert.Equal(new[] { 1, 6, 11 }, a.GetValidChannelsList());
        Assert.Equal(54u, a.GetHover().lLinkSpeed);
        Assert.Equal(700ul, a.GetStatistics().iFramesReceived);
        Assert.Equal(new string[] { "HomeNet", "Office" }, a.GetPreferredNetworks());
    }

    [Fact]
    public void PowerAndLomSettingsReachTheDriverAndRegistry()
    {
        IWlAdapterObject a = Adapter();
        // The power management mode is saved and put back, because RFTests expects its value of 2
        // there.
        int pm = a.GetPowerManagementMode();
        Assert.Equal(0, a.SetPowerManagementMode(0));
        Assert.Equal(0, a.GetPowerManagementMode());
        a.SetPowerManagementMode(pm);
        Assert.Equal(0, a.SetMinPowerConsumption(0));
        Assert.Equal(0, a.GetMinPowerConsumption());
        ((WlAdapterFrame)a).SetLOM(1);
        Assert.Equal(1, a.IsLOMEnabled());
        ((WlAdapterFrame)a).SetLOM(0);
        Assert.Equal(0, a.IsLOMEnabled());
    }

    [Fact]
    public void ScansReachTheDriver()
    {
        IWlAdapterObject a = Adapter();
        // Both scans report success as 0.
        Assert.Equal(0u, a.CustomPassiveScan());
        Assert.Equal(0u, a.Scan("HomeNet"));
    }

    [Fact]
    public void ClassifiesCongestionByThresholdsAndRecommendsTheQuietestChannel()
    {
        IWlAdapterObject a = Adapter();
        RFCongestion c = a.GetCongestion();
        Assert.Equal(3, c.pChannelData.Count);
        // The entries are in the order of the channel list, 1, 6 and 11.
        RFChannelData ch1 = (RFChannelData)c.pChannelData[0], ch6 = (RFChannelData)c.pChannelData[1], ch11 = (RFChannelData)c.pChannelData[2];
        // channel 1: 20% in network reaches the configured high threshold of 20, 1% other is low
        Assert.Equal(3, ch1.iCongInBssStatus);
        // Statuses run from 1 for low to 3 for high, as the threshold comments here show.
        Assert.Equal(1, ch1.iCongOtherBssStatus);
        Assert.Equal(3, ch6.iCongOtherBssStatus);
        Assert.Equal(3, ch6.iIntStatus);
        Assert.Equal(1, ch6.bCurrentChannel);
        // channel 11: 19% in network is just under high, 11% other just under medium (12),
        // 5% interference at medium
        Assert.Equal(new[] { 2, 1, 2 }, new[] { ch11.iCongInBssStatus, ch11.iCongOtherBssStatus, ch11.iIntStatus });
        // Only channel 6 is marked current.
        Assert.Equal(0, ch11.bCurrentChannel);
        // channel 1 has the least other traffic and interference
        Assert.Equal(1, c.iMoveToChannel);
    }

    [Fact]
    public void RunsInterferenceScansAndLogsTheSourceFound()
    {
        IWlAdapterObject a = Adapter();
        Assert.Equal(0, a.RFIDScan());
        Assert.Equal(3, a.GetRFIDScanResults().iSource);
        // The log is cleared first, so the check can only match the line written by
        // UpdateRFIDAuto.
        MainFrame().ClearAppLogList();
        ((WlAdapterFrame)a).UpdateRFIDAuto();
        Assert.Contains("Interference source detected. Microwave oven", MainFrame().GetAppLogList());
    }

    [Fact]
    public void TrafficManagementConfigAndFiltersReachTheDriver()
    {
        IWlAdapterObject a = Adapter();
        // The failure reason comes back boxed through this ref parameter and is read at the end to
        // prove no call failed.
        ValueType reason = null;
        Assert.Equal(1, a.SetNMConfig(new NMMgmtConfig { trfMgmtEnabled = 1, downlinkBandwidth = 5000, minRxBandwidthLow = 9 }, ref reason));
        byte[] config = Device().QueryOidBytes(WlVAdapter.OID_TRF_MGMT_CONFIG, 64);
        // The query allows 64 bytes but returns 48, so the result is trimmed to what the driver
        // actually wrote. The low-receive bandwidth is read at offset 44, in its last four bytes.
        Assert.Equal(48, config.Length);
        Assert.Equal(5000u, BitConverter.ToUInt32(config, 16));
        Assert.Equal(9u, BitConverter.ToUInt32(config, 44));

        var f1 = new NMMgmtFilter { srcPort = 80, protocol = NMMgmtProtocol.NM_MGMT_PROTOCOL_TCP, priority = NMMgmtPriority.NM_MGMT_PRIORITY_HIGH };
        var f2 = new NMMgmtFilter { srcPort = 53, protocol = NMMgmtProtocol.NM_MGMT_PROTOCOL_UDP, priority = NMMgmtPriority.NM_MGMT_PRIORITY_LOW };
        Assert.Equal(1, a.SetNMFilters(new NMMgmtFilterList { numFilters = 2, filters = new[] { f1, f2 } }, ref reason));
        // Setting the first filter again leaves the count at 2, so repeating a filter does not add
        // a second entry.
        Assert.Equal(1, a.SetNMFilters(new NMMgmtFilterList { numFilters = 1, filters = new[] { f1 } }, ref reason));
        byte[] filters = Device().QueryOidBytes(WlVAdapter.OID_TRF_MGMT_FILTERS, 1024);
        Assert.Equal(2u, BitConverter.ToUInt32(filters, 0));
        // The second entry starts at byte 28, and its field at offset 16 reads 17, the value for
        // the UDP filter. The first entry's 32-bit field at offset 20 reads 2.
        Assert.Equal(17, BitConverter.ToUInt16(filters, 4 + 24 + 16));
        Assert.Equal(2u, BitConverter.ToUInt32(filters, 4 + 20));
        Assert.Equal(1, a.ClearNMFilters(new NMMgmtFilterList { numFilters = 1, filters = new[] { f1 } }, ref reason));
        // Clearing one filter leaves one entry, and ClearAllNMFilters then empties the table.
        Assert.Equal(1u, BitConverter.ToUInt32(Device().QueryOidBytes(WlVAdapter.OID_TRF_MGMT_FILTERS, 1024), 0));
        Assert.Equal(1, a.ClearAllNMFilters(ref reason));
        Assert.Equal(0u, BitConverter.ToUInt32(Device().QueryOidBytes(WlVAdapter.OID_TRF_MGMT_FILTERS, 1024), 0));
        Assert.Equal(0u, (uint)reason);
    }

    [Fact]
    public unsafe void TrafficManagementReportsWhyItFailsOnAClosedAdapter()
    {
        // The constructor takes the description as a char pointer, so the string is pinned for as
        // long as the frame is in use.
        fixed (char* desc = "closed")
        {
            // This ID is never opened, so the traffic-management call fails. It returns 0 and
            // reports reason 6.
            using (WlAdapterFrame closed = new WlAdapterFrame("{NOT-OPEN}", MainFrame(), desc, 0))
            {
                ValueType reason = null;
                Assert.Equal(0, closed.SetNMConfig(new NMMgmtConfig(), ref reason));
                Assert.Equal(6u, (uint)reason);
            }
        }
    }

    [Fact]
    public void ConnectsToAProfileOnceAUserIsLoggedOn()
    {
        IWlAdapterObject a = Adapter();
        // With no logged-on user recorded, the connect fails and returns 0.
        Assert.Equal(0, a.Connect("Office"));
        TestEnv.Set(TestEnv.HKLM, TestEnv.App, "AuthUser", "bob");
        try
        {
            // the open timer opens the impersonated adapter within a second
            int connected = 0;
            // Polls for up to five seconds until the connect returns 1.
            for (int i = 0; i < 50 && connected == 0; ++i)
            {
                Thread.Sleep(100);
                connected = a.Connect("Office");
            }
            Assert.Equal(1, connected);
            Assert.Equal("Office", a.GetSSID());
        }
        finally
        {
            // Removes the user value and reconnects to the default network, so later tests see the
            // adapter as before.
            using (Registry reg = new Registry(TestEnv.App, TestEnv.KEY_ALL_ACCESS))
                reg.Delete("AuthUser");
            a.Connect("HomeNet");
        }
    }

    [Fact]
    public void ServerAppObjectJobs()
    {
        IServerAppObject app = MainFrame();
        app.ClearAppLogList();
        app.SetActiveUser("bob");
        Assert.Contains("Active user is bob", app.GetAppLogList());
        app.ClearAppLogList();
        // After a clear, the log reads as an empty string, not null.
        Assert.Equal("", app.GetAppLogList());

        Assert.Equal("driver started", app.GetDriverLogList());
        app.ClearDriverLogList();
        Assert.Equal("", app.GetDriverLogList());

        app.MWNCPNamespace(1);
        Assert.Equal(1, app.DoesMWNCPNamespaceExist());
        app.MWNCPNamespace(0);
        Assert.Equal(0, app.DoesMWNCPNamespaceExist());

        // Returns 1, and the change is visible in the app parameters' tray-icon flag.
        Assert.Equal(1, app.SetTrayIconVisible(0));
        Assert.Equal(0, CManagedCongestionServerAppLib.Instance().GetAppParam().IsTrayIconVisible());
        Assert.Equal(1, MainFrame().IsWirelessLinkUp());
    }

    [Fact]
    public void InstallsTheVirtualDriverOnceAndRecordsNothingWhenTheInstallFails()
    {
        IServerAppObject app = MainFrame();
        AppParam param = CManagedCongestionServerAppLib.Instance().GetAppParam();
        string stored = System.IO.Path.Combine(TestEnv.Root, "drivers", "virt.inf");
        app.ClearAppLogList();
        // There is no driver file at the test root yet, so the install fails. It leaves the
        // installed flag at 0 and logs the error.
        app.InstallVirtualDrv();
        Assert.Equal(0, param.IsVirtualWirelessInstalled());
        Assert.Contains("ERROR: Unable to install the virtual wireless driver", app.GetAppLogList());

        // A minimal file is enough for the install to succeed and copy it to the drivers folder.
        System.IO.File.WriteAllText(System.IO.Path.Combine(TestEnv.Root, "virt.inf"), "[Version]\n");
        app.InstallVirtualDrv();
        Assert.Equal(1, param.IsVirtualWirelessInstalled());
        Assert.True(System.IO.File.Exists(stored));
        System.IO.File.Delete(stored);
        // While the installed flag is set, a second install does nothing, so the deleted copy is
        // not written again.
        app.InstallVirtualDrv();
        Assert.False(System.IO.File.Exists(stored));
    }

    [Fact]
    public void ExportsAndImportsTheAdvancedParams()
    {
        // The parameter key and its Ndi description live under the network class subkey 0200, the
        // same number as in the adapter's description.
        string key = AdapterParam.NET_CLASS_KEY + "\\0200";
        TestEnv.Set(TestEnv.HKLM, key, "Roam", "3");
        TestEnv.Set(TestEnv.HKLM, key + "\\Ndi\\params\\Roam", "ParamDesc", "Roaming");
        IWlAdapterObject a = Adapter();
        string file = System.IO.Path.Combine(TestEnv.Root, "export");
        Assert.Equal(0u, a.Export(file, 0));
        // Exporting to a path that already exists returns 183 instead of 0.
        Assert.Equal(183u, a.Export(file, 0));
        TestEnv.Set(TestEnv.HKLM, key, "Roam", "1");
        // The value was changed to 1 after the export, so reading 3 back proves the import rewrote
        // it from the file.
        Assert.Equal(0u, a.Import(file, 0));
        using (Registry reg = new Registry(key, 0x20019))
            Assert.Equal("3", reg.GetStringValue("Roam"));
        // Importing a missing file must return a nonzero code.
        Assert.NotEqual(0u, a.Import(file + ".missing", 0));
    }
}

/// <summary>
/// Reaches the running server program through remoting proxies instead of the in-process library.
/// </summary>
[Collection("server")]
public class ServerProgramTests
{
    [Fact]
    public void ServesTheAdapterAndDeliversEventsToARemoteSink()
    {
        IServerAppObject app = MGMTServer.connectToServerApp();
        IWlAdapterObject a = MGMTServer.connect();
        Assert.Equal(TestEnv.Wl, a.GetID());
        Assert.Equal(3, a.GetCongestion().pChannelData.Count);

        // The event manager is a remoting proxy. Any handler added to it is called from the
        // server.
        var mgr = (RemoteEventMgr)Activator.GetObject(typeof(RemoteEventMgr), MGMTServer.GetServerUrl(MGMTServer.EVENT_MGR_URI));
        var sink = new RemoteEventTests.Sink();
        mgr.ConnectionMgrEvtDelegate += sink.ConnectionMgrEvent;
        app.RuleEditInProgress(1);
        mgr.ConnectionMgrEvtDelegate -= sink.ConnectionMgrEvent;
        // The event is already in the list right after RuleEditInProgress returns, so delivery
        // finishes before the call returns. The handler is detached first, so the sink is not left
        // subscribed.
        Assert.Equal(new[] { "mgr H_EVENT_MGR_RULE_EDIT_STARTED" }, sink.Seen);
    }
}

/// <summary>
/// Outside the shared collection, because it starts and ends its own server process on its own
/// port.
/// </summary>
public class ServerQuitTests
{
    [Fact]
    public void TheServerProgramQuitsWithTheCodeWhenAnEventCannotBeDelivered()
    {
        int port;
        using (var server = ServerProcess.Launch(out port))
        {
            string url = "tcp://127.0.0.1:" + port + "/";
            // Registers a client channel before the proxies are created.
            MGMTServer.RegisterChannel(0);
            var mgr = (RemoteEventMgr)Activator.GetObject(typeof(RemoteEventMgr), url + MGMTServer.EVENT_MGR_URI);
            // A sink set to throw makes the event delivery fail, which should make the server
            // process quit.
            var sink = new RemoteEventTests.Sink { Throw = true };
            mgr.ConnectionMgrEvtDelegate += sink.ConnectionMgrEvent;
            try
            {
                ((IServerAppObject)Activator.GetObject(typeof(IServerAppObject), url + MGMTServer.SERVER_APP_URI)).RuleEditInProgress(0);
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                // the server may be gone before its answer is sent
            }
            // The server has up to 20 seconds to exit, and it must exit with code 1.
            Assert.True(server.WaitForExit(20000));
            Assert.Equal(1, server.ExitCode);
        }
    }
}
