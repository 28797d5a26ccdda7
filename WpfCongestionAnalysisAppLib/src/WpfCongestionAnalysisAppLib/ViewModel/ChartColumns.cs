/*
 * Holds one chart bar as a Key/Value pair; CAViewModel uses the channel number as Key and the bar
 * height as Value. Both setters raise change notifications, so a bound chart updates when a single
 * bar changes.
 */
using System.ComponentModel;

namespace WpfCongestionAnalysisAppLib.ViewModel
{
    public class ChartColumns : INotifyPropertyChanged
    {
        private int _col1;
        private int _col2;

        /// <summary>
        /// The constructor sets the fields directly, so no notification is raised for the initial
        /// values.
        /// </summary>
        public ChartColumns(int x, int y)
        {
            _col1 = x;
            _col2 = y;
        }

        public int Key
        {
            get
            {
                return this._col1;
            }
            set
            {
                _col1 = value;
                OnPropertyChanged("Key");
            }
        }

        public int Value
        {
            get
            {
                return this._col2;
            }
            set
            {
                _col2 = value;
                OnPropertyChanged("Value");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Create the OnPropertyChanged method to raise the event
        private void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion
    }
}
