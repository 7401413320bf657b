/*
 * An ICommand that always reports it can execute and passes the command parameter straight to the
 * supplied delegate.
 */
using System;
using System.Windows.Input;

namespace COM.Model
{
    /// <summary>带参数的命令</summary>
    public class UserCommand : ICommand
    {
        private readonly Action<object> action;

        public UserCommand(Action<object> action)
        {
            this.action = action;
        }

        /// <summary>
        /// Handlers are discarded because CanExecute never changes.
        /// </summary>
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
            this.action(parameter);
        }
    }
}
