/*
 * Code-behind of MusicByGenreView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByGenreView : UserControl
    {
        public MusicByGenreView()
        {
            InitializeComponent();
        }
    }
}
