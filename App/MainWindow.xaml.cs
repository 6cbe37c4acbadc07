/*
 * Main window; App sets its DataContext to the page controller.
 */
using System.Windows;

namespace MediaSharing
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
