/*
 * Code-behind of MultimediaPage: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MultimediaPage : UserControl
    {
        public MultimediaPage()
        {
            InitializeComponent();
        }
    }
}
