/*
 * Progress popup for adding content: while it is shown, it mirrors the library's ProgressBarUpdate
 * percentage into Progress.
 */
using MediaLibrary.Views;
using SmartView2.Core;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.Popups
{
    [RelatedView(typeof(MultimediaAddingContentPopupView))]
    public class MultimediaAddingContentPopupViewModel : PopupViewModel
    {
        private readonly IMediaLibrary mediaLibrary;
        private int progress;

        public MultimediaAddingContentPopupViewModel(IMediaLibrary mediaLibrary)
        {
            this.mediaLibrary = mediaLibrary;
        }

        public int Progress
        {
            get { return this.progress; }
            private set { this.SetProperty(ref this.progress, value); }
        }

        public override void OnNavigateTo(object p)
        {
            // Reset first so that a reopened popup does not show the previous run's value before
            // the first update arrives.
            this.Progress = 0;
            this.mediaLibrary.ProgressBarUpdate += this.OnProgressBarUpdate;
        }

        public override void OnNavigateFrom()
        {
            // Unsubscribe so that the library stops updating this popup once it is closed.
            this.mediaLibrary.ProgressBarUpdate -= this.OnProgressBarUpdate;
        }

        private void OnProgressBarUpdate(object sender, int percent)
        {
            this.Progress = percent;
        }
    }
}
