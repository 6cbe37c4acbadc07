/*
 * Yes/no popup whose texts and checkbox visibility are set once in the constructor; only the
 * checkbox state changes and notifies.
 */
using System.Windows.Input;
using UIFoundation.Navigation;

namespace UIFoundation.Popups
{
	/// <summary>
	/// Closes with an <see cref="AlternativePopupEventArgs"/> as its result, or with null through CloseCommand.
	/// </summary>
	[RelatedView(typeof(YesNoPopupView))]
	public class YesNoPopupViewModel : PopupViewModel
	{
		private bool checkBoxState;

		public YesNoPopupViewModel(string title, string message, string checkBoxText, bool showCheckBox)
		{
			Title = title;
			Message = message;
			CheckBoxText = checkBoxText;
			ShowCheckBox = showCheckBox;
			// Yes closes with a true decision and No with false; the command parameter is ignored.
			YesCommand = new UICommand(p => Close(true));
			NoCommand = new UICommand(p => Close(false));
		}

		public string Title { get; private set; }

		public string Message { get; private set; }

		public string CheckBoxText { get; private set; }

		public bool ShowCheckBox { get; private set; }

		public bool CheckBoxState
		{
			get { return checkBoxState; }
			set { SetProperty(ref checkBoxState, value); }
		}

		public ICommand YesCommand { get; private set; }

		public ICommand NoCommand { get; private set; }

		private void Close(bool decision)
		{
			// CheckBoxState is read at click time, so the result holds the box as the view last
			// set it.
			Controller.ClosePopup(new AlternativePopupEventArgs(decision, CheckBoxState));
		}
	}
}
