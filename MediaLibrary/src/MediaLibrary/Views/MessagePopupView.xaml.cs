/*
 * Code-behind of MessagePopupView: the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MediaLibrary.Views
{
    public partial class MessagePopupView : UserControl
    {
        public MessagePopupView()
        {
            InitializeComponent();
        }
    }
}
