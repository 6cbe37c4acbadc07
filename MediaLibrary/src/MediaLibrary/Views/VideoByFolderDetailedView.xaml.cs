/*
 * Code-behind of VideoByFolderDetailedView: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class VideoByFolderDetailedView : UserControl
    {
        public VideoByFolderDetailedView()
        {
            InitializeComponent();
        }
    }
}
