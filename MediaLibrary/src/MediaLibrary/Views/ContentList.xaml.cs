/*
 * Code-behind that turns clicks into page commands. It passes either the selected items or,
 * outside selection mode, the single selected item.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MediaLibrary.ViewModels.MultimediaInner;
using SmartView2.Core.DataModels;

namespace MediaLibrary.Views
{
    /// <summary>
    /// The list of a grouping's Content with the page's open, remove and push commands.
    /// </summary>
    public partial class ContentList : UserControl
    {
        public ContentList()
        {
            InitializeComponent();
        }

        private BaseContentViewModel Page
        {
            // Tag must hold the page's BaseContentViewModel; any other value makes the cast throw.
            get { return (BaseContentViewModel)Tag; }
        }

        private object Picked
        {
            get { return Page.IsSelectionMode ? list.SelectedItems.Cast<object>().ToArray() : list.SelectedItem; }
        }

        private void OnOpen(object sender, RoutedEventArgs e)
        {
            // Open always gets every selected item as a Content array, even outside selection
            // mode. Nothing runs when no item is selected.
            if (list.SelectedItems.Count > 0)
                Page.OpenCommand.Execute(list.SelectedItems.Cast<Content>().ToArray());
        }

        private void OnRemove(object sender, RoutedEventArgs e)
        {
            Page.RemoveCommand.Execute(Picked);
        }

        private void OnPushToQueue(object sender, RoutedEventArgs e)
        {
            // Outside selection mode only a selected MediaFolder is pushed; a single item of any
            // other kind is ignored here.
            if (list.SelectedItems.Count > 0 && (Page.IsSelectionMode || list.SelectedItem is MediaFolder))
                Page.PushToQueueCommand.Execute(Picked);
        }
    }
}
