/*
 * Shared controller surface: a dispatcher, a design-mode flag, popup creation and access to the
 * page controller.
 */
namespace UIFoundation.Navigation
{
	public interface IBaseController
	{
		IDispatcher Dispatcher { get; }

		bool IsDesignMode { get; }

		PopupWrapper CreatePopup(PopupViewModel vm, bool ignoreRelationWithCurrentVM = false);

		IPageController GetController();
	}
}
