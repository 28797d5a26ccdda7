using System;
using System.Collections.Generic;
using CongestionAnalysis.Model;
using ManagedRFAPILib;

/// <summary>
/// Example of the client libraries against the running server program: what the congestion
/// analysis dialog shows, and its channel change when asked (--change-channel).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        CAModel model = new CAModel();
        if (Array.IndexOf(args, "--change-channel") >= 0)
        {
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
        model.UpdateData(all, current);
        Console.WriteLine("Driver version {0}", model.GetInstallVersion());
        Console.WriteLine("Channel  In network  Other networks  Interference");
        foreach (RFData data in all)
        {
            Console.WriteLine("{0,7}  {1,10}  {2,14}  {3,12}", data.m_uChannel, data.m_iCongInBssStatus, data.m_iCongOtherBssStatus, data.m_iIntStatus);
        }
        Console.WriteLine("Current channel: {0}", current.Count > 0 ? current[0].m_uChannel.ToString() : "none");
        Console.WriteLine("Recommended channel: {0}", model.GetRecommendedChannel());
        Console.WriteLine("Interference: {0}", model.UpdateInterferenceSource());
    }
}
