using System.Windows;
using System.Windows.Controls;
using MediaLibrary.ViewModels.MultimediaInner;

namespace MediaLibrary.Views
{
    /// <summary>
    /// Shows MediaViewModel: its groupings, the current one through its related view, and the
    /// music player over it.
    /// </summary>
    public partial class MediaView : UserControl
    {
        public MediaView()
        {
            InitializeComponent();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            ((BaseContentViewModel)DataContext).AddFileByDragCommand.Execute(e.Data.GetData(DataFormats.FileDrop));
        }

        private void OnGrouping(object sender, RoutedEventArgs e)
        {
            ((BaseContentViewModel)DataContext).CurrentGrouping = (BaseGrouping)((FrameworkElement)sender).DataContext;
        }
    }
}
