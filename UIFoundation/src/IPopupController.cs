/*
 * Controller of a popup, which closes it with or without a result.
 */
namespace UIFoundation.Navigation
{
	public interface IPopupController : IBaseController
	{
		void ClosePopup();

		void ClosePopup(object result);
	}
}
