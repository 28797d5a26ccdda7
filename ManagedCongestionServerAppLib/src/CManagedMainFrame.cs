using System;
using System.Collections;
using System.Text;
using commonlib;
using ManagedCongestionServerAppLib;
using WLRemoting;

/// <summary>
/// The server's main frame: one frame per wireless adapter, served to clients as
/// IServerAppObject.
/// </summary>
public class CManagedMainFrame : CManagedMainFrameBase, IServerAppObject
{
    private const uint KEY_READ = 0x20019;
    private const string NAMESPACE_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\explorer\\ControlPanel\\NameSpace\\{1FA9085F-25A2-489B-85D4-86326EEDCD87}";

    private string m_strActiveUser = string.Empty;

    /// <summary>
    /// Null: served frames never expire.
    /// </summary>
    public override object InitializeLifetimeService()
    {
        return null;
    }

    /// <summary>
    /// <para>Builds and initializes a frame for each wireless adapter of the vendor, handing each
    /// to m_pAddAdapterObj; returns how many. Frames call
    /// CManagedCongestionServerAppLib.Instance(), so this runs after the singleton exists</para>
    /// </summary>
    public unsafe int EnumerateAdapters()
    {
        AdapterEnum.Init(1);
        foreach (ManagedAdapter adapter in CIRNetAdapter.GetAdapters())
        {
            if (adapter.type != IRTYPE.IRTYPE_WIRELESS || IsDeviceBroadcom(adapter.adaptername, adapter.bvirtual) == 0)
            {
                continue;
            }
            WlAdapterFrame pFrame = new WlAdapterFrame(new string(adapter.adaptername), this, adapter.description, 0);
            if (pFrame.Initialize() == 0)
            {
                WLog.LogWlErr("Unable to initialize adapter {0}\n", pFrame.GetID());
                pFrame.Dispose();
                continue;
            }
            m_adapterlist.Add(pFrame);
            WLog.LogWlUsr("Serving adapter {0}\n", pFrame.GetID());
            if (m_pAddAdapterObj != null)
            {
                m_pAddAdapterObj(pFrame);
            }
        }
        return m_adapterlist.Count;
    }

    public string GetAppLogList()
    {
        return WLog.GetLogList();
    }

    public void ClearAppLogList()
    {
        WLog.ClearLogList();
    }

    /// <summary>
    /// The message log each wireless adapter's driver keeps.
    /// </summary>
    public string GetDriverLogList()
    {
        StringBuilder log = new StringBuilder();
        foreach (AdapterFrame pFrame in m_adapterlist)
        {
            WlAdapterFrame pWlFrame = pFrame as WlAdapterFrame;
            byte[] data = (pWlFrame == null) ? null : pWlFrame.GetWlAdapter().GetVarBytes("msglog", 65536);
            if (data != null)
            {
                log.Append(Encoding.ASCII.GetString(data).TrimEnd('\0'));
            }
        }
        return log.ToString();
    }

    public void ClearDriverLogList()
    {
        foreach (AdapterFrame pFrame in m_adapterlist)
        {
            WlAdapterFrame pWlFrame = pFrame as WlAdapterFrame;
            if (pWlFrame != null)
            {
                pWlFrame.GetWlAdapter().SetVar("msglog", new byte[0]);
            }
        }
    }

    public void SetActiveUser(string pstrActiveUser)
    {
        m_strActiveUser = pstrActiveUser ?? string.Empty;
        WLog.LogWlUsr("Active user is {0}\n", m_strActiveUser);
    }

    public ArrayList GetAdapterObjects()
    {
        return new ArrayList(m_adapterlist);
    }

    public int DoesMWNCPNamespaceExist()
    {
        using (Registry reg = new Registry(NAMESPACE_KEY, KEY_READ))
        {
            return (reg.LastErr == 0) ? 1 : 0;
        }
    }

    public int SetTrayIconVisible(int bVisible)
    {
        return CManagedCongestionServerAppLib.Instance().GetAppParam().SetTrayIconVisible(bVisible);
    }

    /// <summary>
    /// Installs the virtual wireless driver package named by the settings (an INF in the
    /// program's folder), when it is supported and not installed yet, and records it as installed
    /// once the install succeeds.
    /// </summary>
    public unsafe void InstallVirtualDrv()
    {
        AppParam appParam = CManagedCongestionServerAppLib.Instance().GetAppParam();
        if (appParam.IsVirtualWirelessSupported() == 0 || appParam.IsVirtualWirelessInstalled() != 0)
        {
            return;
        }
        string strInf = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appParam.GetVirtualWirelessINF());
        WLog.LogWlUsr("Installing virtual wireless driver {0}\n", strInf);
        int bNeedReboot = 0;
        if (NativeGlobals.DiInstallDriverW(IntPtr.Zero, strInf, 0, &bNeedReboot) == 0)
        {
            WLog.LogWlErr("Unable to install the virtual wireless driver {0} ({1})\n", strInf, System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            return;
        }
        appParam.SetVirtualWirelessInstalled();
    }
}
