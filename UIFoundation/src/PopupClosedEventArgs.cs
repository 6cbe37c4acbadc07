/*
 * Event data that carries the result a popup was closed with.
 */
using System;

namespace UIFoundation.Navigation
{
	public class PopupClosedEventArgs : EventArgs
	{
		public object Result { get; private set; }

		public PopupClosedEventArgs(object result)
		{
			Result = result;
		}
	}
}
