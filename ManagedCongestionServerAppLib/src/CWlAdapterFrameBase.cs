/*
 * Wraps one wireless adapter through two WlVAdapter objects opened on the same name. A plain one
 * serves most queries, scans and settings. An impersonated one opens only while a user is logged
 * on and serves connects and profile lists. Initialize opens the adapters, may start a
 * fast-connect poll, applies AP/STA mode and country settings, and starts the monitor timers,
 * whose open timer reopens adapters that have closed. The open and fast-connect callbacks and
 * StopMonitor all lock the frame object, so a running callback finishes before Cleanup, which
 * stops the monitor first, disposes the adapters.
 */
using commonlib;
using System;
using System.Threading;
using ManagedCongestionServerAppLib;
using System.Collections.Generic;

/// <summary>
/// server side
/// </summary>
public partial class CWlAdapterFrameBase : AdapterFrame
{
    protected WlVAdapter m_pWlAdapter; //a WlAdapter which is impersonated (requires loggon)
    /// <summary>
    /// The impersonated adapter: opened through OpenImpersonatedAdapter only while IsUserLoggonOn
    /// returns nonzero, and used by Connect and GetPreferredNetworks.
    /// </summary>
    protected WlVAdapter m_pImpWlAdapter;
    /// <summary>
    /// Stays UInt32.MaxValue until Initialize gets past StartMonitor and reads the driver instance,
    /// so GetInstance returns MaxValue for a frame never initialized or one that stopped before
    /// that step.
    /// </summary>
    protected uint m_dwDriverInstance;
    protected uint m_dwPreferredSSIDWaitTime;
    protected int m_bTraceIHVNotification;
    protected int m_bEnableFastConn;
    protected unsafe FAST_CONNECT_NETWORK_INFO_DATA* m_fastConnectInfo;
    protected int m_bAuthenticating;


    private Timer m_waitForPreferredSSIDTimerID;
    private Timer m_OpenTimer;
    private Timer m_DriverLogTimer;

    protected static readonly List<string> s_AdapterList = new List<string>();

    public unsafe CWlAdapterFrameBase(string strAdapterName,
                           CManagedMainFrame pMainFrame,
                           char* strDescription,
                           int/*BOOL*/ bEnableFastConn)
        : base(strAdapterName, pMainFrame)
    {
        // If either WlVAdapter constructor or a description copy throws, success stays false and
        // the finally runs the base Dispose(true), which only logs, before the exception leaves
        // the constructor.
        bool success = false;
        try
        {
            m_pWlAdapter = new WlVAdapter(strAdapterName);
            // The description is read from a null-terminated native character pointer and copied
            // into each adapter's info.
            m_pWlAdapter.GetInfo().strDescription = new string(strDescription);
            // The plain adapter doubles as the base class's adapter, so GetDescription and
            // GetAdapterType read it.
            m_pAdapterBase = m_pWlAdapter;

            m_pImpWlAdapter = new WlVAdapter(strAdapterName);
            m_pImpWlAdapter.GetInfo().strDescription = new string(strDescription);

            m_OpenTimer = null;
            m_DriverLogTimer = null;
            m_dwDriverInstance = UInt32.MaxValue;
            m_bTraceIHVNotification = 0;
            m_waitForPreferredSSIDTimerID = null;
            m_bEnableFastConn = bEnableFastConn;
            m_bAuthenticating = 0;

            success = true;
        }
        finally
        {
            if (!success)
                base.Dispose(true);
        }
    }

    protected void Cleanup()
    {
        // Timers stop first, under the frame lock, so no open or fast-connect callback can touch
        // the adapters disposed below; StopMonitor is virtual, so a derived frame's extra timers
        // stop here too.
        StopMonitor();

        if (m_pImpWlAdapter != null)
        {
            IDisposable p = m_pImpWlAdapter;
            if (p != null)
            {
                p.Dispose();
            }
            m_pImpWlAdapter = null;
        }

        if (m_pWlAdapter != null)
        {
            IDisposable p = m_pWlAdapter;
            if (p != null)
            {
                p.Dispose();
            }
            m_pWlAdapter = null;
            // Cleared together with the plain adapter because both fields hold the same object;
            // members that read either field must not run after this.
            m_pAdapterBase = null;
        }
    }

    new public virtual void DestroyFrame()
    {
        // Dispatches to the virtual DoCleanup, which at this level closes both adapters without
        // disposing them.
        DoCleanup();
    }

