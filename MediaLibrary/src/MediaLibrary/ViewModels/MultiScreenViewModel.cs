/*
 * Turns a command parameter into a collection of Content and hands it to the multiscreen service's
 * TV queue.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using UIFoundation;

namespace MediaLibrary.ViewModels
{
    public class MultiScreenViewModel
    {
        private readonly IMultiScreen multiScreen;

        public ICommand PushToQueue { get; private set; }

        public MultiScreenViewModel(IMultiScreen multiScreen)
        {
            this.multiScreen = multiScreen;
            this.PushToQueue = new UICommand(this.OnPushToQueue);
        }

        /// <summary>
        /// An ObservableCollection&lt;Content&gt; is passed as is and a single Content is wrapped.
        /// Any other sequence is copied with Cast, which throws if an element is not Content. Null
        /// or any other object pushes nothing.
        /// </summary>
        private void OnPushToQueue(object obj)
        {
            var contents = obj as ObservableCollection<Content>;
            if (contents == null && obj is Content)
                contents = new ObservableCollection<Content> { (Content)obj };
            if (contents == null && obj is IEnumerable)
                contents = new ObservableCollection<Content>(((IEnumerable)obj).Cast<Content>());
            if (contents != null)
                this.multiScreen.PushMediaToTvQueue(contents);
        }
    }
}
