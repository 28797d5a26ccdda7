using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using System.Runtime.Remoting;
using System.Security;

using WLRemoting;
using commonlib;

namespace ManagedRFAPILib
{
    public partial class RFAware
    {
        #region Variables

        private IWlAdapterObject m_pWlAdapter;                                       // Adapter object that can be used to get the Rf info
        private AppParam         m_pAppParam;                                        // AppParam Object to get App Info
        private IServerAppObject m_pServerApp;                                       // Server Object to get Adapter Object
        private ArrayList        m_pAdapterList;                                     // ArrayList of Adapter Objects

        /// <summary>
        /// Created lazily by Instance() and shared with the static timer handler, which reaches the
        /// object only through it.
        /// </summary>
        static RFAware           m_RFAwareInstance;                                  // Singleton of RF Aware

        private int              m_iOrigPM;                                          // Original Power Management Value
        private int              m_iOrigMPC;                                         // Original Min Power Consumption Value
        private int              m_iMoveToChannel;                                   // The channel to move to
        public  int              m_nRetryCount;                                      // How many times we've retried changing the channel.

        public System.Timers.Timer m_ChangeChannelTimer;
        #endregion

        #region Private Constructor

        /*************************************************************************
         * Function Name  : RFAware
         * Parameter      : none
         * Return type    : none 
         * Description    : Private constructor used to initialize the variables of
         *                  RF Aware
         *************************************************************************/
        private RFAware()
        {
            m_iOrigPM = 0;
            m_iOrigMPC = 0;

            m_iMoveToChannel = 0;

            // Application settings are loaded first because the retry limit, scan timers and
            // channel-change switch are all read from here.
            m_pAppParam = new AppParam(GetAppRegPath());

            // Connect to Congestion Server
            m_pWlAdapter = MGMTServer.connect();
            m_pServerApp = MGMTServer.connectToServerApp();
            // One tray frame is fetched per adapter object the server returns; an empty list skips
            // the loop.
            m_pAdapterList = m_pServerApp.GetAdapterObjects();

            for (int i = 0; i < m_pAdapterList.Count; i++)
            {
                IAdapterObject pAdapterObject = (IAdapterObject)m_pAdapterList[i];
                GetTrayFrame(pAdapterObject);
            }

            // RFID Scand on first connect
            m_pWlAdapter.RFIDScan();

            InitiateScan();

            m_ChangeChannelTimer = new System.Timers.Timer();
            // The handler is static and resolves the object through Instance(), so it always acts
            // on the singleton.
            m_ChangeChannelTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnRetryChannelChange);

            // 1 second timer
            m_ChangeChannelTimer.Interval = 1000;
            // AutoReset is off, so each Enabled = true gives exactly one tick one second later; a
            // retry that fails rearms the timer itself.
            m_ChangeChannelTimer.AutoReset = false;
            m_ChangeChannelTimer.Enabled = false;
            // The count starts at zero so the first retry is counted as 1 against the configured
            // limit.
            m_nRetryCount = 0;
        }

        #endregion

        #region Public methods

        /*****************************************************************
         * Function Name  : Instance
         * Parameter      : none
         * Return type    : RFAware
         * Description    : Function to return the instance of the RFAware. 
         *                  If not already created a new object will be created.
         *****************************************************************/
        public static RFAware Instance()
        {
            // Not locked, so two threads calling this at the same time could each build an
            // instance and open their own server connections.
            if (m_RFAwareInstance == null)
            {
                m_RFAwareInstance = new RFAware();
            }
            return m_RFAwareInstance;
        }

        /***************************************
         * Initiate RFID scan
         ***************************************/
        public void InitiateRFIDScan()
        {
            m_pWlAdapter.RFIDScan();
        }

        /***************************************
         * Initiate scan
         ***************************************/
        public void InitiateScan()
        {
            // If radio is on, do a scan
            if (0 != m_pWlAdapter.IsRadioEnabled())
            {
                // Scan with specified parameters so that current BSS stations are not removed from the list
                m_pWlAdapter.CustomPassiveScan();
            }
        }

        #region Power Saving Methods

