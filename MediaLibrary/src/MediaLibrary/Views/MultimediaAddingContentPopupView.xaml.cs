/*
 * Code-behind of MultimediaAddingContentPopupView: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MultimediaAddingContentPopupView : UserControl
    {
        public MultimediaAddingContentPopupView()
        {
            InitializeComponent();
        }
    }
}
