/*
 * A content control for hosting navigated pages, which exposes a bindable page controller and
 * takes its look from a theme style keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;
using UIFoundation.Navigation;

namespace UIFoundation.Navigation.Controls
{
	public class FrameExt : ContentControl
	{
		public static readonly DependencyProperty ControllerProperty;

		static FrameExt()
		{
			// Overriding the default style key makes WPF look up a style keyed by FrameExt instead
			// of using ContentControl's template.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(FrameExt), new FrameworkPropertyMetadata(typeof(FrameExt)));
			ControllerProperty = DependencyProperty.Register(nameof(Controller), typeof(IPageController), typeof(FrameExt), new PropertyMetadata(null));
		}

		public FrameExt()
			: base()
		{
			// The frame itself takes no keyboard focus, so focus falls to the hosted content.
			Focusable = false;
		}

		public IPageController Controller
		{
			get { return (IPageController)GetValue(ControllerProperty); }
			set { SetValue(ControllerProperty, value); }
		}
	}
}
