/*
 * Code-behind of MusicByArtistDetailedView: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByArtistDetailedView : UserControl
    {
        public MusicByArtistDetailedView()
        {
            InitializeComponent();
        }
    }
}
