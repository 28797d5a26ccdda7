/*
 * Adapts a stored delegate to ICommand so bound controls can run it; the constructor keeps the
 * delegates, and Execute hands the command parameter to the action.
 */
using System;
using System.Windows.Input;

namespace RallaVan.ViewModal
{
    public class RelayCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        private Action<object> m_ExecuteAction;
        private Func<object, bool> m_CanExecute;

        public RelayCommand(Action<object> action, Func<object, bool> canExcute)
        {
            m_ExecuteAction = action;
            m_CanExecute = canExcute;
        }

        /// <summary>
        /// Returns true for any parameter, without calling the stored predicate.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        
        /// <summary>
        /// Both branches pass the parameter, null included, to the stored action.
        /// </summary>
        public void Execute(object parameter)
        {
           
            if (parameter == null)
                m_ExecuteAction(parameter);
            else
                m_ExecuteAction(parameter);
        }
    }
}
