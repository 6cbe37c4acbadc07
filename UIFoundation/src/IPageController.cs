/*
 * Page navigation contract: the current view model, a back stack checked with CanGoBack and walked
 * with GoBack, collections of notifications and open popups, messages, and navigate and push
 * operations that return tasks.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace UIFoundation.Navigation
{
	public interface IPageController : IBaseController
	{
		NavigationAwareViewModel CurrentVM { get; }

		bool CanGoBack { get; }

		ObservableCollection<TostMessage> NotificationsCollection { get; }

		ObservableCollection<PopupViewModel> PopupsCollection { get; }

		void ShowMessage(string message);

		Task Navigate(PageViewModel viewModel, bool ignoreBackStack = false, bool fromTvVideo = false, NavigationAwareViewModel.TypeViewModel typevm = NavigationAwareViewModel.TypeViewModel.none);

		Task Push(PageViewModel vm);

		Task GoBack();

		Task<bool> GoBack(Type vmType);

		Task Deinitialize();
	}
}
