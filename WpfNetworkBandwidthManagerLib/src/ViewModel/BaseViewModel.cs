/*
 * Supplies shared view-model plumbing: a base class that raises property-change notifications to
 * bound views and maps priority labels to numeric strings, and a command that passes execution to
 * a delegate given at construction.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace WpfNetworkBandwidthManagerLib.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Matching is case-sensitive: "Low" gives "1" and "Medium" gives "2", while "High", any
        /// other text or null falls to "3".
        /// </summary>
        public static string GetMappingPriority(string item)
        {
            string pri = "3";
            switch (item)
            {
                case "Low":
                    pri = "1";
                    break;
                case "Medium":
                    pri = "2";
                    break;
                case "High":
                default://3
                    pri = "3";
                    break;
            }
            return pri;
        }

    }

    public class RelayCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        Action<object> m_executeAction;
        Func<object, bool> m_canExecuteAction;
        public RelayCommand(Action<object> action, Func<object, bool> canexecute)
        {
            m_executeAction = action;
            m_canExecuteAction = canexecute;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public void Execute(object parameter)
        {
            m_executeAction(parameter);
        }
    }
}
