/*
 * Code-behind of MusicByGenreDetailedView: the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByGenreDetailedView : UserControl
    {
        public MusicByGenreDetailedView()
        {
            InitializeComponent();
        }
    }
}
