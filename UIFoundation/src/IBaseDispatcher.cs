/*
 * Runs an action or a function through a dispatcher and returns the function's result.
 */
using System;

namespace UIFoundation
{
	public interface IBaseDispatcher
	{
		void Invoke(Action action);

		T Invoke<T>(Func<T> func);
	}
}
