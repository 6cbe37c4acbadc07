/*
 * Adds dispatcher calls for asynchronous work, one of them with an explicit WPF
 * DispatcherPriority.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace UIFoundation
{
	public interface IDispatcher : IBaseDispatcher
	{
		Task Invoke(Func<Task> func);

		Task<T> Invoke<T>(Func<Task<T>> func, DispatcherPriority priority);
	}
}
