/*
 * Adapts an action and an optional predicate to ICommand: Execute passes its parameter to the
 * action, and CanExecute passes it to the predicate.
 */
using System;
using System.Windows.Input;

namespace DiagnosticsCollector.Commands
{
    class RelayCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null) { }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                Console.WriteLine(@"Null");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// With no predicate, the command can always run.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return (_canExecute == null) ? true : _canExecute(parameter);
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested instead of a local list, so WPF
        /// asks CanExecute again when it detects input or focus changes, with no call from this
        /// class.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
