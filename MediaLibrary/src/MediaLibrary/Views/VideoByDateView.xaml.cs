/*
 * Code-behind of VideoByDateView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class VideoByDateView : UserControl
    {
        public VideoByDateView()
        {
            InitializeComponent();
        }
    }
}
