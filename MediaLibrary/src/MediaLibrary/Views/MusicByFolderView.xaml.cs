/*
 * Code-behind of MusicByFolderView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MusicByFolderView : UserControl
    {
        public MusicByFolderView()
        {
            InitializeComponent();
        }
    }
}
