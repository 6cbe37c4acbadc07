/*
 * A base view model with a data-loaded flag, a view-model kind tag and four overridable
 * asynchronous lifecycle hooks: create, navigate to, navigate from and destroy.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace UIFoundation.Navigation
{
	public abstract class NavigationAwareViewModel : BindableBase
	{
		public enum TypeViewModel
		{
			none,
			tvvideoVm,
			multimedia,
			remote
		}

		private bool isDataLoaded = false;
		public bool IsDataLoaded
		{
			get { return isDataLoaded; }
			set
			{
				SetProperty(ref isDataLoaded, value);
				// This asks WPF to re-query every command's CanExecute, so buttons can enable or
				// disable as soon as loading finishes.
				CommandManager.InvalidateRequerySuggested();
			}
		}

		private TypeViewModel typevm;
		public TypeViewModel Typevm
		{
			get { return typevm; }
			set
			{
				SetProperty(ref typevm, value);
			}
		}

		/// <summary>
		/// Each default hook awaits an empty background task, so an override that does nothing
		/// still returns a task that can be awaited.
		/// </summary>
		public virtual async Task OnCreateAsync()
		{
			await Task.Run(() => { });
		}

		public virtual async Task OnNavigateToAsync()
		{
			await Task.Run(() => { });
		}

		public virtual async Task OnNavigateFromAsync()
		{
			await Task.Run(() => { });
		}

		public virtual async Task OnDestroyAsync()
		{
			await Task.Run(() => { });
		}
	}
}
