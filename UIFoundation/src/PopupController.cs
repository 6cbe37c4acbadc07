/*
 * Adapts a base controller for use by a popup view model. Closing is routed to the popup's
 * wrapper, while the dispatcher, design-mode flag and popup creation are forwarded to the wrapped
 * controller.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace UIFoundation.Navigation
{
	public class PopupController : IPopupController
	{
		private readonly PopupWrapper popupWrapper;
		private readonly IBaseController controller;

		internal PopupController(IBaseController controller, PopupWrapper popupWrapper)
		{
			if (controller == null)
				throw new ArgumentNullException("controller");
			if (popupWrapper == null)
				throw new ArgumentNullException("popupWrapper");

			this.popupWrapper = popupWrapper;
			this.controller = controller;
		}

		/// <summary>
		/// Closing without a value reports a null result.
		/// </summary>
		public void ClosePopup()
		{
			ClosePopup(null);
		}

		public void ClosePopup(object result)
		{
			// InternalClose removes the popup and then either completes a pending dialog task or
			// raises PopupClosed.
			popupWrapper.InternalClose(result);
		}

		public IDispatcher Dispatcher
		{
			get { return controller.Dispatcher; }
		}

		public bool IsDesignMode
		{
			get { return controller.IsDesignMode; }
		}

		public PopupWrapper CreatePopup(PopupViewModel vm, bool ignoreRelationWithCurrentVM = false)
		{
			return controller.CreatePopup(vm, ignoreRelationWithCurrentVM);
		}

		/// <summary>
		/// A popup controller returns null here instead of exposing a page controller.
		/// </summary>
		public IPageController GetController()
		{
			return null;
		}
	}
}
