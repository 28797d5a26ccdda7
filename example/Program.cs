/*
 * Runs one of two console demonstrations against the client libraries and returns 0. Without --nbm
 * it builds a CAModel, optionally switches to the recommended channel, then prints per-channel
 * congestion, the current and recommended channels and the interference source. With --nbm it
 * lists the processes that have connections and shows the saved bandwidth-manager settings. It
 * then stores one process priority and fixed bandwidth limits, applies them, and reads the
 * adapter's configuration and filter tables back by OID.
 */
using System;
using System.Collections.Generic;
using CongestionAnalysis.Model;
using commonlib;
using ManagedClientApp;
using ManagedRFAPILib;
using WLRemoting;

/// <summary>
/// Example of the client libraries against the running server program: what the congestion
/// analysis dialog shows, and its channel change when asked (--change-channel); with --nbm, what
/// the bandwidth manager dialog does (--nbm [process [priority 0-2]]).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // --nbm takes precedence, so --change-channel is ignored when both are given.
        int nbm = Array.IndexOf(args, "--nbm");
        if (nbm >= 0)
        {
            // The word after --nbm is the process name and the next one the priority. Missing
            // words give null and 2, and a priority that is not a number makes int.Parse throw.
            RunBandwidthManager(nbm + 1 < args.Length ? args[nbm + 1] : null, nbm + 2 < args.Length ? int.Parse(args[nbm + 2]) : 2);
            return 0;
        }
        CAModel model = new CAModel();
        if (Array.IndexOf(args, "--change-channel") >= 0)
        {
            // The channel is read before ChangeChannel so the message can name the target. A false
            // result prints "not yet, retrying".
            int channel = model.GetRecommendedChannel();
            Console.WriteLine("Changing to channel {0}: {1}", channel, model.ChangeChannel() ? "done" : "not yet, retrying");
        }
        PrintCongestion(model);
        return 0;
    }

    static void PrintCongestion(CAModel model)
    {
        List<RFData> all = new List<RFData>();
        List<RFData> current = new List<RFData>();
        // UpdateData fills both lists: all drives the table, and current supplies the current
        // channel.
        model.UpdateData(all, current);
        Console.WriteLine("Driver version {0}", model.GetInstallVersion());
        Console.WriteLine("Channel  In network  Other networks  Interference");
        foreach (RFData data in all)
        {
            Console.WriteLine("{0,7}  {1,10}  {2,14}  {3,12}", data.m_uChannel, data.m_iCongInBssStatus, data.m_iCongOtherBssStatus, data.m_iIntStatus);
        }
        // Only the first entry of current is shown; an empty list prints "none".
        Console.WriteLine("Current channel: {0}", current.Count > 0 ? current[0].m_uChannel.ToString() : "none");
        Console.WriteLine("Recommended channel: {0}", model.GetRecommendedChannel());
        Console.WriteLine("Interference: {0}", model.UpdateInterferenceSource());
    }

    static void RunBandwidthManager(string name, int priority)
    {
        NBMClientApp app = NBMClientApp.Instance();

        List<ProcessList> running = new List<ProcessList>();
        app.GetNBMProcessDetails().UpdateProcessList(true, ref running);
        Console.WriteLine("Processes with network connections: {0}", string.Join(", ", running.ConvertAll(p => p.ProcessName)));

        // Boxed so that UpdateConfigList can hand back a new value through ref.
        ValueType enabled = true;
        List<ProcessList> configured = new List<ProcessList>();
        // A fresh configuration object is taken for each use and disposed right after it.
        using (NBMConfiguration configuration = app.GetNBMConfiguration())
        {
            configuration.UpdateConfigList(false, ref enabled, ref configured);
        }
        BandwidthConfig bandwidth = new BandwidthConfig();
        using (NBMOptions options = app.GetNBMOptions())
        {
            options.GetCtrlSettings(bandwidth);
        }
        Console.WriteLine("Saved configuration: {0} (enabled {1}); downlink {2}, uplink {3}",
            string.Join(", ", configured.ConvertAll(p => p.ProcessName + "=" + p.Priority)), enabled, bandwidth.DownlinkBandwidth, bandwidth.UplinkBandwidth);

        // The default target is the first running process, or "mono" when no process has a
        // connection.
        name = name ?? (running.Count > 0 ? running[0].ProcessName : "mono");
        // Removing before adding keeps one entry per name, so a saved x=0 becomes x=2 rather than
        // a second entry for x.
        configured.RemoveAll(p => p.ProcessName == name);
        configured.Add(new ProcessList { ProcessName = name, ProcessDisplayName = name, Priority = priority });
        using (NBMConfiguration configuration = app.GetNBMConfiguration())
        {
            configuration.SaveConfigPriority(configured, true);
        }
        // Fixed example limits. Within each direction the high, medium and low minimums descend.
        bandwidth.TrfMgmtEnabled = 1;
        bandwidth.DownlinkBandwidth = 20000;
        bandwidth.UplinkBandwidth = 5000;
        bandwidth.MinTxBandwidthHigh = 10000;
        bandwidth.MinTxBandwidthMedium = 5000;
        bandwidth.MinTxBandwidthLow = 1000;
        bandwidth.MinRxBandwidthHigh = 2500;
        bandwidth.MinRxBandwidthMedium = 1500;
        bandwidth.MinRxBandwidthLow = 500;
        using (NBMOptions options = app.GetNBMOptions())
        {
            options.SaveBandwidthConfig(bandwidth);
        }
        Console.WriteLine("Configured {0} with priority {1}; saved the bandwidth settings", name, priority);

        // Applies the saved settings before the adapter is queried, so the reads below reflect
        // them.
        app.SetTrfMgmtConfig();
        IWlAdapterObject adapter = MGMTServer.connect();
        // 48 bytes hold the twelve 32-bit words printed below (12 × 4 = 48).
        byte[] config = adapter.QueryOid(WlVAdapter.OID_TRF_MGMT_CONFIG, 48).buffer;
        Console.Write("Adapter config:");
        for (int i = 0; i < 12; ++i)
        {
            Console.Write(" {0}", BitConverter.ToUInt32(config, 4 * i));
        }
        Console.WriteLine();
        // Room for a 4-byte count and 64 records of 24 bytes each, 1540 bytes in all.
        byte[] filters = adapter.QueryOid(WlVAdapter.OID_TRF_MGMT_FILTERS, 4 + 64 * 24).buffer;
        uint count = BitConverter.ToUInt32(filters, 0);
        Console.WriteLine("Adapter filters: {0}", count);
        for (int i = 0; i < count; ++i)
        {
            // Record i starts after the 4-byte count. Record 2 starts at 4 + 48 = 52, with its
            // local port at 66, protocol at 68 and priority at 72.
            int f = 4 + 24 * i;
            Console.WriteLine("  local port {0}, protocol {1}, priority {2}", BitConverter.ToUInt16(filters, f + 14), BitConverter.ToUInt16(filters, f + 16), BitConverter.ToUInt32(filters, f + 20));
        }
    }
}
