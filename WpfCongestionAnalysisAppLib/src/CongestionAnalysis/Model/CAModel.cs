/*
 * Passes channel, RFID-mode, version, interference and per-channel data requests through to the
 * object returned by RFAware.Instance(), and holds four chart column collections for the view.
 * ScanTaskEnable starts a loop that, once every 250 ms, asks that object to run an RFID scan and
 * then a channel scan.
 */
using ManagedRFAPILib;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using WpfCongestionAnalysisAppLib.ViewModel;

namespace CongestionAnalysis.Model
{
    public class CAModel
    {
        public CAModel()
        {
            // All four collections start empty and non-null, but their setters are public, so a
            // caller can replace them after construction.
            Congestion = new ObservableCollection<ChartColumns>();
            Interference = new ObservableCollection<ChartColumns>();
            InNetwork = new ObservableCollection<ChartColumns>();
            OtherNetworks = new ObservableCollection<ChartColumns>();
        }

        public ObservableCollection<ChartColumns>
            Congestion
        {
            get;
            set;
        }
        public ObservableCollection<ChartColumns>
            Interference
        {
            get;
            set;
        }
        public ObservableCollection<ChartColumns>
            InNetwork
        {
            get;
            set;
        }
        public ObservableCollection<ChartColumns>
            OtherNetworks
        {
            get;
            set;
        }
        public bool ChangeChannel()
        {
            return RFAware.Instance().ChangeChannel();
        }
        public bool IsRFChannelChangeSupported()
        {
            return RFAware.Instance().IsRFChannelChangeSupported();
        }

        public int GetRecommendedChannel()
        {
            return RFAware.Instance().GetRecommendedChannel();
        }
        public void RFIDSetMode(bool bAuto)
        {
            RFAware.Instance().RFIDSetMode(bAuto);
        }
        public bool GetRFIDAutoInt()
        {
            return RFAware.Instance().GetRFIDAutoInt();
        }
        public string GetInstallVersion()
        {
           return RFAware.Instance().GetInstallVersion();
        }

        /// <summary>
        /// The string starts as null and is passed by ref, so the result is whatever RFAware
        /// assigns, or null if it assigns nothing.
        /// </summary>
        public string UpdateInterferenceSource()
        {
            string strInterferenceSource = null;
            RFAware.Instance().UpdateInterferenceSource(ref strInterferenceSource);
            return strInterferenceSource;
        }
        /// <summary>
        /// Only in-place changes to the two list objects reach the caller, because ref applies to
        /// this method's own parameters and any new list assigned to them stays local.
        /// </summary>
        public void UpdateData(List<RFData> lstAllChannelList, List<RFData> lstCurrentChannellist)
        {
            RFAware.Instance().UpdateData(ref lstAllChannelList, ref lstCurrentChannellist);
        }
        /// <summary>
        /// Each call starts another endless scan loop, and the call returns at the first await
        /// without waiting for it.
        /// </summary>
        public void ScanTaskEnable()
        {
            InitiateScans();
        }
        /// <summary>
        /// The loop has no exit, so scans repeat until the process ends; each pass waits for the
        /// previous delay-and-scan to finish.
        /// </summary>
        public async void InitiateScans()
        {
            while (true)
            {
                await InitiateScansTask();
            }
        }

        private async Task<bool> InitiateScansTask()
        {
            // The 250 ms delay comes before both scans, so the first scan runs a quarter second
            // after the loop starts.
            await Task.Delay(250);
            RFAware.Instance().InitiateRFIDScan();
            RFAware.Instance().InitiateScan();
            return true;
        }
    }
}
