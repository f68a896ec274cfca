// Stand-in for Prism's Commands (DelegateCommand), written for Dispatch because Prism is not served here.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>Command that runs an action, whatever its parameter; it can always execute.</summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute)
            : base(parameter => execute())
        {
        }
    }

    /// <summary>Command that runs an action with the command parameter as T; it can always execute.</summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
