/*
 * Builds the shared test environment and the server process. The TestEnv static constructor makes
 * a unique temporary folder and points WL_REGISTRY, WL_DEVICE_STATE and WL_DRIVER_STORE into it.
 * It then writes the device state and registers the test adapter and application settings. Set and
 * AddAdapter write further values through the project's Registry and assert that each step
 * succeeded. ServerProcess launches CongestionServer.exe under mono once per run, and
 * ServerFixture ties its start and stop to the server collection. Tests do not run in parallel
 * because they all share these variables, keys and the static event manager.
 */
using System;
using System.IO;
using commonlib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One registry folder for the test run, and writes into it through the project's Registry.
/// </summary>
static class TestEnv
{
    public const long HKLM = -2147483646L;
    public const long HKCU = -2147483647L;
    public const uint KEY_ALL_ACCESS = 0xF003F;
    /// <summary>
    /// A new GUID per run keeps separate runs from sharing registry or device files.
    /// </summary>
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "wltest-" + Guid.NewGuid().ToString("N"));

    public static readonly string Wl = "{WL-TEST-1}";

    static TestEnv()
    {
        // The environment variables are set before the first Set or AddAdapter call below creates
        // a Registry.
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("WL_REGISTRY", Path.Combine(Root, "registry"));
        string state = Path.Combine(Root, "device.state");
        // The file holds one section headed by the test adapter's id, followed by DeviceState.
        File.WriteAllText(state, "[" + Wl + "]\n" + DeviceState);
        Environment.SetEnvironmentVariable("WL_DEVICE_STATE", state);
        Environment.SetEnvironmentVariable("WL_DRIVER_STORE", Path.Combine(Root, "drivers"));

        AddAdapter("0200", Wl, 9);
        Set(HKLM, "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002bE10318}\\" + Wl + "\\Connection", "Name", "Wireless 1");
        // The application key's threshold is 20; AppParamGivesTheDefaultsOfSettingsNotStored uses
        // its own key with 40.
        Set(HKLM, App, "RFIBSSHiThreshold", 20u);
        Set(HKLM, App, "IsVirtualWirelessSupported", 1u);
        Set(HKLM, App, "IsVirtualWirelessInstalled", 0u);
        Set(HKLM, App, "VirtualWirelessInf", Path.Combine(Root, "virt.inf"));
        Set(HKLM, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\explorer\\ControlPanel\\NameSpace", "x", 1u);
    }

    public const string App = "SOFTWARE\\WLAN\\Utility";

    /// <summary>
    /// One wireless adapter on channel 6: channel 1 is busy in network, 6 with other networks
    /// and interference, 11 just around the thresholds; a microwave oven was found.
    /// </summary>
    public const string DeviceState =
        "revinfo = u32:0x14e4 u32:0x4727 u32:1 u32:2 u32:3 u32:4 u32:0x14e4 u32:5 u32:0x05100000 u32:6 u32:1 u32:0x4313\n" +
        "channels = u32:3 u32:1 u32:6 u32:11\n" +
        "bandlist = u32:2 u32:1 u32:2\n" +
        "cap = \"ap sta cca cca_chanchange ap_chanchange\"\n" +
        "cca_get_stats = u16:1 u8:2 u8:0 u32:1000 u32:100 u32:0 u32:0 u32:1 u32:1000 u32:300 u32:20 u32:0 u32:2" +
        " u16:6 u8:1 u8:0 u32:1000 u32:10 u32:300 u32:120 u32:2" +
        " u16:11 u8:1 u8:0 u32:1000 u32:190 u32:110 u32:50 u32:2\n" +
        "itfr_get_stats = u32:1 u32:3 u32:77\n" +
        "channel = u32:6\nlink = u32:1\nssid = u32:7 \"HomeNet\"\nbssid = x001122334455\nap_bssid = x001122334455\n" +
        "profiles = z\"HomeNet\" z\"Office\"\nPM = u32:2\nmpc = u32:1\nrate = u32:108\nrssi = u32:-60\n" +
        "cur_etheraddr = x00aabbccddee\ncountry = z\"US\"\ninstance = u32:1\nradio = u32:1\nnmode = u32:1\n" +
        "0x00020101 = u32:500 u32:0\n0x00020102 = u32:700 u32:0\nmsglog = \"driver started\"\n";

    public static void Set(long hive, string path, string name, object value)
    {
        // A new Registry per call, disposed at the end. LastErr is checked after both the create
        // and the write, so a failure points to its step.
        using (Registry reg = new Registry(hive))
        {
            reg.Create(hive, path, KEY_ALL_ACCESS);
            Assert.Equal(0u, reg.LastErr);
            // Strings become string values and anything else a DWORD. Convert.ToUInt32 turns 9
            // into 9u but throws for a negative value.
            if (value is string)
                reg.SetStringValue(name, (string)value);
            else
                reg.SetDWORDValue(name, Convert.ToUInt32(value));
            Assert.Equal(0u, reg.LastErr);
        }
    }

    /// <summary>
    /// A network adapter under the class key, wireless when medium is 9.
    /// </summary>
    public static void AddAdapter(string index, string name, uint medium)
    {
        // One subkey per index under the class key. DriverVersion ends with the index, so "0100"
        // gives "5.10.1.0100".
        string key = AdapterParam.NET_CLASS_KEY + "\\" + index;
        Set(HKLM, key, "NetCfgInstanceId", name);
        Set(HKLM, key, "DriverDesc", "Adapter " + index);
        Set(HKLM, key, "DriverDate", "1-2-2020");
        Set(HKLM, key, "DriverVersion", "5.10.1." + index);
        Set(HKLM, key, "*PhysicalMediaType", medium);
    }
}

