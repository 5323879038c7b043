using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace AppLib
{
    /// <summary>
    /// Command that runs a delegate; availability is asked again whenever WPF re-queries commands.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, string name)
            : this(execute, null, name)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute, string name)
        {
            _execute = execute;
            _canExecute = canExecute;
            Name = name;
        }

        /// <summary>Name of the command, for logs.</summary>
        public string Name { get; private set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public virtual bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>
    /// A command that runs once and stays disabled until Reset, so a long operation cannot be
    /// started twice.
    /// </summary>
    public class SynchCommand : RelayCommand
    {
        private bool _running;
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public SynchCommand(Action<object> execute, Predicate<object> canExecute, string name)
            : base(execute, canExecute, name)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return !_running && base.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            if (_running)
                return;
            _running = true;
            base.Execute(parameter);
        }

        /// <summary>
        /// Enables the command again; may be called from any thread. WPF is asked to query
        /// CanExecute again on the thread that made the command.
        /// </summary>
        public void Reset()
        {
            _running = false;
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => CommandManager.InvalidateRequerySuggested()));
        }
    }
}
