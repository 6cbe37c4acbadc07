/*
 * Shows and closes one popup view model by adding it to and removing it from a shared collection.
 * A result reaches the caller in one of two ways: ShowDialogAsync returns a task that
 * InternalClose completes, while a plain Show leads to the PopupClosed event. Dispose completes
 * any pending dialog task with null.
 */
namespace UIFoundation.Navigation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	public class PopupWrapper : IDisposable
	{
		public event EventHandler<PopupClosedEventArgs> PopupClosed;
		private ICollection<PopupViewModel> popupsCollection;
		private PopupViewModel vm;
		private TaskCompletionSource<object> showAsyncTask = null;

		public PopupWrapper(ICollection<PopupViewModel> popupsCollection, PopupViewModel vm)
		{
			if (popupsCollection == null)
				throw new ArgumentNullException("popupsCollection");
			if (vm == null)
				throw new ArgumentNullException("vm");


			this.popupsCollection = popupsCollection;
			this.vm = vm;
		}

		public void Show()
		{
			Show(null);
		}

		public void Show(object p)
		{
			// While a dialog task is pending, further Show calls do nothing.
			if (showAsyncTask != null)
				return;

			if (!popupsCollection.Contains(vm))
			{
				vm.OnNavigateTo(p);
				popupsCollection.Add(vm);
			}
			else
			{
				// If the popup is already present, removing and re-adding it moves it to the end
				// of the collection, and OnNavigateTo is not called again.
				popupsCollection.Remove(vm);
				popupsCollection.Add(vm);
			}
		}

		public void Close()
		{
			if (popupsCollection.Contains(vm))
			{
				vm.OnNavigateFrom();
				popupsCollection.Remove(vm);
			}
		}

		internal void InternalClose(object p)
		{
			if (showAsyncTask != null)
			{
				Close();
				// In dialog mode, the awaiting caller gets the result and PopupClosed is not
				// raised.
				showAsyncTask.SetResult(p);
				showAsyncTask = null;
			}
			else
			{
				Close();
				OnPopupClosed(this, new PopupClosedEventArgs(p));
			}
		}

		public Task<object> ShowDialogAsync()
		{
			// Show runs before the task source is created, so the first call shows the popup. A
			// repeated call skips Show and returns the same task.
			Show();
			showAsyncTask = showAsyncTask ?? new TaskCompletionSource<object>();
			return showAsyncTask.Task;
		}

		public Task<object> ShowDialogAsync(object p)
		{
			Show(p);
			showAsyncTask = showAsyncTask ?? new TaskCompletionSource<object>();
			return showAsyncTask.Task;
		}

		private void OnPopupClosed(object sender, PopupClosedEventArgs args)
		{
			var ev = PopupClosed;
			if (ev != null)
			{
				ev(sender, args);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (showAsyncTask != null)
				{
					showAsyncTask.SetResult(null);
					showAsyncTask = null;
				}
				// Dispose removes the view model without calling OnNavigateFrom.
				popupsCollection.Remove(vm);
			}
		}
	}
}
