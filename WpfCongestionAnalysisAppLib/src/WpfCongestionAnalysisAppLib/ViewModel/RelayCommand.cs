/*
 * Adapts a delegate to ICommand for WPF bindings: Execute passes the command parameter to the
 * action given at construction, and CanExecute returns true for every parameter, so bound controls
 * stay enabled.
 */
using System;
using System.Windows.Input;

namespace WpfCongestionAnalysisAppLib.ViewModel
{
    public class RelayCommand : ICommand
    {

        #region Fields

        private Action<object> m_executeAction;
        private Func<object, bool> m_canExecuteAction;

        #endregion // Fields

        public event EventHandler CanExecuteChanged;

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
