/*
 * Code-behind of ImagePlayerView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class ImagePlayerView : UserControl
    {
        public ImagePlayerView()
        {
            InitializeComponent();
        }
    }
}
