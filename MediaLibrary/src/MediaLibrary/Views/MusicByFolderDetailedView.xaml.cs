/*
 * Code-behind of MusicByFolderDetailedView: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByFolderDetailedView : UserControl
    {
        public MusicByFolderDetailedView()
        {
            InitializeComponent();
        }
    }
}
