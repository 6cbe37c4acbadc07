/*
 * Code-behind of VideoByTitleView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class VideoByTitleView : UserControl
    {
        public VideoByTitleView()
        {
            InitializeComponent();
        }
    }
}
