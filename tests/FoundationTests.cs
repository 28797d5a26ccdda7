/*
 * Exercises the common library against the registry folder and device state from TestEnv. It
 * covers setting defaults and change notification, adapter driver data, advanced parameter export
 * and import, and adapter enumeration. It also covers the log list, address lookup, reachability
 * checks, network classification and remote event delivery. Each test writes under its own key
 * names so the shared registry folder does not mix their data.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using commonlib;
using WLRemoting;
using Xunit;

public class RegistryAndSettingsTests
{
    [Fact]
    public void AppParamGivesTheDefaultsOfSettingsNotStored()
    {
        // A stored value wins over the default passed in, so 40 is returned rather than 25.
        TestEnv.Set(TestEnv.HKLM, "SOFTWARE\\T1", "RFIBSSHiThreshold", 40u);
        using (AppParam p = new AppParam("SOFTWARE\\T1", "{A1}", 1))
        {
            Assert.Equal(1, p.IsTrayIconVisible());
            // 5 becomes 300000, that is 5 × 60 × 1000, the unset timer default converted to
            // milliseconds.
            Assert.Equal(300000u, p.GetAutoImportTimer(5));
            Assert.Equal(40u, p.GetRFIBSSHiThreshold(25));
        }
    }

    [Fact]
    public void NotifiedReportsAChangeToTheWatchedKey()
    {
        TestEnv.Set(TestEnv.HKLM, "SOFTWARE\\T4", "v", 1u);
        using (Registry watched = new Registry("SOFTWARE\\T4", TestEnv.KEY_ALL_ACCESS))
        {
            // Arms the watch on the key; LastErr must be 0 for the watch to count.
            watched.NotifyChangeKeyValue();
            Assert.Equal(0u, watched.LastErr);
            // Notified reports 1 once right after arming, then 0 until a new change.
            Assert.Equal(1, watched.Notified());
            Assert.Equal(0, watched.Notified());
            // A value written under a subkey also counts as a change to the watched key.
            TestEnv.Set(TestEnv.HKLM, "SOFTWARE\\T4\\sub", "v", 2u);
            Assert.Equal(1, watched.Notified());
            Assert.Equal(0, watched.Notified());
        }
    }
}

public class AdapterParamTests
{
    [Fact]
    public void ReadsDriverInfoOfTheAdapterNamedInTheClassKey()
    {
        // Medium 9 makes this a wireless adapter; AddAdapter also sets DriverDesc to "Adapter
        // 0100".
        TestEnv.AddAdapter("0100", "{AP-1}", 9);
        string key = AdapterParam.NET_CLASS_KEY + "\\0100";
        TestEnv.Set(TestEnv.HKLM, key, "Service", "wlsvc");
        // Only the pair 0x1234 with 0x0001 has a board entry. Asking with 0x0002 finds none, so
        // the description falls back to DriverDesc.
        TestEnv.Set(TestEnv.HKLM, key, "SUBSYS_00011234", "Board 1");
        TestEnv.Set(TestEnv.HKLM, "SYSTEM\\CurrentControlSet\\Services\\wlsvc", "ImagePath", "drivers\\wl.sys");
        // Lower case "{ap-1}" still finds "{AP-1}", so the lookup ignores case.
        using (AdapterParam p = new AdapterParam("{ap-1}"))
        {
            string path = null, desc = null;
            Assert.Equal(1, p.GetDriverPath(ref path));
            Assert.Equal("drivers\\wl.sys", path);
            Assert.Equal(1, p.GetBoardDescription(ref desc, 0x1234, 0x0001));
            Assert.Equal("Board 1", desc);
            Assert.Equal(1, p.GetBoardDescription(ref desc, 0x1234, 0x0002));
            Assert.Equal("Adapter 0100", desc);
        }
        using (AdapterParam p = new AdapterParam("{unknown}"))
        {
            string date = null;
            // An adapter that is not registered gives 0 for the driver date.
            Assert.Equal(0u, p.GetDriverDate(ref date));
        }
    }

    [Fact]
    public void ExportsAdvancedParamsAndImportsOnlyKnownOnes()
    {
        TestEnv.AddAdapter("0101", "{AP-2}", 9);
        string key = AdapterParam.NET_CLASS_KEY + "\\0101";
        TestEnv.Set(TestEnv.HKLM, key, "PowerSave", "1");
        // PowerSave has both a value and a description. Roam has only a description, so it has no
        // value to carry over.
        TestEnv.Set(TestEnv.HKLM, key + "\\Ndi\\params\\PowerSave", "ParamDesc", "Power save");
        TestEnv.Set(TestEnv.HKLM, key + "\\Ndi\\params\\Roam", "ParamDesc", "Roaming");
        TestEnv.Set(TestEnv.HKLM, "SOFTWARE\\Profile1", "x", 1u);
        using (AdapterParam p = new AdapterParam("{AP-2}"))
        {
            Registry profile = new Registry("SOFTWARE\\Profile1", TestEnv.KEY_ALL_ACCESS);
            Assert.Equal(1, p.ExportAdvancedParams(ref profile));
            string date = null;
            Assert.Equal(1u, p.GetDriverDate(ref date));

            // An extra value that is not one of the adapter's parameters; the import must leave it
            // out.
            TestEnv.Set(TestEnv.HKLM, "SOFTWARE\\Profile1\\AdvTmp", "Unknown", "7");
            Registry from = new Registry("SOFTWARE\\Profile1", TestEnv.KEY_ALL_ACCESS);
            var map = new Dictionary<string, string>();
            Assert.Equal(1, p.ImportAdvancedParams(ref from, ref map));
            // Only PowerSave comes back: Roam has no value and Unknown is not a parameter.
            Assert.Single(map);
            Assert.Equal("1", map["PowerSave"]);
        }
    }

    [Fact]
    public void AdapterEnumFindsWirelessAndWiredAdapters()
    {
        // Medium 9 should read as wireless and 14 as wired.
        TestEnv.AddAdapter("0102", "{AP-3}", 9);
        TestEnv.AddAdapter("0103", "{AP-4}", 14);
        // Refreshes the list that CIRNetAdapter.GetAdapters returns.
        AdapterEnum.Init(1);
        var types = new Dictionary<string, IRTYPE>();
        foreach (ManagedAdapter a in CIRNetAdapter.GetAdapters())
            unsafe { types[new string(a.adaptername)] = a.type; }
        Assert.Equal(IRTYPE.IRTYPE_WIRELESS, types["{AP-3}"]);
        Assert.Equal(IRTYPE.IRTYPE_ETHERNET, types["{AP-4}"]);
    }
}

public class NetworkAndStringTests
{
    [Fact]
    public void KeepsLogLinesOnlyWhileTheListIsRequired()
    {
        // Clears the list and stops capture, so the next line must not be kept.
        WLog.ClearLogList();
        WLog.SetLogListRequired(0);
        try
        {
            WLog.LogWlUsr("not kept\n");
            Assert.Equal("", WLog.GetLogList());
        }
        finally
        {
            // Turns capture back on so later tests still get their log lines.
            WLog.SetLogListRequired(1);
        }
    }

    [Fact]
    public void GetsTheClientAddressOfLoopbackAndNoneOfAnUnknownAdapter()
    {
        string address = null;
        // "lo" is the loopback interface, whose address starts with 127.0.0.1.
        Assert.Equal(1, CIPUtils.GetClientIPAddress("lo", ref address));
        Assert.StartsWith("127.0.0.1", address);
        Assert.Equal(0, CIPUtils.GetClientIPAddress("no-such-adapter", ref address));
        // A name that matches no adapter returns 0 and sets the text "Not Available".
        Assert.Equal("Not Available", address);
    }

    [Fact]
    public void NetworkIsAliveOnlyWhenTheLocalServerFromTheSettingsAnswersHttp()
    {
        // A one-shot HTTP server on a free loopback port. Its thread accepts a single connection
        // and answers 200.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Thread server = new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream s = client.GetStream())
            {
                s.Read(new byte[1024], 0, 1024);
                byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 0\r\n\r\n");
                s.Write(reply, 0, reply.Length);
            }
        });
        server.Start();
        var targets = new List<string> { "127.0.0.1:" + port };
        // With 0 as the first argument the result is 0 even though the server is up. This call
        // must not use the one connection the server accepts, or the next check would find nobody
        // answering.
        Assert.Equal(0, CIPUtils.IsNetworkAlive(0, 0, targets, 1));
        TestEnv.Set(TestEnv.HKLM, TestEnv.App, "PingOverrideList", "127.0.0.1:" + port);
        // A null list makes the check read PingOverrideList, which now names the local server.
        Assert.Equal(1, CIPUtils.IsNetworkAlive(1, 0, null, 1));
        // Waits for the single reply; after Stop the port refuses connections and both checks
        // below give 0.
        server.Join();
        listener.Stop();
        Assert.Equal(0, CIPUtils.IsNetworkAlive(1, 0, targets, 1));
        Assert.Equal(0, CIPUtils.IsNetworkAlive(1, 0, null, 1));
    }

    [Fact]
    public void ClassifiesNetworksByRatesBandAndSecurity()
    {
        CAvailNet net = new CAvailNet();
        net.m_rates = new List<uint> { 1, 2, 5, 11 };
        // Rates 1, 2, 5 and 11 give type 2, and adding 54 gives 6.
        Assert.Equal(2u, net.GetNetworkType());
        net.m_rates.Add(54);
        Assert.Equal(6u, net.GetNetworkType());
        net.m_rates = new List<uint> { 0, 54 };
        // A zero rate in the list gives type 0, while GetMaxRate still reports 54.
        Assert.Equal(0u, net.GetNetworkType());
        Assert.Equal(54u, net.GetMaxRate());
        net.m_Is80211n = 1;
        // Setting the 802.11n flag turns the same rates into type 14.
        Assert.Equal(14u, net.GetNetworkType());

        net.m_privacy = 1;
        unsafe
        {
            E_AUTH auth;
            E_CRYPT crypt;
            // With privacy on and nothing else set, the preferred match returns 0 and picks WEP.
            Assert.Equal(0, net.GetPreferredMatchConfig(&auth, &crypt));
            Assert.Equal(E_CRYPT.WEP, crypt);
        }
        net.rssi = -70;
        // An rssi of -70 must map to 60 percent.
        Assert.Equal(60, net.SignalPercent());
        net.SetMode(E_MODE.MODE_ADHOC);
        Assert.Equal(1, net.IsIBSS());
        Assert.Equal(0, net.IsEqual(new CWlNet()));
        Assert.Equal(ECipherAlgorithm.CIPHER_ALGO_CCMP, CUtils.FromCipherAlgorithm(_DOT11_CIPHER_ALGORITHM.DOT11_CIPHER_ALGO_CCMP));
        // 99 is not a defined algorithm and must map to open authentication.
        Assert.Equal(EAuthAlgorithm.AUTH_ALGO_80211_OPEN, CUtils.FromAuthAlgorithm((_DOT11_AUTH_ALGORITHM)99));
    }
}

public class RemoteEventTests
{
    /// <summary>
    /// The manager only raises on the first instance made in the process.
    /// </summary>
    public static readonly RemoteEventMgr Mgr = new RemoteEventMgr();

    /// <summary>
    /// Records each delivered event in order. Throw makes the connection-manager handler fail, to
    /// test delivery errors.
    /// </summary>
    public class Sink : RemoteEventBase
    {
        public readonly List<string> Seen = new List<string>();
        public bool Throw;
        protected override void HandleAdapterEvent(string strID, ADAPTER_DEVICE_EVENT_TYPE eType) { Seen.Add("adapter " + strID); }
        protected override void HandleConnectionEvent(string strID, ADAPTER_CONNECTION_EVENT_TYPE eType) { Seen.Add("connection " + strID); }
        protected override void HandleErrorEvent(string strID, ERROR_EVENT_TYPE eType) { Seen.Add("error " + strID); }
        protected override void HandleScanEvent(SCAN_EVENT_TYPE eType) { Seen.Add("scan"); }
        protected override void HandleInformationEvent(INFORMATION_EVENT_TYPE eType) { Seen.Add("information"); }
        protected override void HandleIHVEvent(IHVData pIHVData, IHV_EVENT_TYPE eType) { Seen.Add("ihv " + pIHVData.iMsgId); }
        protected override void HandleConnectionMgrEvent(string strID, CONNECTION_MANAGER_EVENT_TYPE eType)
        {
            if (Throw) throw new InvalidOperationException("client gone");
            Seen.Add("mgr " + eType);
        }
    }

    [Fact]
    public void DeliversEachEventKindAndAsksTheHostToQuitWhenDeliveryFails()
    {
        Sink sink = new Sink();
        // Each event kind reaches the sink only through these delegates on the shared manager.
        Mgr.AdapterEvtDelegate += sink.AdapterEvent;
        Mgr.ConnectionEvtDelegate += sink.ConnectionEvent;
        Mgr.ErrorEvtDelegate += sink.ErrorEvent;
        Mgr.ScanEvtDelegate += sink.ScanEvent;
        Mgr.InformationEvtDelegate += sink.InformationEvent;
        Mgr.ConnectionMgrEvtDelegate += sink.ConnectionMgrEvent;
        Mgr.IHVEvtDelegate += sink.IHVEvent;
        try
        {
            // The static raisers deliver through the manager's delegates; the expected list
            // follows this call order.
            RemoteEventMgr.AdapterEvent("a", 0);
            RemoteEventMgr.ConnectionEvent("c", 0);
            RemoteEventMgr.ErrorEvent("e", 0);
            RemoteEventMgr.ScanEvent(0);
            RemoteEventMgr.InformationEvent(0);
            RemoteEventMgr.ConnectionMgrEvent("", CONNECTION_MANAGER_EVENT_TYPE.H_EVENT_MGR_RULE_EDIT_ENDED);
            RemoteEventMgr.IHVEvent(new IHVData { iMsgId = 7 }, 0);
            Assert.Equal(new[] { "adapter a", "connection c", "error e", "scan", "information", "mgr H_EVENT_MGR_RULE_EDIT_ENDED", "ihv 7" }, sink.Seen);

            // Reset first so that only the failing delivery below can set the quit event.
            Module1.QuitEvent.Reset();
            sink.Throw = true;
            RemoteEventMgr.ConnectionMgrEvent("", CONNECTION_MANAGER_EVENT_TYPE.H_EVENT_MGR_RULE_EDIT_STARTED);
            // A throwing handler must set the quit event with exit code 1.
            Assert.True(Module1.QuitEvent.WaitOne(0));
            Assert.Equal(1, Module1.QuitCode);
        }
        finally
        {
            // Mgr is static and shared, so the sink is unsubscribed and the event reset even when
            // an assertion fails.
            Module1.QuitEvent.Reset();
            Mgr.AdapterEvtDelegate -= sink.AdapterEvent;
            Mgr.ConnectionEvtDelegate -= sink.ConnectionEvent;
            Mgr.ErrorEvtDelegate -= sink.ErrorEvent;
            Mgr.ScanEvtDelegate -= sink.ScanEvent;
            Mgr.InformationEvtDelegate -= sink.InformationEvent;
            Mgr.ConnectionMgrEvtDelegate -= sink.ConnectionMgrEvent;
            Mgr.IHVEvtDelegate -= sink.IHVEvent;
        }
    }
}
