/*
 * Code-behind of MusicByTrackView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByTrackView : UserControl
    {
        public MusicByTrackView()
        {
            InitializeComponent();
        }
    }
}
