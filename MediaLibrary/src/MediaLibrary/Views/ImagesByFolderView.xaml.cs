/*
 * Code-behind of ImagesByFolderView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class ImagesByFolderView : UserControl
    {
        public ImagesByFolderView()
        {
            InitializeComponent();
        }
    }
}
