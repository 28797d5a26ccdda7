/*
 * Passes UI state changes between view models through one shared hub. Callers get the hub with
 * GetInstance, and setting one of its write-only properties stores the value and raises the
 * matching event at once. CustomEventRaised sends a single boolean through OnCustomEvent.
 * DlgStateEventRaised and ControlStateRaised both raise OnDlgStateEvent with the latest dialog
 * string and control string together, so a handler always sees the pair.
 */
using System;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class CustomEventArgs : EventArgs
    {
        private Boolean m_eventData;

        public CustomEventArgs(Boolean data)
        {
            m_eventData = data;
        }

        public Boolean EventData
        {
            get { return m_eventData; }
        }
    }

    /// <summary>
    /// Carries the dialog state and the control state together, because each change is reported
    /// along with the last value of the other.
    /// </summary>
    public class DlgStateInfoData : EventArgs
    {
        private String m_dlgState;

        private String m_controlState;

        public DlgStateInfoData(String str, String ctrlStr)
        {
            this.m_dlgState = str;
            this.m_controlState = ctrlStr;
        }

        public String DlgState
        {
            get { return m_dlgState; }
        }

        public String ControlState
        {
            get { return m_controlState; }
        }
    }

    public class CustomEvents
    {

        private Boolean m_customEventRaised;

        private static CustomEvents m_instance;


        public delegate void CustomEventHandler(object tempObject, CustomEventArgs eventArgs);

        private CustomEventHandler CustomEventNotification;

        public event CustomEventHandler OnCustomEvent
        {
            add { CustomEventNotification += value; }
            remove { CustomEventNotification -= value; }
        }

        public delegate void DialogStateInfoHandler(object Sender, DlgStateInfoData eventArgs);
        private DialogStateInfoHandler DialogStateInfoNotification;

        /// <summary>
        /// Writing these fields directly changes what the next event reports but raises nothing;
        /// only the property setters notify handlers.
        /// </summary>
        public String m_dlgStateEventRaised;
        public String m_controlStateRaised;

        public event DialogStateInfoHandler OnDlgStateEvent
        {
            add { DialogStateInfoNotification += value; }
            remove { DialogStateInfoNotification -= value; }
        }
       

        private CustomEvents()
        {
        }

        /// <summary>
        /// In the view models here, true follows an add, delete or priority change in the
        /// configured list, and false follows a save of that list.
        /// </summary>
        public Boolean CustomEventRaised
        {
            set
            {
                this.m_customEventRaised = value;
                CustomEventArgs args = new CustomEventArgs(this.m_customEventRaised);
                // With no handler subscribed to OnCustomEvent there is no one to tell.
                CustomEventNotification?.Invoke(this, args);
            }
        }

        public String DlgStateEventRaised
        {
            set
            {
                this.m_dlgStateEventRaised = value;
                DlgStateInfoData args = new DlgStateInfoData(this.m_dlgStateEventRaised, this.m_controlStateRaised);
                // Like CustomEventRaised, this tells no one if no handler is attached to
                // OnDlgStateEvent.
                DialogStateInfoNotification?.Invoke(this, args);

            }
        }

        /// <summary>
        /// Example: if DlgStateEventRaised was never set, ControlStateRaised = "ValidSelection"
        /// reaches handlers with DlgState null and ControlState "ValidSelection".
        /// </summary>
        public String ControlStateRaised
        {
            set
            {
                this.m_controlStateRaised = value;
                DlgStateInfoData args = new DlgStateInfoData(this.m_dlgStateEventRaised, this.m_controlStateRaised);
                DialogStateInfoNotification?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Creates the hub on the first call and returns that same object on every later call, so
        /// handlers attached by one caller hear events raised by any other.
        /// </summary>
        public static CustomEvents GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new CustomEvents();
            }
            return m_instance;
        }

    }
}
