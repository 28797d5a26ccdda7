/*
 * Holds process-wide state for the server library: whether it runs as a service, whether the
 * connection manager is available and visible, whether driver enhanced logging is on, and the
 * AppParam settings object that other code reads through GetAppParam. The app-exiting flag is
 * static, so every instance and caller sees the same value. Dispose and the finalizer both end in
 * the virtual ExitInstance, which derived classes override.
 */
using System;
using commonlib;


public partial class  CManagedServerLibBase : IDisposable
{
    /// <summary>
    /// Starts as -1 cast to the enum rather than the enum's zero value.
    /// </summary>
    public static SENS_LOGON_EVENT m_eCachedSensEvent = (SENS_LOGON_EVENT)(-1);
    public static unsafe ATL.CStringW* m_pstrCachedSensUser;

    protected int m_bAlreadyCreated;
    protected int m_bInitSuccess;
    protected unsafe HINSTANCE__* m_hNotifyDll;
    protected unsafe HINSTANCE__* m_hWTSDll;
    protected WLog m_Log;
    protected int m_bIsService;
    protected AppParam m_pAppParam;
    protected int m_bConnMgrAvailable;
    protected int m_bConnMgrUIVisible;
    protected int m_bDriverEnhancedLoggingEnabled;
    /// <summary>
    /// Static, so one value is shared across instances; written by SetAppIsExiting and read by
    /// IsAppExiting.
    /// </summary>
    protected static int m_bAppIsExiting;


    ~CManagedServerLibBase()
    {
        Dispose(false);
    }

    protected virtual void ExitInstance()
    {
        WLog.LogWlDbg("ExitInstance start\n");
        WLog.LogWlDbg("ExitInstance done\n");
    }

    public int RegisterFUSNotifications()
    {
        return 1;
    }

    public int IsRunningAsService()
    {
        return m_bIsService;
    }

    public AppParam GetAppParam()
    {
        return m_pAppParam;
    }

    public static void SetAppIsExiting(int bAppIsExiting)
    {
        m_bAppIsExiting = bAppIsExiting;
    }

    public static int IsAppExiting()
    {
        return m_bAppIsExiting;
    }

    public int IsConnectionMgrAvailable()
    {
        return m_bConnMgrAvailable;
    }

    public int IsConnectionMgrUIVisible()
    {
        return m_bConnMgrUIVisible;
    }

    public int IsDriverEnhancedLoggingEnabled()
    {
        return m_bDriverEnhancedLoggingEnabled;
    }

    protected void LoadAndRegisterLogonEvents()
    {
    }

    protected void UnLoadAndRemoveLogonEvents()
    {
    }

    protected void UnRegisterFUSNotifications()
    {
    }

    protected void InitializeDriverLogging()
    {
        // The enhanced flag is copied only when driver logging is on; otherwise it keeps its
        // earlier value, 0 for a new object, so IsDriverEnhancedLoggingEnabled reports 0.
        if (m_pAppParam.IsDriverLoggingEnabled() != 0)
        {
            m_bDriverEnhancedLoggingEnabled = m_pAppParam.IsDriverEnhancedLoggingEnabled();
        }
    }

 
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.ExitInstance();
        }
        else
        {
            this.ExitInstance();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
 
}