    public virtual void PostNcDestroy()
    {
        WLog.LogWlDbg("CWlAdapterFrameBase PostNcDestroy\n");
        // Runs the public Dispose, which calls the most derived Dispose(true) override.
        IDisposable d = this;
        if (d != null)
        {
            d.Dispose();
        }
    }


    public new int Initialize()
    {
        // The new modifier hides the base Initialize, so a caller holding an AdapterFrame
        // reference gets the base version, which returns 1 and does none of this.
        if (base.Initialize() == -1)
            return 0;

        unsafe
        {
            try
            {
                // A failed open of the plain adapter ends initialization with 0 before any timer
                // starts; a failure of the impersonated adapter below is only logged, and the open
                // timer tries it again once a user is logged on.
                if (m_pWlAdapter.Open() == 0)
                {
                    return 0;
                }
                
                if (OpenImpersonatedAdapter() == 0)
                {
                    WLog.LogWlDbg("Unable to open impersonated adapter\n");
                }

                if (m_bEnableFastConn != 0)
                {
                    WLog.LogWlDbg("Attempting to fast connect.\n");
                    // Fires every 100 ms starting after 100 ms; the start tick recorded next
                    // bounds how long the poll waits for a preferred SSID.
                    m_waitForPreferredSSIDTimerID = new Timer(OnWaitForPreferredSSIDTimerID,
                                                              this,
                                                              100,
                                                              100);
                    m_dwPreferredSSIDWaitTime = Module1.GetTickCount();
                }

                if (CManagedCongestionServerAppLib.Instance().GetAppParam().IsVirtualWirelessSupported() != 0)
                {
                    m_pWlAdapter.SetAPSTAMode(1);
                }

                SetCountryIfRequired();

                StartMonitor();

                m_dwDriverInstance = m_pWlAdapter.GetInstance();

                //load app configuration
                AppParam pAppParam = CManagedCongestionServerAppLib.Instance().GetAppParam();
                m_bTraceIHVNotification = pAppParam.TraceIHVNotification();
            }
            catch (Exception)
            {
                // Any exception from the steps above closes both adapters and returns 0.
                WLog.LogWlDbg("CWlAdapterFrameBase CUserException caught for {0}\n", m_strAdapterName);
                m_pWlAdapter.Close();
                m_pImpWlAdapter.Close();
                return 0;
            }
        }

        return 1;
    }

    public uint GetInstance()
    {
        return m_dwDriverInstance;
    }

    public WlVAdapter GetWlAdapter()
    {
        return m_pWlAdapter;
    }

    //Timers to monitor for state changes

    public static void OnWaitForPreferredSSIDTimerID(Object source)
    {
        CWlAdapterFrameBase adf = (CWlAdapterFrameBase)source;
        // One callback at a time: one that overlapped a connect, or came after StopMonitor,
        // finds the timer gone and does nothing.
        lock (adf)
        {
            if (adf.m_waitForPreferredSSIDTimerID == null)
            {
                return;
            }
            string ssid = string.Empty;
            // With a preferred SSID, the plain adapter is told to connect with an empty second
            // argument and 0, and the timer is then removed, so the connect is attempted once.
            adf.m_pWlAdapter.GetPreferredSSID(ref ssid);

            if (!String.IsNullOrEmpty(ssid))
            {
                // only connect to an unsecured AP
                WLog.LogWlDbg("Fast connect to {0}\n", ssid);
                adf.m_pWlAdapter.Connect(ssid, "", 0);
            }
            else if (Module1.GetTickCount() - adf.m_dwPreferredSSIDWaitTime <= 2000)
            {
                // Still inside the wait window, so the poll keeps firing. With a start tick of
                // 10000, a tick of 11500 gives a gap of 1500, which is at most 2000, and returns
                // here; at 12100 the gap is 2100, and the timer is removed below without
                // connecting.
                return;
            }

            // Change stops further ticks before Dispose, and nulling the field makes any callback
            // already queued return at the check above.
            adf.m_waitForPreferredSSIDTimerID.Change(Timeout.Infinite, Timeout.Infinite);
            adf.m_waitForPreferredSSIDTimerID.Dispose();
            adf.m_waitForPreferredSSIDTimerID = null;
        }
    }
    public static void OnOpenTimer(Object source)
    {
        CWlAdapterFrameBase adf = (CWlAdapterFrameBase)source;

        // A callback that comes after StopMonitor finds the timer gone and leaves the adapters
        // alone; one that is running holds StopMonitor, and so Cleanup, until it ends.
        lock (adf)
        {
            if (adf.m_OpenTimer == null)
            {
                return;
            }

            // Reopens the plain adapter if it has closed; if the reopen fails, the tick ends
            // there, so the impersonated adapter is tried only while the plain one is open.
            if (0 == adf.m_pWlAdapter.IsOpen())
            {
                WLog.LogWlDbg("CWlAdapterFrameBase::OnTimer ({0}) adapter {1} is closed... Attempting to open...\n", 
                    "OnOpenTimer", 
                    adf.m_pWlAdapter.GetInfo().strName);

                //If the adapter is closed on the WlanHandler side and we open it, it's no longer closed
                adf.m_pWlAdapter.Open();

                if (0 == adf.m_pWlAdapter.IsOpen())
                {
                    WLog.LogWlDbg("Open failed on {0}...\n", adf.m_pWlAdapter.GetInfo().strName);
                    return;
                }
                else
                {
                    WLog.LogWlDbg("Open succeeded on {0}...\n", adf.m_pWlAdapter.GetInfo().strName);
                }
            }

            // The impersonated adapter is opened only when it is closed and a user is logged on;
            // OpenImpersonatedAdapter checks the logon again and returns nonzero on success.
            if (0 == adf.m_pImpWlAdapter.IsOpen() &&
                adf.IsUserLoggonOn() != 0 &&
                0 != adf.OpenImpersonatedAdapter())
            {
                WLog.LogWlDbg("Open succeeded on impersonated {0}...\n", adf.m_pImpWlAdapter.GetInfo().strName);
            }
        }
    }

