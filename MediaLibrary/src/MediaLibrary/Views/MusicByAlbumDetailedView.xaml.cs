/*
 * Code-behind of MusicByAlbumDetailedView: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByAlbumDetailedView : UserControl
    {
        public MusicByAlbumDetailedView()
        {
            InitializeComponent();
        }
    }
}
