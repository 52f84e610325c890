// Stand-in for the outside framework's delegate commands (…Dalvevik.Map.Mediator.RelayCommand):
// ICommand over an action and an optional can-execute test, re-queried by WPF's CommandManager.
using System;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.Mediator
{
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
            : base(execute == null ? null : (Action<object>)(p => execute()), canExecute == null ? null : (Predicate<object>)(p => canExecute()))
        {
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> myExecute;
        private readonly Predicate<T> myCanExecute;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            myExecute = execute;
            myCanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return myCanExecute == null || myCanExecute(Convert(parameter));
        }

        public void Execute(object parameter)
        {
            myExecute(Convert(parameter));
        }

        /// <summary>
        /// Command parameters from XAML arrive as strings; they are converted to T (e.g. "3" to int).
        /// </summary>
        private static T Convert(object parameter)
        {
            if (parameter == null || parameter is T)
            {
                return parameter == null ? default(T) : (T)parameter;
            }
            return (T)System.Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
