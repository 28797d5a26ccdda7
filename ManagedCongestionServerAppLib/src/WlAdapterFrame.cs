/*
 * Adds RF features to the wireless frame. After the base Initialize succeeds, and only when
 * AppParam reports RF support, it reads congestion-stats support from the driver, then the RF
 * thresholds and the RFID and recommended-channel flags from settings, and applies the RFID mode.
 * The RF query methods forward to the plain adapter. Disposal frees the native interference-source
 * record first, then runs the base chain, whose Cleanup calls the overridden StopMonitor, so the
 * RFID auto timer stops too.
 */
using commonlib;
using ManagedCongestionServerAppLib;
using System;
using System.Threading;

public partial class WlAdapterFrame : CWlAdapterFrameBase
{
    protected uint m_dwRFNumSecs;
    protected int m_iIBSSHiThreshold;
    protected int m_iIBSSMedThreshold;
    protected int m_iOBSSHiThreshold;
    protected int m_iOBSSMedThreshold;
    protected int m_iInterferenceHiThreshold;
    protected int m_iInterferenceMedThreshold;

    // Congestion Management
    protected int m_bCongestionSupported;

    // RFID
    protected int m_bIsRFIDSupported;
    protected int m_bIsRFIDAutoSupported;
    /// <summary>
    /// Native memory released with Module1.delete in Cleanup, which nulls the field so a second
    /// Dispose does not free it twice.
    /// </summary>
    protected unsafe interference_source_rep_t* m_intSource;

    // Recommended channel
    protected int m_bIsRFRecommendedChannelSupported;

    /// <summary>
    /// Stopped and disposed in StopMonitor after the base call, outside the frame lock;
    /// OnRFIDAutoTimer takes no lock.
    /// </summary>
    private Timer m_RFIDAutoTimer;

    public static void OnRFIDAutoTimer(Object source)
    {
        WlAdapterFrame adf = (WlAdapterFrame)source;

        adf.UpdateRFIDAuto();
    }

