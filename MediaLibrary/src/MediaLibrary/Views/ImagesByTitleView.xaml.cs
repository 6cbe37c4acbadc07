/*
 * Code-behind of ImagesByTitleView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class ImagesByTitleView : UserControl
    {
        public ImagesByTitleView()
        {
            InitializeComponent();
        }
    }
}
