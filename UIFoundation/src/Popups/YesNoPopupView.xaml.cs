/*
 * Code-behind of YesNoPopupView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace UIFoundation.Popups
{
	public partial class YesNoPopupView : UserControl
	{
		public YesNoPopupView()
		{
			InitializeComponent();
		}
	}
}
