using System;
using System.Runtime.Remoting;
using ManagedCongestionServerAppLib;
using WLRemoting;

/// <summary>
/// The server program: builds the server lib, serves its main frame, a frame per wireless
/// adapter and the event manager over .NET Remoting on 127.0.0.1, and runs until
/// Module1.PostQuitMessage asks it to quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        MGMTServer.RegisterChannel(MGMTServer.GetServerPort());

        RemotingServices.Marshal(new RemoteEventMgr(), MGMTServer.EVENT_MGR_URI);

        CManagedMainFrame mainFrame = CManagedCongestionServerAppLib.Instance().m_pMainFrame;
        mainFrame.m_pAddAdapterObj = delegate (AdapterFrame pFrame)
        {
            RemotingServices.Marshal(pFrame, "Adapter/" + pFrame.GetID());
            Console.WriteLine("Serving adapter {0} ({1}) at {2}", pFrame.GetID(), pFrame.GetDescription(), MGMTServer.GetServerUrl("Adapter/" + pFrame.GetID()));
        };
        mainFrame.EnumerateAdapters();
        RemotingServices.Marshal(mainFrame, MGMTServer.SERVER_APP_URI);
        Console.WriteLine("Serving {0} and {1}", MGMTServer.GetServerUrl(MGMTServer.SERVER_APP_URI), MGMTServer.GetServerUrl(MGMTServer.EVENT_MGR_URI));

        Module1.QuitEvent.WaitOne();
        Console.WriteLine("Quit requested ({0})", Module1.QuitCode);
        return Module1.QuitCode;
    }
}
