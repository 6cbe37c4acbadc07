/*
 * Code-behind of MusicByAlbumView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByAlbumView : UserControl
    {
        public MusicByAlbumView()
        {
            InitializeComponent();
        }
    }
}
