/*
 * Code-behind of ImagesByDateView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class ImagesByDateView : UserControl
    {
        public ImagesByDateView()
        {
            InitializeComponent();
        }
    }
}
