/*
 * Drives a channel-congestion chart view. A one-second DispatcherTimer pulls per-channel RF
 * readings from a CAModel, turns them into ChartColumns bars, and publishes them through bindable
 * collection properties whose storage lives in the model. A separate async loop asks the model
 * every four seconds for the recommended channel, the detected interference source and whether a
 * channel change is supported. Commands let the view freeze or resume the timer and ask the model
 * to change channel. Each tick builds fresh collections and keeps them as the previous tick's
 * values, which the next tick uses to fill in zero readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using System.Windows.Threading;


using ManagedRFAPILib;
using commonlib;

using CongestionAnalysis.Model;

namespace WpfCongestionAnalysisAppLib.ViewModel
{
    public class CAViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Channel of the first own-network entry from the latest tick; it starts at 11 and is
        /// replaced whenever a tick sees an own-network entry.
        /// </summary>
        private int _currentChannel;

        CAModel CaModel;
        Random rnd = new Random();
        private bool _changeChannel;

        private DispatcherTimer timer;

        private ObservableCollection<ChartColumns> congestion;
        private ObservableCollection<ChartColumns> interference;
        private ObservableCollection<ChartColumns> inNetwork;
        private ObservableCollection<ChartColumns> otherNetwork;
        /// <summary>
        /// Previous tick's congestion and interference columns, matched by position, used to
        /// replace zero readings; they are the same objects that were handed to CongestionColl and
        /// InterferenceColl.
        /// </summary>
        private ObservableCollection<ChartColumns> pcongestion;
        private ObservableCollection<ChartColumns> pinterference;
        private int _recommendChannel;
        /// <summary>
        /// Chart width bound to the view; it stays 550 until the first tick recomputes it.
        /// </summary>
        private int _gWidth = 550;
        private string _detectedType = "Noisy Environment";
        private ICommand _freezeCommand;
        private ICommand _changeChannelCommand;
        /// <summary>
        /// Label for the freeze button, loaded from a string resource; it starts as the freeze text
        /// because the timer starts running.
        /// </summary>
        private string _freezebutton = CStrUtils.LoadCString("STR_FREEZE", new object[0]);
        private bool _NoteGeneral;
        private bool _NoteContact;
        private bool _NoteAddress;
        private bool _NotePhone;

        public Action CloseAction { get; set; }
        
        private string _driverversion = "1.0.0.1";

        /// <summary>
        /// GenerateModel starts the timer and the recommendation loop before the previous-value
        /// collections are created; timer_Tick tolerates a null pcongestion or pinterference.
        /// </summary>
        public CAViewModel()
        {
            CaModel = new CAModel();
            GenerateModel();
            _currentChannel = 11;
            CaModel.ScanTaskEnable();
            pcongestion = new ObservableCollection<ChartColumns>();
            pinterference = new ObservableCollection<ChartColumns>();
        }

        void timer_Tick(object sender, EventArgs eventArgs)
        {
            // New collections are built each tick instead of clearing the old ones, so the
            // previous tick's objects stay intact in pcongestion and pinterference and the bound
            // properties receive a new reference.
            congestion = new ObservableCollection<ChartColumns>();
            interference = new ObservableCollection<ChartColumns>();
            inNetwork = new ObservableCollection<ChartColumns>();
            otherNetwork = new ObservableCollection<ChartColumns>();
            // At least 18 columns are shown, or more when the model reports more channels.
            int maxChanel = 18;
            List<RFData> rf_data = new List<RFData>();
            List<RFData> my_bss = new List<RFData>();

            // Both lists start empty and are only read after this call, so any entries come from
            // CaModel.UpdateData; rf_data supplies the per-channel bars and my_bss the own-network
            // bars.
            CaModel.UpdateData(rf_data, my_bss);
            int currentBSSChannel = 1;
            maxChanel = (maxChanel < rf_data.Count) ? rf_data.Count : maxChanel;
            for (int i = 0; i < maxChanel; i++)
            {

                if (i < rf_data.Count)
                {
                    // The sum of other-network and own-network congestion is capped at 100, then
                    // tripled if below 100: 20+15=35 becomes 105, while 70+40=110 is capped to 100
                    // and not tripled, so sums from 34 to 99 give 102 to 297.
                    int congest = ((rf_data[i].m_iCongOtherBssStatus + rf_data[i].m_iCongInBssStatus) <= 100) ? ((rf_data[i].m_iCongOtherBssStatus + rf_data[i].m_iCongInBssStatus)) : 100;
                    if (congest < 100)
                    {
                        congest = (3 * congest);
                    }
                    // A zero reading reuses the value from the previous tick at the same position,
                    // when that tick had one, so the bar holds its height instead of dropping.
                    if (congest == 0 && pcongestion != null && pcongestion.Count > i)
                    {
                        congest = pcongestion[i].Value;
                    }
                    congestion.Add(new ChartColumns((int)rf_data[i].m_uChannel, congest));
                    // Interference is scaled by 7, so status 5 gives 35; a zero or negative status
                    // becomes 1, which then marks "no reading" and is swapped for the previous
                    // tick's value at this position if one exists.
                    int interferenceValue = (rf_data[i].m_iIntStatus > 0) ? 7 * rf_data[i].m_iIntStatus : 1;
                    if (interferenceValue == 1 && pinterference != null && pinterference.Count > i)
                    {
                        interferenceValue = pinterference[i].Value;
                    }
                    interference.Add(new ChartColumns((int)rf_data[i].m_uChannel, interferenceValue));
                    // Remembers the last real channel so that padding columns continue numbering
                    // from it.
                    currentBSSChannel = (int)rf_data[i].m_uChannel;
                }
                else
                {
                    // Padding columns count up from the last real channel with height 0: with 11
                    // readings ending at channel 11, positions 11 to 17 get channels 12 to 18;
                    // with no readings at all, they get channels 2 to 19.
                    congestion.Add(new ChartColumns(currentBSSChannel = currentBSSChannel + 1, 0));
                    interference.Add(new ChartColumns(currentBSSChannel, 0));
                }
            }
            // Only the first own-network entry is charted, and zero or negative congestion values
            // are shown as 1.
            if (my_bss.Count > 0)
            {

                int congestInITs = (my_bss[0].m_iCongInBssStatus > 0) ? my_bss[0].m_iCongInBssStatus : 1;

                _currentChannel = (int)my_bss[0].m_uChannel;
                inNetwork.Add(new ChartColumns(_currentChannel, congestInITs));

                InNetworkColl = inNetwork;
                int congestOtherIts = (my_bss[0].m_iCongOtherBssStatus > 0) ? my_bss[0].m_iCongOtherBssStatus : 1;
                otherNetwork.Add(new ChartColumns(_currentChannel, congestOtherIts));


                OtherNetworksColl = otherNetwork;
            }
            else if (my_bss.Count == 0)
            {
                // With no own-network entry, both own-network series are set to null rather than
                // emptied.
                InNetworkColl = null;
                OtherNetworksColl = null;
            }
            // Width grows with the column count: up to 25 columns give 580, as with the minimum of
            // 18; 26 columns give 26*35=910.
            GWidth = (congestion.Count * 30 < 760) ? 580 : congestion.Count * 35;
            CongestionColl = congestion;
            InterferenceColl = interference;
            // Stored after publishing, so the next tick fills gaps from exactly what was
            // displayed.
            pcongestion = congestion;
            pinterference = interference;
        }
        /// <summary>
        /// Runs for the lifetime of the object, each pass waiting four seconds and then refreshing
        /// the recommendation state; the call returns to GenerateModel at the first await, so
        /// construction is not held up.
        /// </summary>
        public async void recommendedChannelChanges()
        {
            while (true)
            {
                await GetRecommendedChannelTask();
            }
        }

        private async Task<bool> GetRecommendedChannelTask()
        {

            await Task.Delay(4000);
            // Refreshes the recommended channel, then the interference source, then change-channel
            // support, each raising its own change notification.
            RecomendChannel = CaModel.GetRecommendedChannel();
            UpdateIntereferenceSource();
            UpdateChangeChannelButton();
            return true;
        }
        private void UpdateIntereferenceSource()
        {
            // DetectedType ignores null, so a null from the model leaves the previous text in
            // place.
            DetectedType = CaModel.UpdateInterferenceSource();
        }

        private void UpdateDriverVersion()
        {
            DriverVersion = CaModel.GetInstallVersion();
        }
        private void UpdateChangeChannelButton()
        {
            // Bound flag for the change-channel button, refreshed every four seconds by the
            // recommendation loop.
            ChangeChannel = CaModel.IsRFChannelChangeSupported();

        }

        /// <summary>
        /// Wires up the commands, starts the one-second timer, starts the recommendation loop and
        /// reads the installed version once; DriverVersion keeps its default text until that read.
        /// </summary>
        private void GenerateModel()
        {

            FreezeCommand = new RelayCommand(FreezeGraph, CanFreezeGraph);
            ChangeChannelCommand = new RelayCommand(ChangeChannelOnClick, CanChangeChannel);
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 1000);

            timer.Tick += new EventHandler(timer_Tick);
            // Setting IsEnabled to true starts the timer; FreezeGraph toggles this same flag.
            timer.IsEnabled = true;
            recommendedChannelChanges();
            UpdateDriverVersion();

        }

        bool CanChangeChannel(object arg)
        {
            return true; ;
        }
        bool CanFreezeGraph(object arg)
        {
            return true; ;
        }
        /// <summary>
        /// The command parameter from the view is ignored; the change request goes straight to the
        /// model.
        /// </summary>
        public void ChangeChannelOnClick(object obj)
        {
            CaModel.ChangeChannel();

        }
        /// <summary>
        /// Storage for each chart series lives in CaModel, not in this class; the setters write
        /// through to it and notify so that the chart rebinds to the new collection.
        /// </summary>
        public ObservableCollection<ChartColumns> CongestionColl
        {
            get
            {
                return this.CaModel.Congestion;
            }
            set
            {
                CaModel.Congestion = value;
                OnPropertyChanged("CongestionColl");
            }
        }
        public ObservableCollection<ChartColumns> InterferenceColl
        {
            get
            {
                return this.CaModel.Interference;
            }
            set
            {
                CaModel.Interference = value;
                OnPropertyChanged("InterferenceColl");
            }
        }
        public ObservableCollection<ChartColumns> InNetworkColl
        {
            get
            {
                return this.CaModel.InNetwork;
            }
            set
            {
                CaModel.InNetwork = value;
                OnPropertyChanged("InNetworkColl");
            }
        }
        public ObservableCollection<ChartColumns> OtherNetworksColl
        {
            get
            {
                return this.CaModel.OtherNetworks;
            }
            set
            {
                CaModel.OtherNetworks = value;
                OnPropertyChanged("OtherNetworksColl");
            }
        }
        public bool ChangeChannel
        {
            get
            {
                return _changeChannel;
            }
            set
            {
                _changeChannel = value;
                OnPropertyChanged("ChangeChannel");
            }
        }
        public string DriverVersion
        {
            get
            {
                return _driverversion;
            }
            set
            {
                _driverversion = value;
                OnPropertyChanged("DriverVersion");
            }
        }

        public string DetectedType
        {
            get
            {
                return _detectedType;
            }
            set
            {
                if (value != null)
                {
                    _detectedType = value;
                    OnPropertyChanged("DetectedType");
                }
            }

        }
        public string FreezeButton
        {
            get
            {
                return _freezebutton;
            }
            set
            {
                _freezebutton = value;
                OnPropertyChanged("FreezeButton");
            }

        }

        public int GWidth
        {
            get
            {
                return _gWidth;
            }
            set
            {
                _gWidth = value;
                OnPropertyChanged("GWidth");
            }
        }
        public int RecomendChannel
        {
            get
            {
                return _recommendChannel;
            }
            set
            {
                _recommendChannel = value;
                OnPropertyChanged("RecomendChannel");
            }
        }
        public string BgColorCongestion
        {
            get
            {
                return "#EBC52F";

            }

        }
        public string BgColorInterference
        {
            get
            {
                return "Blue";

            }

        }
        /// <summary>
        /// Read from the model on every get and written straight to it; no change notification is
        /// raised, so the view sees a model-side change only when it reads the property again.
        /// </summary>
        public bool AutoInterferenceDetection
        {
            get
            {
                return CaModel.GetRFIDAutoInt();
            }
            set
            {
                CaModel.RFIDSetMode(value);
            }
        }
        public ICommand ChangeChannelCommand
        {
            get
            {
                return _changeChannelCommand;
            }

            set
            {
                _changeChannelCommand = value;
            }
        }

        public ICommand FreezeCommand
        {
            get
            {
                return _freezeCommand;
            }

            set
            {
                _freezeCommand = value;
            }
        }

        /// <summary>
        /// Toggles the one-second timer: while it is stopped, the charts keep the last tick's
        /// collections, and the four-second recommendation loop keeps running either way. The label
        /// switches to the action the next click will perform.
        /// </summary>
        public void FreezeGraph(object obj)
        {
            if (!timer.IsEnabled)
            {
                timer.IsEnabled = true;
                FreezeButton = CStrUtils.LoadCString("STR_FREEZE", new object[0]);

            }
            else
            {
                timer.IsEnabled = false;
                FreezeButton = CStrUtils.LoadCString("STR_UNFREEZE", new object[0]);

            }

        }
        public bool NoteGeneral
        {
            get
            {
                return _NoteGeneral;
            }
            set
            {
                _NoteGeneral = value;
                OnPropertyChanged("NoteGeneral");
            }
        }
        public bool NoteContact
        {
            get
            {
                return _NoteContact;
            }
            set
            {
                _NoteContact = value;
                OnPropertyChanged("NoteContact");
            }
        }
        public bool NoteAddress
        {
            get
            {
                return _NoteAddress;
            }
            set
            {
                _NoteAddress = value;
                OnPropertyChanged("NoteAddress");
            }
        }
        public bool NotePhone
        {
            get
            {
                return _NotePhone;
            }
            set
            {
                _NotePhone = value;
                OnPropertyChanged("NotePhone");
            }
        }


        


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Create the OnPropertyChanged method to raise the event
        /// <summary>
        /// Property names are passed as strings and must match the bound property names exactly;
        /// with no subscribers nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion
    }
}
