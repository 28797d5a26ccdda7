/*
 * Keeps a list of adapter frames and answers queries over its wireless entries: whether any link
 * is up, lookup by instance number, LOM state and sync checks, and which adapter feeds
 * fast-connect data. Every such query walks m_adapterlist in order and filters by GetAdapterType
 * before treating an entry as a WlAdapterFrame, so answers reflect whatever the list holds at call
 * time. The class also edits registry keys for a control panel namespace entry and stored session
 * credentials, and raises rule-edit events through remoting. It holds a native device notification
 * handle that Dispose unregisters. Deriving from MarshalByRefObject lets callers in other app
 * domains use it by reference.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using WLRemoting;
using commonlib;

public class CManagedMainFrameBase : MarshalByRefObject, IDisposable
{
    /// <summary>
    /// Standard Windows access mask for full rights on a registry key; used both to open keys and
    /// to create subkeys.
    /// </summary>
    private const uint KEY_ALL_ACCESS = 0xF003F;
    /// <summary>
    /// Predefined HKEY_LOCAL_MACHINE handle. The unchecked cast is needed because 0x80000002
    /// exceeds int.MaxValue; the negative int is then sign-extended by the IntPtr constructor.
    /// </summary>
    private static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(unchecked((int)0x80000002));

    /// <summary>
    /// Starts with no device notification, no pending reboot and no ACM notifier. The admin flag is
    /// marked as not yet determined (m_bCurrUserAdminSet = 0). The int flags use 0 for false and
    /// nonzero for true.
    /// </summary>
    public unsafe CManagedMainFrameBase()
    {
        this.m_hDevNotify = null;
        this.m_bRebootRequired = 0;
        this.m_pACMNotifications = null;
        this.m_bCurrUserAdmin = 0;
        this.m_bCurrUserAdminSet = 0;
    }

    private void DisposeManaged()
    {
        ReleaseDeviceNotification();
    }

    /// <summary>
    /// Unregisters only when a handle is held and then nulls the field, so a second call does
    /// nothing.
    /// </summary>
    private unsafe void ReleaseDeviceNotification()
    {
        void* hDevNotify = this.m_hDevNotify;
        if (hDevNotify != null)
        {
            NativeGlobals.UnregisterDeviceNotification(hDevNotify);
            this.m_hDevNotify = null;
        }
    }

    /// <summary>
    /// Returns the cached flag only; read it together with IsCurrentUserAdminSet to know whether
    /// the value has been determined.
    /// </summary>
    public int IsCurrentUserAnAdmin()
    {
        return m_bCurrUserAdmin;
    }

    public int IsCurrentUserAdminSet()
    {
        return m_bCurrUserAdminSet;
    }

    /// <summary>
    /// A nonzero bAdd creates the GUID subkey under the HKLM control panel NameSpace key; zero
    /// deletes it.
    /// </summary>
    public unsafe void MWNCPNamespace(int bAdd)
    {
        using (Registry wreg = new Registry((void*)HKEY_LOCAL_MACHINE, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\explorer\\ControlPanel\\NameSpace", KEY_ALL_ACCESS))
        {
            if (bAdd != 0)
            {
                wreg.Create("{1FA9085F-25A2-489B-85D4-86326EEDCD87}", KEY_ALL_ACCESS);
            }
            else
            {
                wreg.Delete("{1FA9085F-25A2-489B-85D4-86326EEDCD87}");
            }
        }
    }

    /// <summary>
    /// Returns 1 at the first wireless frame whose link is up. Returns 0 for an empty list or when
    /// none is up. The &amp;&amp; ensures the cast happens only after the type check.
    /// </summary>
    public int IsWirelessLinkUp()
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS
                && (pFrame as WlAdapterFrame).IsLinkUp() != 0)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// A nonzero argument raises a rule-edit-started event and zero raises rule-edit-ended; both
    /// are sent with an empty name string.
    /// </summary>
    public void RuleEditInProgress(int bIncrement)
    {
        WLog.LogWlDbg("RuleEditInProgress with bIncrement set to {0}\n", bIncrement);

        WLRemoting.RemoteEventMgr.ConnectionMgrEvent("", (bIncrement != 0) ? CONNECTION_MANAGER_EVENT_TYPE.H_EVENT_MGR_RULE_EDIT_STARTED : CONNECTION_MANAGER_EVENT_TYPE.H_EVENT_MGR_RULE_EDIT_ENDED);
    }

    /// <summary>
    /// Returns the first wireless frame whose GetInstance equals the argument, or null if there is
    /// none.
    /// </summary>
    public WlAdapterFrame GetPhysicalWlAdapter(uint nVirtualInstance)
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS)
            {
                WlAdapterFrame pWlFrame = pFrame as WlAdapterFrame;
                if (pWlFrame.GetInstance() == nVirtualInstance)
                {
                    return pWlFrame;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first wireless frame whose GetInstance equals nPhysicalInstance, or null.
    /// </summary>
    public WlAdapterFrame GetPhysicalWlInstanceAdapter(uint nPhysicalInstance)
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS)
            {
                WlAdapterFrame pWlFrame = pFrame as WlAdapterFrame;
                if (pWlFrame.GetInstance() == nPhysicalInstance)
                {
                    return pWlFrame;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Deletes the three stored auth values under appRegPath in g_hRegRoot, then clears the
    /// just-installed marker through appParam while the key is still open.
    /// </summary>
    protected unsafe void ClearSessionInfo(AppParam appParam, string appRegPath)
    {
        WLog.LogWlDbg("Clearing the session info\n");
        using (Registry wreg = new Registry(NativeGlobals.g_hRegRoot, appRegPath, KEY_ALL_ACCESS))
        {
            wreg.Delete("AuthDom");
            wreg.Delete("AuthUser");
            wreg.Delete("AuthPass");
            appParam.DeleteJustInstalled();
        }
    }

    /// <summary>
    /// Opens a temporary adapter object by name and disposes it on exit. Returns 0 if Open fails;
    /// otherwise returns the adapter's own IsBroadcomAdapter result.
    /// </summary>
    protected unsafe int IsDeviceBroadcom(char* AdapterName, int bVirtual)
    {
        using (var pAdapter = new WlVAdapter(new string(AdapterName)))
        {
            if (pAdapter.Open() == 0)
            {
                return 0;
            }
            return pAdapter.IsBroadcomAdapter();
        }
    }

    /// <summary>
    /// g_cEndSessionNestLevel is global and is not decremented here. Only the first call logs as
    /// executing, and every later call logs that it is ignored.
    /// </summary>
    protected void EndSessionImpl()
    {
        WLog.LogWlDbg("EndSessionImpl\n");

        ++NativeGlobals.g_cEndSessionNestLevel;
        if (NativeGlobals.g_cEndSessionNestLevel == 1)
        {
            WLog.LogWlDbg("Executing EndSession request\n");
        }
        else
        {
            WLog.LogWlDbg("All EndSession cleanup already performed, ignoring this request\n");
        }
    }

    protected int IsLOMEnabledForAnyWlAdapter()
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS)
            {
                WlAdapterFrame wlDev = pFrame as WlAdapterFrame;
                if (wlDev.IsLOMEnabled() != 0)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Applies bEnable to every wireless frame, not just the first.
    /// </summary>
    protected void SetLOMForAllWlAdapters(int bEnable)
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS)
            {
                WlAdapterFrame wlDev = pFrame as WlAdapterFrame;
                wlDev.SetLOM(bEnable);
            }
        }
    }

    /// <summary>
    /// Compares raw ints. Example: with bNewValue 1 and adapters reporting 1 and 0, it returns 0.
    /// With no wireless adapters it returns 1.
    /// </summary>
    protected int IsLOMInSyncForWlAdapters(int bNewValue)
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS)
            {
                WlAdapterFrame wlDev = pFrame as WlAdapterFrame;
                if (wlDev.IsLOMEnabled() != bNewValue)
                {
                    return 0;
                }
            }
        }
        return 1;
    }

    protected int IsCurrUserAnAdmin(int bRetryOnFail)
    {
        return 0;
    }

    /// <summary>
    /// Copies the name and description of only the first wireless frame into appParam. If there is
    /// no wireless frame, appParam is left unchanged.
    /// </summary>
    protected void SetupFastConnectForResume(AppParam appParam)
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS)
            {
                appParam.SetWlAdapterName(pFrame.m_strAdapterName);
                appParam.SetWlAdapterDescription(pFrame.GetDescription());
                break;
            }
        }
    }

    /// <summary>
    /// Only the first wireless frame is examined: its fast-connect info is refreshed if its link is
    /// up. The loop breaks either way.
    /// </summary>
    protected void UpdateFastConnectInfo()
    {
        for (int i = 0; i < this.m_adapterlist.Count; ++i)
        {
            AdapterFrame pFrame = this.m_adapterlist[i];
            if (pFrame.GetAdapterType() == ADAPTER_TYPE.ADAPTER_TYPE_WIRELESS)
            {
                WlAdapterFrame pWlFrame = pFrame as WlAdapterFrame;
                if (pWlFrame != null
                    && pWlFrame.IsLinkUp() != 0)
                {
                    pWlFrame.UpdateFastConnectInfo();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Both paths end by releasing the device notification; the managed path goes through
    /// DisposeManaged.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            DisposeManaged();
        }
        else
        {
            ReleaseDeviceNotification();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Callback types for telling a listener that a frame was added, removed, or that all frames
    /// were removed. Callers assign the public delegate fields below.
    /// </summary>
    public delegate void AddAdapterObj(AdapterFrame pFrame);
    public delegate void RemoveAdapterObj(AdapterFrame pFrame);
    public delegate void RemoveAllAdapterObj();

    public AddAdapterObj m_pAddAdapterObj;
    public RemoveAdapterObj m_pRemoveAdapterObj;
    public RemoveAllAdapterObj m_pRemoveAllAdapterObj;
    /// <summary>
    /// Native device notification handle; null means none is registered.
    /// </summary>
    protected unsafe void* m_hDevNotify;
    protected int m_bRebootRequired;
    /// <summary>
    /// Holds frames of all adapter types; wireless entries are recognized by GetAdapterType and
    /// cast to WlAdapterFrame.
    /// </summary>
    protected readonly List<AdapterFrame> m_adapterlist = new List<AdapterFrame>();
    protected WlVBase m_pACMNotifications;
    protected int m_bCurrUserAdmin;
    protected int m_bCurrUserAdminSet;

    protected System.Threading.Timer m_AdapterRetryTimer;
}
