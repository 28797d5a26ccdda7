/*
 * Base class for per-adapter frames. It keeps three things: the adapter name, which serves as the
 * frame's ID; the adapter object, which a derived constructor supplies; and the main frame, which
 * answers link-state questions. Derived frames implement the monitor, cleanup and link hooks. The
 * shared helpers read adapter info, the interface's connection name from the registry and the
 * client IP address, and decide whether a user counts as logged on. Disposal follows the usual
 * pattern and only logs at this level; derived Dispose overrides release their own resources and
 * then call into it.
 */
using commonlib;
using ManagedCongestionServerAppLib;
using System;

//managed version of AdapterFrame
public abstract class AdapterFrame: MarshalByRefObject, IDisposable
{
    public string m_strAdapterName;
    protected AdapterBase m_pAdapterBase;
    protected CManagedMainFrame m_pMainFrame;

    abstract protected void DoCleanup();
    abstract protected void StartMonitor();
    abstract protected void StopMonitor();
    abstract protected void GetHover(WLRemoting.Hover pHover);

    abstract public int IsLinkUp();

    public AdapterFrame(string strAdapterName, CManagedMainFrame pMainFrame)
    {
        // Stays null until a derived constructor assigns its adapter; GetDescription,
        // GetAdapterType and GetClientIPAddress dereference it, so they need that assignment to
        // have happened.
        m_pAdapterBase = null;
        m_pMainFrame = pMainFrame;
        m_strAdapterName = strAdapterName;
    }

    ~AdapterFrame()
    {
        Dispose(false);
    }

    public virtual void DestroyFrame()
    {
    }

    //Call after adding the new CAdapterFrame to the list
    public int Initialize()
    {
        return 1;
    }

    public string GetID() { return m_strAdapterName; }
    public string GetDescription() { return m_pAdapterBase.GetInfo().strDescription; }
    public int GetAdapterType() { return (int)m_pAdapterBase.GetType(); }

    public string GetInterfaceName()
    {
        unsafe
        {
            using (var registry = new commonlib.Registry((HKEY__*)(-2147483646L))) // HKEY_LOCAL_MACHINE
            {
                return registry.GetStringValue(@"System\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002bE10318}\{0}\Connection\Name", m_strAdapterName);
            }
        }
    }

    //Right now I'm using this only in the WlAdapterFrame but if it presents itself as a
    //problem with other adapter frames I'll just make it a virtual in the base class
    public string GetClientIPAddress()
    {
        string ipAddress = null;

        CIPUtils.GetClientIPAddress(m_pAdapterBase.GetInfo().strName, ref ipAddress);

        return ipAddress;
    }

    public int IsWirelessLinkUp()
    {
        int bLinkUp = 0;

        CManagedMainFrame mf = m_pMainFrame;

        if (mf != null)
        {
            bLinkUp = mf.IsWirelessLinkUp();
        }

        return bLinkUp;
    }


    public int IsUserLoggonOn()
    {
        // Either condition yields 1 and the install check is tested first, so only its log line is
        // written when both hold; with neither, the result stays 0.
        int bLoggon = 0;

        if (CManagedCongestionServerAppLib.Instance().GetAppParam().IsJustInstalled() != 0)
        {
            bLoggon = 1;
            WLog.LogWlDbg("IsJustInstalled is true, user is logged in\n");
        }
        else if (CManagedCongestionServerAppLib.Instance().GetAppParam().GetAuthUser().Length != 0)
        {
            bLoggon = 1;
            WLog.LogWlDbg("GetAuthUser returned a string, user is logged in\n");
        }

        return bLoggon;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            WLog.LogWlDbg("~AdapterFrame\n");
            WLog.LogWlDbg("!AdapterFrame\n");
        }
        else
        {
            WLog.LogWlDbg("!AdapterFrame\n");
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Dispose(true) has already done the work, so the finalizer, which would call
        // Dispose(false), is skipped.
        System.GC.SuppressFinalize(this);
    }
}
