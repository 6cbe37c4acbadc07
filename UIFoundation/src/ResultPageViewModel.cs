/*
 * A page view model whose controller is typed by the result the page produces.
 */
namespace UIFoundation.Navigation
{
	public class ResultPageViewModel<TResult> : NavigationAwareViewModel
	{
		public ResultPageViewModel()
			: base()
		{ }

		private IResultPageController<TResult> controller;
		public IResultPageController<TResult> Controller
		{
			get { return controller; }
			private set
			{
				SetProperty(ref controller, value);
			}
		}

		/// <summary>
		/// Internal, so only this assembly attaches a controller whose result type matches the view
		/// model's.
		/// </summary>
		internal static void SetController<T>(ResultPageViewModel<T> vm, IResultPageController<T> controller)
		{
			vm.controller = controller;
		}
	}
}
