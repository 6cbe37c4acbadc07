/*
 * Wraps a WPF Dispatcher behind IDispatcher. Each overload first asks CheckAccess. From another
 * thread it queues the delegate with Dispatcher.InvokeAsync and then waits on or returns the task.
 * Both synchronous overloads go through Invoke<T> at Send priority. The Task-returning overloads
 * Unwrap the Task<Task> that queuing an async delegate gives, at Normal or the caller's priority.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace UIFoundation
{
	/// <summary>
	/// Runs the work inline when called on the dispatcher's own thread, otherwise on that thread.
	/// </summary>
	public class UIDispatcher : IDispatcher
	{
		private readonly Dispatcher dispatcher;

		public UIDispatcher(Dispatcher dispatcher)
		{
			if (dispatcher == null)
				throw new ArgumentNullException("dispatcher");

			this.dispatcher = dispatcher;
		}

		public void Invoke(Action action)
		{
			Invoke<object>(() => { action(); return null; });
		}

		public T Invoke<T>(Func<T> func)
		{
			if (dispatcher.CheckAccess())
				return func();
			// GetResult blocks this thread until the dispatcher thread has run func, and rethrows
			// func's own exception rather than an AggregateException.
			return InvokeOnOwnThread(func, DispatcherPriority.Send).GetAwaiter().GetResult();
		}

		public Task Invoke(Func<Task> func)
		{
			if (dispatcher.CheckAccess())
				return func();
			return InvokeOnOwnThread(func, DispatcherPriority.Normal).Unwrap();
		}

		public Task<T> Invoke<T>(Func<Task<T>> func, DispatcherPriority priority)
		{
			if (dispatcher.CheckAccess())
				return func();
			return InvokeOnOwnThread(func, priority).Unwrap();
		}

		private Task<T> InvokeOnOwnThread<T>(Func<T> func, DispatcherPriority priority)
		{
			return dispatcher.InvokeAsync(func, priority).Task;
		}
	}
}