/// <summary>
/// The server program as a child process on a free port, with the tests' registry and device
/// state, for clients that connect over remoting.
/// </summary>
static class ServerProcess
{
    /// <summary>
    /// The one shared server; Start leaves it alone once it is set.
    /// </summary>
    static System.Diagnostics.Process s_server;

    public static void Start()
    {
        // The lock makes concurrent fixture creations launch the server only once.
        lock (typeof(ServerProcess))
        {
            if (s_server != null) return;
            int port;
            s_server = Launch(out port);
            // Set in this process after launch so that clients in the tests find the port.
            Environment.SetEnvironmentVariable("WL_SERVER_PORT", port.ToString());
        }
    }

    /// <summary>
    /// Starts a server program on a free port and waits until it serves.
    /// </summary>
    public static System.Diagnostics.Process Launch(out int port)
    {
        // Port 0 lets the system pick a free port. The listener is stopped at once so the child
        // can bind that port.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string dir = Path.GetDirectoryName(typeof(ServerProcess).Assembly.Location);
        // The server runs under mono from the test assembly's folder, with the test root as its
        // working folder. Its output is redirected so readiness can be seen.
        var psi = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(dir, "CongestionServer.exe") + "\"")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            WorkingDirectory = TestEnv.Root,
        };
        // The child starts with a copy of this process's environment, so it also gets the WL_
        // variables from TestEnv.
        psi.EnvironmentVariables["WL_SERVER_PORT"] = port.ToString();
        var server = System.Diagnostics.Process.Start(psi);
        string line;
        // Reads until a line contains the server URI. A null line means the output ended before
        // that, and the assertion below fails.
        while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains(WLRemoting.MGMTServer.SERVER_APP_URI)) { }
        Assert.NotNull(line);
        return server;
    }

    public static void Stop()
    {
        // Errors are ignored, for instance when the server has already exited or was never
        // started.
        try { s_server.Kill(); } catch (Exception) { }
    }
}

public class ServerFixture : IDisposable
{
    /// <summary>
    /// As a collection fixture this runs once for every test in the "server" collection, and
    /// Dispose runs after the last of them.
    /// </summary>
    public ServerFixture() { ServerProcess.Start(); }
    public void Dispose() { ServerProcess.Stop(); }
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }
