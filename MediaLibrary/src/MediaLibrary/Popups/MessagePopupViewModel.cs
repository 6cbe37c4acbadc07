/*
 * View model of a message popup whose title and message come from the navigation parameter and are
 * shown through MessagePopupView.
 */
using MediaLibrary.Views;
using UIFoundation.Navigation;

namespace MediaLibrary.Popups
{
    [RelatedView(typeof(MessagePopupView))]
    public class MessagePopupViewModel : PopupViewModel
    {
        private string title;
        private string message;

        public string Title
        {
            get { return this.title; }
            private set { this.SetProperty(ref this.title, value); }
        }

        public string Message
        {
            get { return this.message; }
            private set { this.SetProperty(ref this.message, value); }
        }

        public override void OnNavigateTo(object p)
        {
            // The parameter must be a string array with the title at index 0 and the message at 1;
            // anything else throws.
            var texts = (string[])p;
            this.Title = texts[0];
            this.Message = texts[1];
        }
    }
}
