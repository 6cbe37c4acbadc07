/*
 * A page view model whose controller can only be assigned from inside the assembly.
 */
namespace UIFoundation.Navigation
{
	public abstract class PageViewModel : NavigationAwareViewModel
	{
		private IPageController controller;
		public IPageController Controller
		{
			get { return controller; }
			private set
			{
				SetProperty(ref controller, value);
			}
		}

		/// <summary>
		/// A static internal setter lets navigation code attach the controller while the property
		/// setter stays private.
		/// </summary>
		internal static void SetController(PageViewModel vm, IPageController controller)
		{
			vm.Controller = controller;
		}
	}
}
