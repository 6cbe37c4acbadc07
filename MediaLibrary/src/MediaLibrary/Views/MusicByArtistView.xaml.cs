/*
 * Code-behind of MusicByArtistView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByArtistView : UserControl
    {
        public MusicByArtistView()
        {
            InitializeComponent();
        }
    }
}