    new public int Initialize()
    {
        int ret = base.Initialize();

        // ret is 1 only when the base opened the adapter and started monitoring; any other value
        // is returned without touching the RF fields, which then stay 0.
        if (ret == 1)
        {
            unsafe
            {
                try
                {
                    if (CManagedCongestionServerAppLib.Instance().GetAppParam().IsRFSupported() != 0)
                    {
                        // Read from the driver rather than from settings;
                        // IsRFDriverChangeChannelSupported reports 0 unless this is nonzero.
                        m_bCongestionSupported = IsCongStatsSupported();

                        m_dwRFNumSecs = CManagedCongestionServerAppLib.Instance().GetAppParam().GetRFNumSecs(30);
                        m_iIBSSHiThreshold = (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetRFIBSSHiThreshold(25);
                        m_iIBSSMedThreshold = (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetRFIBSSMedThreshold(15);
                        m_iOBSSHiThreshold = (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetRFOBSSHiThreshold(25);
                        m_iOBSSMedThreshold = (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetRFOBSSMedThreshold(12);
                        m_iInterferenceHiThreshold = (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetRFInterferenceHiThreshold(10);
                        m_iInterferenceMedThreshold = (int)CManagedCongestionServerAppLib.Instance().GetAppParam().GetRFInterferenceMedThreshold(5);
                        m_bIsRFIDSupported = CManagedCongestionServerAppLib.Instance().GetAppParam().IsRFIDSupported();
                        m_bIsRFIDAutoSupported = CManagedCongestionServerAppLib.Instance().GetAppParam().IsRFIDAutoSupported();
                        m_bIsRFRecommendedChannelSupported = CManagedCongestionServerAppLib.Instance().GetAppParam().IsRFRecommendedChannelSupported();

                        SetRFIDMode();
                    }
                }
                catch (Exception)
                {
                    // A failure here closes both adapters and returns 0 even though the base
                    // Initialize succeeded.
                    WLog.LogWlDbg("CWlAdapterFrameBase CUserException caught for {0}\n", m_strAdapterName);
                    m_pWlAdapter.Close();
                    m_pImpWlAdapter.Close();
                    return 0;
                }
            }
            return 1;
        }

        return ret;
    }

    public int IsCongestionStatsSupported()
    {
        return m_bCongestionSupported;
    }

    new protected virtual void DestroyFrame()
    {
        DoCleanup();
    }


    protected override void StartMonitor()
    {
        base.StartMonitor();
    }

    protected override void StopMonitor()
    {
        //Delete the timers if any
        base.StopMonitor();

        // Handled after the base call, which has already released the frame lock.
        if (m_RFIDAutoTimer != null)
        {
            m_RFIDAutoTimer.Change(Timeout.Infinite, Timeout.Infinite);
            m_RFIDAutoTimer.Dispose();
            m_RFIDAutoTimer = null;
        }
    }

    protected override void DoCleanup()
    {
        // The adapters close first, then every timer stops, the RFID auto timer included.
        base.DoCleanup();
        StopMonitor();
    }

    // DEVICE INFORMATION

    protected int IsCongStatsSupported()
    {
        return m_pWlAdapter.IsCongestionStatsSupported();
    }

    public int IsRFDriverChangeChannelSupported()
    {
        int bRC = 0;

        //must first make sure driver says this adapter's driver supports congestion stats.
        //we do this because looking at the registry for the key may not work as expected on Win 7
        //because of the name-less NIC GUIDs.  
        if (m_bCongestionSupported != 0)
        {
            // With congestion stats unsupported, or before Initialize sets the flag, the result is
            // 0 without asking the driver; only when the flag is nonzero is channel-change support
            // read.
            bRC = m_pWlAdapter.IsCongestionStatsChannelChangeSupported();
        }

        return bRC;
    }

    public int IsRFAPChangeChannelSupported()
    {
        return m_pWlAdapter.IsAPChannelChangeSupported();
    }

    public int GetMinPowerConsumption()
    {
        return (int)m_pWlAdapter.GetMinPowerConsumption();
    }

    public int SetMinPowerConsumption(int mpc)
    {
        return m_pWlAdapter.SetMinPowerConsumption((uint)mpc);
    }

    public int RFIDScan()
    {
        return m_pWlAdapter.RFIDScan();
    }

    public int RFIDAbortScan()
    {
        return m_pWlAdapter.RFIDAbortScan();
    }

    public WLRemoting.RFIDScanData GetRFIDScanResults()
    {
        unsafe
        {
            WLRemoting.RFIDScanData scanData;
            Managedinterference_source_rep_t pIntSource = null;
            pIntSource = new Managedinterference_source_rep_t();
            // A zero result returns null instead of a scan record; otherwise flags, source and
            // timestamp are each cast to int.
            if (m_pWlAdapter.GetRFIDScanResults(ref pIntSource) != 0)
            {
                scanData = new WLRemoting.RFIDScanData();
                scanData.iFlags = (int)pIntSource.flags;
                scanData.iSource = (int)pIntSource.source;
                scanData.iTimestamp = (int)pIntSource.timestamp;
                return scanData;
            }
        }

        return null;
    }

    public int IsRFIDSupported()
    {
        return m_bIsRFIDSupported;
    }

    public int IsRFIDAutoSupported()
    {
        return m_bIsRFIDAutoSupported;
    }

    public int RFIDSetMode(int bAuto)
    {
        unsafe
        {
            // The mode is stored in AppParam and then SetRFIDMode is called; OnSetRFIDMode does
            // the same steps, and both return 1 whenever these calls return normally.
            CManagedCongestionServerAppLib.Instance().GetAppParam().SetRFIDAutoInt(bAuto);

            SetRFIDMode();

            return 1;
        }
    }

    public int IsRFRecommendedChannelSupported()
    {
        return m_bIsRFRecommendedChannelSupported;
    }

    protected int OnSetRFIDMode(int bAuto)
    {
        unsafe
        {
            CManagedCongestionServerAppLib.Instance().GetAppParam().SetRFIDAutoInt(bAuto);

            SetRFIDMode();

            return 1;
        }
    }

    #region IDisposable Members
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                WLog.LogWlDbg("~WlAdapterFrame\n");
                // This class's own Cleanup frees the native memory first; base.Dispose then runs
                // the base Cleanup, which stops every timer through the StopMonitor override and
                // disposes the adapters.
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

    /// <summary>
    /// The new modifier hides the base Cleanup, so calls through a CWlAdapterFrameBase reference,
    /// its Dispose included, run the base version and not this one.
    /// </summary>
    protected new void Cleanup()
    {
        unsafe
        {
            interference_source_rep_t* pIntSource = m_intSource;
            if (pIntSource != null)
            {
                Module1.delete(pIntSource);
                m_intSource = null;
            }
        }
    }
    #endregion
}
