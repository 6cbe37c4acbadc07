/*
 * Wraps an asynchronous delegate as a WPF command that can always run and never raises
 * CanExecuteChanged. Execute returns to its caller at the delegate's first incomplete await.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SmartView2.Core.Commands
{
    public class AsyncCommand : ICommand
    {
        private readonly Func<object, Task> execute;

        public AsyncCommand(Func<object, Task> execute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            this.execute = execute;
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

        public async void Execute(object parameter)
        {
            await execute(parameter);
        }
    }
}
