/*
 * Turns delegates into ICommand objects for XAML bindings. Execute calls the stored action, and
 * CanExecute asks the optional predicate, treating a missing one as always enabled.
 * CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF re-asks CanExecute by
 * itself after input and focus changes without any explicit raise. The generic form casts the
 * command parameter to T.
 */
using System;
using System.Windows.Input;

namespace Memotterun
{
    // RelayCommandじゃなくてもいいが多用される

    class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public RelayCommand(Action execute) : this(execute, null) { }

        public RelayCommand(Action execute, Func<bool> canExecute) 
        {
            // A null action throws at construction rather than at the first Execute.
            _execute = execute ?? throw new ArgumentNullException("execute");
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public RelayCommand(Action<T> execute) : this(execute, null) { }

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException("execute");
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // A parameter of another type makes the cast throw InvalidCastException, and a null
            // parameter with a value-type T also throws.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }

}