        /******************************************************** 
         * Clears all the stored power save data
         * This function will also set the values to passive 
         * power so that accurate data can be fetched
         * Function is called by the auto application when the 
         * power state goes to DC. At such cases the data 
         * returned from this API is not accurate.
         *******************************************************/
        public void ClearPowerSaveData()
        {
            // The current settings are saved before both are forced to 0, so RestorePowerSaveData
            // can put them back; calling this twice in a row saves the zeros and loses the
            // originals.
            m_iOrigPM = m_pWlAdapter.GetPowerManagementMode();
            m_iOrigMPC = m_pWlAdapter.GetMinPowerConsumption();
            m_pWlAdapter.SetPowerManagementMode(0);
            m_pWlAdapter.SetMinPowerConsumption(0);
        }

        /*************************************************************** 
         * Restore the clears power save data
         * Function is called by the auto application when the power
         * state goes to AC. At such cases the data returned from 
         * this API is not accurate.
         ****************************************************************/
        public void RestorePowerSaveData()
        {
            int iRestorePM;
            int iRestoreMPC;

            // If not specified, assume active (best throughput)
            if (m_iOrigPM == -1)
            {
                iRestorePM = 0;
            }
            else
            {
                iRestorePM = m_iOrigPM;
            }

            m_pWlAdapter.SetPowerManagementMode(iRestorePM);

            // If not specified, assume active (best throughput)
            if (m_iOrigMPC == -1)
            {
                iRestoreMPC = 0;
            }
            else
            {
                iRestoreMPC = m_iOrigMPC;
            }

            // Restores the saved values without clearing them, so a later restore with no clear in
            // between writes the same values again.
            m_pWlAdapter.SetMinPowerConsumption(iRestoreMPC);
        }
        #endregion

        /***************************************
         * Everytime retry if the channel change
         * has disconnected us for scan.
         ***************************************/
        public int RetryChannelChange()
        {
            int iStatus = 0;
            // The count is raised before the check, so with the default limit of 5 attempts 1 to 5
            // run and the sixth call returns -1 and stops the timer.
            if (++m_nRetryCount <= m_pAppParam.GetRFRetryChannelChangeCount(5u))
            {
                // With no target channel nothing is tried and 0 is returned, but the attempt still
                // counts toward the limit.
                if (m_iMoveToChannel != 0)
                {
                    if (0 != m_pWlAdapter.RFChangeChannel(m_iMoveToChannel))
                    {
                        // Success stops the timer, which also resets the count to zero.
                        StopRetryChannelChangeTimer();
                        iStatus = 1;
                    }
                    else
                    {
                        // A failed attempt returns 0 and rearms the timer for the next try.
                        StartRetryChannelChangeTimer();
                        iStatus = 0;
                    }
                }
            }
            else
            {
                iStatus = -1;
                StopRetryChannelChangeTimer();
            }

            return iStatus;
        }
        #region Channel Methods

        /***************************************
         * Handles RF interference test.
         * Only does a ReadOnly operation of the
         * data fetched from the WLAN driver.
         ***************************************/
        public void UpdateInterferenceSource(ref string sEnvironment)
        {
            RFIDScanData pRFIDScanData = m_pWlAdapter.GetRFIDScanResults();

            // With no scan results the caller's string is left as it was.
            if (pRFIDScanData != null)
            {
                // Noise detected without a known source
                if ((pRFIDScanData.iFlags & 4) != 0)
                {
                    // Interference rating is an indication of the severity of the interference on the channel,
                    // but does not identify a source. For example, "Noisy environment - no known interference source."
                    sEnvironment = CStrUtils.LoadCString("STR_RFID_NOISY_ENVIRONMENT", new object[0]);
                }
                // Scan result identifies an interference source
                else if ((pRFIDScanData.iFlags & 1) != 0)
                {
                    // The source code from the scan is turned into display text here, not by the
                    // string table.
                    CUtilsv oUtilsv = new CUtilsv();
                    sEnvironment = oUtilsv.GetInterferenceSource(pRFIDScanData.iSource);

                }
                // No interference
                else
                {
                    sEnvironment = CStrUtils.LoadCString("STR_RFID_NO_INTERFERENCE_DETECTED", new object[0]);
                }
            }
        }

