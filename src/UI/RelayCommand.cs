/*
 * Wraps an action and an optional predicate as a WPF command, so a screen's model can bind a
 * button without writing its own ICommand class.
 */
using System.Windows.Input;

namespace Zalmelin.Security.SecurityHealthCheck.UI
{
    /// <summary>
    /// A command that runs the given action; without a canExecute it can always run.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        /// <summary>
        /// Handlers go straight to CommandManager.RequerySuggested, so WPF asks CanExecute again on
        /// its own input events and this class never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => m_canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => m_execute(parameter);
    }
}
