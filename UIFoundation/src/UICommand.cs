/*
 * ICommand built from delegates: Execute calls the action, and CanExecute asks the optional
 * predicate.
 */
using System;
using System.Windows.Input;

namespace UIFoundation
{
	public class UICommand : ICommand
	{
		private readonly Action<object> execute;
		private readonly Func<object, bool> canExecute;

		public UICommand(Action<object> execute)
			: this(execute, null)
		{ }

		public UICommand(Action<object> execute, Func<object, bool> canExecute)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");

			this.execute = execute;
			this.canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			// Handlers join CommandManager.RequerySuggested, so WPF re-queries all commands on its
			// own triggers rather than one command at a time.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			// With no predicate the command can always run.
			return canExecute == null || canExecute(parameter);
		}

		public void Execute(object parameter)
		{
			// Calls the action without checking CanExecute.
			execute(parameter);
		}
	}
}
