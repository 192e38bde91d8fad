using System;
using System.Windows.Input;

namespace CalnoLor.Types
{
    /// <summary>
    /// The parameter is cast to T, so a wrong type throws InvalidCastException, and null throws
    /// when T is a value type.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Predicate<T> _canExecute;
        private readonly Action<T> _execute;

        /// <summary>
        /// Raised when CanExecute method is changed.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raised whenever command is executed.
        /// </summary>
        public event EventHandler OnExecuted;

        /// <summary>
        /// Defines the method delegate for the execute command without conditions.
        /// </summary>
        /// <param name="execute">Execution method delegate</param>
        public DelegateCommand(Action<T> execute)
            : this(execute, null) { }

        /// <summary>
        /// Defines the method delegates for the execute and can execute command.
        /// </summary>
        /// <param name="execute">Execution method delegate</param>
        /// <param name="canExecute">Can execution method delegate </param>
        public DelegateCommand(Action<T> execute, Predicate<T> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Determines whether the command can execute with a given parameter.
        /// </summary>
        /// <param name="parameter">Method argument</param>
        /// <returns>True if the method can execute; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            // With no predicate the command can always execute.
            if (_canExecute == null)
                return true;
            else
                return _canExecute((T)parameter);
        }

        /// <summary>
        /// Executes the method with a given paramter.
        /// </summary>
        /// <param name="parameter">Method argument</param>
        public void Execute(object parameter)
        {
            _execute((T)parameter);
            // OnExecuted fires only after the action returns normally; if the action throws, it is
            // not raised.
            if (this.OnExecuted != null)
                this.OnExecuted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Executes the method with a given paramter.
        /// </summary>
        /// <param name="parameter">Method argument</param>
        public void Execute(T parameter)
        {
            // The typed overload avoids the cast from object.
            _execute(parameter);
            if (this.OnExecuted != null)
                this.OnExecuted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Determines whether the CanExecute method has changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // This event is not tied to any automatic requery, so callers must raise it whenever
            // the predicate's inputs change.
            if (this.CanExecuteChanged != null)
                this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
