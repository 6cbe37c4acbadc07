/*
 * A popup view model with a ready-made close command and optional navigation hooks. Its controller
 * is assigned from inside the assembly.
 */
using System.Windows.Input;

namespace UIFoundation.Navigation
{
	public abstract class PopupViewModel : BindableBase
	{
		private IPopupController controller;

		public ICommand CloseCommand { get; protected set; }

		/// <summary>
		/// This starts as true, unlike the page view models, where the flag starts as false.
		/// </summary>
		private bool isDataLoaded = true;

		public PopupViewModel()
		{
			CloseCommand = new UICommand(OnCloseCommand);
		}

		protected virtual void OnCloseCommand(object obj)
		{
			// Controller must have been set through SetController before this command runs.
			Controller.ClosePopup();
		}

		public bool IsDataLoaded
		{
			get { return isDataLoaded; }
			set
			{
				SetProperty(ref isDataLoaded, value);
			}
		}

		public IPopupController Controller
		{
			get { return controller; }
			private set
			{
				SetProperty(ref controller, value);
			}
		}

		public virtual void OnNavigateTo(object p)
		{ }

		public virtual void OnNavigateFrom()
		{ }

		internal static void SetController(PopupViewModel vm, IPopupController controller)
		{
			vm.Controller = controller;
		}
	}
}
