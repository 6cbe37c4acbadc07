/*
 * Code-behind of VideoByFolderView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class VideoByFolderView : UserControl
    {
        public VideoByFolderView()
        {
            InitializeComponent();
        }
    }
}