    public static void OnDriverLogTimer(Object source)
    {
        // Beyond the cast it does nothing, so the driver log timer's ticks have no effect.
        CWlAdapterFrameBase adf = (CWlAdapterFrameBase)source;
    }

    protected override void StartMonitor()
    {
        // The null check means a repeated StartMonitor adds no second open timer; the timer then
        // ticks every second.
        if (m_OpenTimer == null)
        {
            m_OpenTimer = new Timer(OnOpenTimer,
                  this,
                  1000, //start at 1 second
                  1000);
        }

        // The driver log timer is created only while driver logging is enabled; its delay and
        // period both come from GetDriverLogUpdateTimer, cast to int.
        if (CManagedCongestionServerAppLib.Instance().GetAppParam().IsDriverLoggingEnabled() != 0 &&
            m_DriverLogTimer == null)
        {
            m_DriverLogTimer = new Timer(OnDriverLogTimer,
                  this,
                  (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetDriverLogUpdateTimer(),
                  (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetDriverLogUpdateTimer());
        }
    }

    protected override void StopMonitor()
    {
        // Taken by the timer callbacks too, so none is running once the timers are gone.
        lock (this)
        {
            if (m_OpenTimer != null)
            {
                // The timer is stopped, disposed and dropped; StartMonitor makes a new one.
                m_OpenTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_OpenTimer.Dispose();
                m_OpenTimer = null;
            }

            if (m_DriverLogTimer != null)
            {
                m_DriverLogTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_DriverLogTimer.Dispose();
                m_DriverLogTimer = null;
            }

            // A fast connect still waiting for its SSID stops with the frame.
            if (m_waitForPreferredSSIDTimerID != null)
            {
                // Nulling the field makes a callback queued before this return at its first check.
                m_waitForPreferredSSIDTimerID.Dispose();
                m_waitForPreferredSSIDTimerID = null;
            }
        }
    }

    protected override void DoCleanup()
    {
        // Closes without disposing, so the same adapter objects can be opened again later.
        m_pWlAdapter.Close();
        m_pImpWlAdapter.Close();

    }

    //Returns TRUE on success; the impersonated adapter opens only while a user is logged on
    protected int OpenImpersonatedAdapter()
    {
        // With no user logged on, callers get 0 without the adapter being touched; otherwise the
        // adapter's Open result is returned as is.
        return (IsUserLoggonOn() != 0) ? m_pImpWlAdapter.Open() : 0;
    }


    protected void SetCountryIfRequired()
    {
        // Only the plain country setting is applied here: enhanced disabled with plain enabled
        // calls SetCountryOrg, while enhanced enabled, or both disabled, does nothing.
        if (CManagedCongestionServerAppLib.Instance().GetAppParam().IsSetCountryEnhancedEnabled() == 0
            && CManagedCongestionServerAppLib.Instance().GetAppParam().IsSetCountryEnabled() != 0)
        {
            SetCountryOrg();
        }
    }

    protected void SetCountryEnhanced()
    {
    }

    //Sets the enhanced country code in the driver.  Returns TRUE on success, FALSE on failure
    protected int SetCountryEnhancedDriver()
    {
        int bRet = 0;
        WLog.LogWlUsr("Setting enhanced country code\n");
        // The adapter call signals success with 0, which maps to 1 here; any nonzero result maps
        // to 0 and is logged as an error.
        if (m_pWlAdapter.SetEnhancedCountryCode() == 0)
        {
            bRet = 1;
        }
        else
        {
            WLog.LogWlErr("Unable to set enhanced country code\n");
        }

        return bRet;
    }

    // ADAPTER INFORMATION
    public string GetSSID()
    {
        string ssid = null;
        m_pWlAdapter.GetSSID(ref ssid);

        return ssid;
    }


    public int GetRevInfo(WLRemoting.RevInformation pRevInfo)
    {
        CRevInformation pActualRevInfo = null;
        pActualRevInfo = new CRevInformation();

        // The fields are copied whatever the call returns, so on failure the caller gets the
        // values of the freshly made CRevInformation along with the adapter's return code.
        int ret = m_pWlAdapter.GetRevInfo(ref pActualRevInfo);
        pRevInfo.vendorid = pActualRevInfo.vendorid;
        pRevInfo.deviceid = pActualRevInfo.deviceid;
        pRevInfo.radiorev = pActualRevInfo.radiorev;
        pRevInfo.chiprev = pActualRevInfo.chiprev;
        pRevInfo.corerev = pActualRevInfo.corerev;
        pRevInfo.boardid = pActualRevInfo.boardid;
        pRevInfo.boardvendor = pActualRevInfo.boardvendor;
        pRevInfo.boardrev = pActualRevInfo.boardrev;
        pRevInfo.driverrev = pActualRevInfo.driverrev;
        pRevInfo.ucoderev = pActualRevInfo.ucoderev;
        pRevInfo.bus = pActualRevInfo.bus;
        pRevInfo.chipnum = pActualRevInfo.chipnum;
        return ret;
    }

    public int GetBoardDescription(ref string strDescription, UInt16 subvendor, UInt16 subdevice)
    {
        return m_pWlAdapter.GetBoardDescription(ref strDescription, subvendor, subdevice);
    }

    public void GetCountryCode(ref string strCountryCode)
    {
        m_pWlAdapter.GetCountryCode(ref strCountryCode);
    }

	public uint GetBand()
	{
        return m_pWlAdapter.GetBand();
	}

    public void GetBandListString(ref string strBandList)
    {
        m_pWlAdapter.GetBandListString(ref strBandList);
}

    public void GetChannels(WLRemoting.Channels pChannels)
    {
        uint[] channels = null;
        m_pWlAdapter.GetChannels(ref channels);

        int cChannels = channels.Length;

        pChannels.numChannels = (UInt32)cChannels;

        int dwSize = cChannels;

        // numChannels is set even for zero channels, but then pChannels.channels is not assigned
        // and keeps whatever it held.
        if (dwSize > 0)
        {
            pChannels.channels = new uint[dwSize];

            for (int i = 0; i < dwSize; ++i)
            {
                pChannels.channels[i] = channels[i];
            }
        }
    }

    public int[] GetValidChannelsList()
    {
        ushort[] pChannels = null;
        // A zero result gives an empty array rather than null; otherwise each ushort channel is
        // widened to int.
        if (m_pWlAdapter.GetValidChannelsList(ref pChannels) != 0)
        {
            int cChannels = 0;
            cChannels = pChannels.Length;
            int[] managedChannels = new int[cChannels];

            //The ValidChannels we get from the driver contain only b g channels.  If needed, we would have to add the frequency
            //list to add in the a channels.

            for (int i = 0; i < cChannels; ++i)
            {
                managedChannels[i] = pChannels[i];
            }

            return managedChannels;
        }

        return new int[0];
    }

    public string[] GetPreferredNetworks()
    {
        string[] pProfiles = null;
        // The impersonated adapter's list is requested first; when that call returns nonzero, the
        // plain adapter's GetProfileList is called with the same array reference and may replace
        // it.
        if (m_pImpWlAdapter.GetProfileList(ref pProfiles) != 0)
        {
            m_pWlAdapter.GetProfileList(ref pProfiles);
        }
        return pProfiles;
    }

    public string GetDumpInfo()
    {
        string result = m_pWlAdapter.Dump();
        return result;
    }

    public int GetPowerManagementMode()
    {
        return (int)m_pWlAdapter.GetPowerManagementMode();
    }

    public int SetPowerManagementMode(int powerMgtMode)
    {
        return m_pWlAdapter.SetPowerManagementMode((UInt32)powerMgtMode);
    }

    public int IsPhyTypeN()
    {
        return m_pWlAdapter.IsPhyTypeN();
    }

    public int IsIBSS()
    {
        return m_pWlAdapter.IsIBSS();
    }

    public int IsLOMEnabled()
    {
        return m_pWlAdapter.GetAdapterParam().IsLOMEnabled();
    }

    public int IsRadioChangeLOM()
    {
        return m_pWlAdapter.GetAdapterParam().IsRadioChangeLOM();
    }

    protected uint LinkSpeed()
    {
        return m_pWlAdapter.LinkSpeed();
    }

    //Set Power Settings
    public void SetLOM(int bEnable)   //BOOL
    {
        m_pWlAdapter.GetAdapterParam().SetLOM(bEnable);
    }

    public uint SetRadioState(int bEnable,   //BOOL
                              int bLOM)      //BOOL
    {
        return 0;
    }

    public uint SetOidDWORD(uint oid,
                              uint inData)
    {
        return m_pWlAdapter.SetOid(oid,
                                   inData);
    }


    public int Connect(string strProfile)
    {
        // Connects through the impersonated adapter, which is open only after a user logon; the
        // adapter's 0 for success becomes 1, and anything else becomes 0.
        uint bRet = m_pImpWlAdapter.Connect(strProfile, "", 0);
        return (bRet == 0) ? 1 : 0;
    }

    public int Disconnect()
    {
        // Unlike Connect, this goes through the plain adapter; the same 0-to-1 mapping applies.
        uint bRet = m_pWlAdapter.Disconnect();
        return (bRet == 0) ? 1 : 0;
    }

    public string GetConnectedProfile()
    {
        string wcsProfile = null;
        m_pWlAdapter.GetConnectedProfile(ref wcsProfile);

        return wcsProfile;
    }

    protected void ConnectToPhysicalAdapter()
    {
        m_pWlAdapter.ConnectToPhysicalAdapter();
    }

    public uint Scan(string strSSID)
    {
        return m_pWlAdapter.Scan(strSSID);
    }

    public uint Scan()
    {
        return m_pWlAdapter.Scan();
    }

    public uint CustomScan(string strSSID)
    {
        return m_pWlAdapter.CustomScan(strSSID);
    }

    public uint CustomScan()
    {
        return m_pWlAdapter.CustomScan();
    }

    public uint CustomScanChannel(Int32 channel, int dwelltime)
    {
        // The channel is cast to UInt16 in an unchecked context, so out-of-range values wrap:
        // 65537 becomes 1 and -1 becomes 65535.
        return m_pWlAdapter.ScanChannel((UInt16)channel, dwelltime);
    }

    public uint CustomPassiveScan()
    {
        uint ret = 0;
        ushort[] channels = null;
        uint[] managedChannels = null;
        uint size = 0;

        // Channels come back as uint and are narrowed to ushort for the passive scan; with a null
        // or empty list no scan runs and 0 is returned.
        m_pWlAdapter.GetChannels(ref managedChannels);
        if (managedChannels != null)
        {
            size = (uint)managedChannels.Length;

            if (size > 0)
            {
                channels = new ushort[size];

                for (int i = 0; i < size; ++i)
                {
                    channels[i] = (ushort)managedChannels[i];
                }

                //839ms was about 10% slower than 100ms
                ret = m_pWlAdapter.ScanChannel(ref channels, 100);
            }
        }
        return ret;
    }

    protected void UpdateDriverLogs()
    {
    }

    #region IDisposable Members

    /// <summary>
    /// Both branches run Cleanup, which stops the timers and disposes the adapters, and the base
    /// Dispose sits in finally so it runs even if Cleanup throws. This calls this class's own
    /// Cleanup; a derived class that hides it with new is not reached from here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                WLog.LogWlDbg("~CWlAdapterFrameBase\n");
                Cleanup();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            try
            {
                Cleanup();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
    #endregion
}
