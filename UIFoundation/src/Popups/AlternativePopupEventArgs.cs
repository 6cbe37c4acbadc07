/*
 * Result of a yes/no popup: the button chosen and the checkbox state, fixed when created.
 */
using System;

namespace UIFoundation.Popups
{
	public class AlternativePopupEventArgs : EventArgs
	{
		public bool Decision { get; private set; }

		public bool CheckBoxState { get; private set; }

		public AlternativePopupEventArgs(bool decision, bool checkBoxState)
		{
			Decision = decision;
			CheckBoxState = checkBoxState;
		}
	}
}