        /***************************************
         * Calls the change channel API
         * which allows the channel to be
         * changed to another usable channel.
         ***************************************/
        public bool ChangeChannel()
        {
            bool bStatus = false;

            // Ask the adapter if it supports RF driver based channel change
            if (0 != m_pWlAdapter.IsRFDriverChangeChannelSupported())
            {
                // Ensure adapter supports change channel 
                if (0 != m_pWlAdapter.IsRFAPChangeChannelSupported())
                {
                    // Shouldn't be trying to change the channel if we're currently retrying.
                    StopRetryChannelChangeTimer();

                    // Abort any previously scheduled interference detection scan
                    m_pWlAdapter.RFIDAbortScan();

                    // Move to channel (don't do RF interference scan on this channel)
                    m_iMoveToChannel = GetRecommendedChannel();
                    if (m_iMoveToChannel == 0)
                    {
                        // "No channel available"
                    }
                    else
                    {
                        // A 0 result means the change has not taken effect yet; the timer then
                        // retries it once a second up to the configured limit.
                        if (0 == m_pWlAdapter.RFChangeChannel(m_iMoveToChannel))
                        {
                            // We're trying to retry every second now, start up the one second timer.
                            m_ChangeChannelTimer.Enabled = true;

                            // "Please wait while changing..."
                            bStatus = false;
                        }
                        else
                        {
                            // Done: nothing is left for a retry to move to.
                            m_iMoveToChannel = 0;
                            bStatus = true;
                        }
                    }
                }
                else
                {
                    // Adapter doesn't support RF driver level channel change
                    LaunchAPInterface();
                    // "Channel change is not a supported operation"
                    bStatus = true;
                }
            }
            else
            {
                // When the driver cannot change channel, the interface is opened and true is
                // returned, so a true result does not always mean the channel moved.
                LaunchAPInterface();
                bStatus = true;
            }

            return bStatus;
        }
        #endregion

        #region Automatic Interference Detection Methods

        /*****************************************************************
         * Function Name  : RfAutoIntDetectCheck
         * Parameter      : int bAuto
         * Return type    : void 
         * Description    : Sets the auto interference detection mode.
         *****************************************************************/
        public void RfAutoIntDetectCheck(int bAuto)
        {
            m_pWlAdapter.RFIDSetMode(bAuto);
        }

        /*****************************************************************
         * Function Name  : GetRFScanTimer
         * Parameter      : none
         * Return type    : uint 
         * Description    : Gets the Scan timer to fetch the information required
         *****************************************************************/
        public uint GetRFScanTimer()
        {
            // The value in parentheses is the default used when the setting is absent; the same
            // holds for the two timers below.
            return m_pAppParam.GetRFScanTimer(12000u);
        }

        /*****************************************************************
         * Function Name  : GetRFRestartScanTimer
         * Parameter      : none
         * Return type    : uint 
         * Description    : Gets the Restart scan timer to get the data 
         *          if there is no messages in the Queue.
         *****************************************************************/
        public uint GetRFRestartScanTimer()
        {
            return m_pAppParam.GetRFRestartScanTimer(5000u);
        }

        /*****************************************************************
         * Function Name  : GetRFUpdateTimer
         * Parameter      : none
         * Return type    : uint 
         * Description    : Gets the RF Update timer incase there are no 
         *          messages in the Queue.
         *****************************************************************/
        public uint GetRFUpdateTimer()
        {
            return m_pAppParam.GetRFUpdateTimer(1000u);
        }

