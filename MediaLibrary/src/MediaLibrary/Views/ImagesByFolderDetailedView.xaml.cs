/*
 * Code-behind of ImagesByFolderDetailedView: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class ImagesByFolderDetailedView : UserControl
    {
        public ImagesByFolderDetailedView()
        {
            InitializeComponent();
        }
    }
}