        /*****************************************************************
         * Function Name  : IsRFRecommendedChannelSupported
         * Parameter      : none
         * Return type    : bool 
         * Description    : Function to check if the application settings
         *          allow a recommended channel
         *****************************************************************/
        public bool IsRFRecommendedChannelSupported()
        {
            try
            {
                // Adapter supports a recommended channel registry value
                return (Convert.ToBoolean(m_pAppParam.IsRFChannelChangeSupported()));
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /*****************************************************************
        * Function Name  : IsRFIDAutoSupported
        * Parameter      : none
        * Return type    : bool 
        * Description    : Function to check if the Adapter supports 
        *                  enabling and disabling of RFID scan 
        *****************************************************************/
        public bool IsRFIDAutoSupported()
        {
            try
            {
                return (Convert.ToBoolean(m_pWlAdapter.IsRFIDAutoSupported()));
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /***************************************
         * Checks if the adapter supports RFID
         ***************************************/
        public bool IsRFIDSupported()
        {
            try
            {
                return (Convert.ToBoolean(m_pWlAdapter.IsRFIDSupported()));
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /***************************************
         * Checks if the adapter supports change
         * channel asked by the application.
         ***************************************/
        public bool IsRFChannelChangeSupported()
        {
            bool bStatus = false;
            bool bRecommended = m_pWlAdapter.IsRFRecommendedChannelSupported() != 0;

            // Does an adapter channel change?
            if ((m_pWlAdapter.IsLinkUp() & (bRecommended ? 1 : 0)) != 0)
            {
                bStatus = true;
                // Besides answering the question, this resumes the retry timer of a change that
                // was asked and is not done yet.
                if (m_iMoveToChannel != 0)
                {
                    m_ChangeChannelTimer.Enabled = true;
                }
            }
            else
            {
                bStatus = false;
            }

            return bStatus;
        }

        /*****************************************************************
         * Function Name  : GetRecommendedChannel
         * Parameter      : none
         * Return type    : int
         * Description    : Function to return the channel the adapter
         *          recommends moving to, if any.
         *****************************************************************/
        public int GetRecommendedChannel()
        {
            if (Convert.ToBoolean(m_pAppParam.IsRFChannelChangeSupported()) == true)
            {
                // The channel is cut to its low 16 bits before use as an int, so a negative value
                // becomes a large positive one.
                return (ushort)m_pWlAdapter.GetCongestion().iMoveToChannel;
            }

            return 0;
        }

        /***************************************
         * Sets RFID auto or forced
         ***************************************/
        public void RFIDSetMode(
            bool bAuto)
        {
            m_pWlAdapter.RFIDSetMode(
                Convert.ToInt32(bAuto));
        }

        /***************************************
         *  Gets the Auto Interference Mode
         ***************************************/
        public bool GetRFIDAutoInt()
        {
            try
            {
                return Convert.ToBoolean(m_pAppParam.GetRFIDAutoInt());
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /*****************************************************************
         * Function Name  : UpdateData
         * Parameter      :
         *  List<RFData> - data of all channels,
         *  List<RFData> - data of the current channel
         * Return type    : void 
         * Description    : Request to congestion server to update on the 
         *                  current congestion values and populate RFData
         *                  lists with the required information.
         *****************************************************************/
        public void UpdateData(ref List<RFData> lstAllChannelList, ref List<RFData> lstCurrentChannellist)
        {
            if (0 != m_pWlAdapter.IsRadioEnabled())
            {
                RFCongestion pCongestionData = m_pWlAdapter.GetCongestion();

                // Both lists are appended to, not cleared, so a caller that reuses them must empty
                // them first; with the radio off or no data they stay unchanged.
                if (pCongestionData != null)
                {
                    //Record channel congestion stats
                    for (int nChannelCount = 0; nChannelCount < pCongestionData.pChannelData.Count; nChannelCount++)
                    {

                        RFChannelData pChannelData =
                            (RFChannelData)pCongestionData.pChannelData[nChannelCount];

                        RFData dataAllCh = new RFData();
                        dataAllCh.m_uChannel = (uint)pChannelData.iChannel;
                        dataAllCh.m_iCongInBssStatus = pChannelData.iCongInBssStatus;
                        dataAllCh.m_iCongOtherBssStatus = pChannelData.iCongOtherBssStatus;
                        dataAllCh.m_iIntStatus = pChannelData.iIntStatus;

                        // A channel goes into the current list only when it is marked current and
                        // the link is up; every channel goes into the full list either way.
                        if (0 != pChannelData.bCurrentChannel
                            && 0 != m_pWlAdapter.IsLinkUp())
                        {
                            // Record the current link's channel and congestion results
                            RFData data = new RFData();
                            data.m_uChannel = (uint)pChannelData.iChannel;
                            data.m_iCongInBssStatus = pChannelData.iCongInBssStatus;
                            data.m_iCongOtherBssStatus = pChannelData.iCongOtherBssStatus;
                            data.m_iIntStatus = pChannelData.iIntStatus;
                            lstCurrentChannellist.Add(data);
                        }

                        //add to all channel list anyways
                        lstAllChannelList.Add(dataAllCh);
                    }
                }
            }
        }

        public static void OnRetryChannelChange(
            System.Object source,
            System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread, so it can overlap with calls made on other threads.
            Instance().RetryChannelChange();
        }

        /// <summary>
        /// Start the timer to retry changing the channel.
        /// </summary>
        public void StartRetryChannelChangeTimer()
        {
            m_ChangeChannelTimer.Enabled = true;
        }

        /// <summary>
        /// Turn off the retry channel change timer.
        /// Also resets the retry count and the channel to move to.
        /// </summary>
        public void StopRetryChannelChangeTimer()
        {
            m_ChangeChannelTimer.Enabled = false;
            // Resetting here means every stop, whether after success, the limit or a new change
            // request, starts the next retry run from zero, and only a new change request gives
            // a retry a channel to move to.
            m_nRetryCount = 0;
            m_iMoveToChannel = 0;
        }
        #endregion

        #endregion
    }
}
