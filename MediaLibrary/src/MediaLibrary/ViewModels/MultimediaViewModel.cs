/*
 * Hosts the media page's inner view models and turns events from the media library and multiscreen
 * services into messages for the user. The constructor checks both services and builds the shared
 * multiscreen view model and the back command. OnCreateAsync creates the message popup, builds the
 * inner view models on its first run (or refreshes the current one on later runs), and subscribes
 * every event handler. OnDestroyAsync disposes the popup, removes each of those handlers, clears
 * the selection and closes the multiscreen service. The handlers use the popup created in
 * OnCreateAsync, so OnCreateAsync must run before any event arrives.
 */
using System.Threading.Tasks;
using System;
using LoggingInfoLib;
using LocalizationSource.Properties;
using SmartView2.Core;
using LocalizationSource;
using System.Windows.Input;
using MediaLibrary.Views;
using UIFoundation;
using UIFoundation.Navigation;
using System.Collections.Generic;
using System.Linq;
using SmartView2.Core.DataModels;
using MediaLibrary.Popups;
using MediaLibrary.Properties;
using MediaLibrary.ViewModels.MultimediaInner;

namespace MediaLibrary.ViewModels
{
    [RelatedView(typeof(MultimediaPage))]
    public class MultimediaViewModel : PageViewModel
    {
        private IMediaLibrary mediaLibrary = null;
        private IMultiScreen multiscreen = null;

        private MultiScreenViewModel multiScreenViewModel = null;

        /// <summary>
        /// Created in OnCreateAsync and disposed in OnDestroyAsync; handlers pass it a two-string
        /// array of error title, then message text.
        /// </summary>
        private PopupWrapper messagePopup;

        private IEnumerable<BaseInnerViewModel> innerViewModels = null;
        private BaseInnerViewModel currentViewModel = null;
      
        /// <summary>
        /// GoBack pops from this stack into CurrentViewModel; when the stack is empty, GoBack
        /// leaves the current view model unchanged.
        /// </summary>
        private Stack<BaseInnerViewModel> backStack = new Stack<BaseInnerViewModel>();
        IEnumerable<object> selectedItems;

        /// <summary>
        /// The constructor sets list to true and thumbnail to false, and both setters are private,
        /// so only this class changes them.
        /// </summary>
        bool listButtonClicked = false;
        bool thumbNailButtonClicked = false;

        public bool IsListButtonClicked
        {
            get
            {
                return this.listButtonClicked;
            }

            private set
            {
                this.listButtonClicked = value;
                // The setter raises the change notification on every assignment, even when the
                // value is the same.
                OnPropertyChanged(this, "IsListButtonClicked");
            }
        }

        public bool IsThumbnailButtonClicked
        {
            get
            {
                return this.thumbNailButtonClicked;
            }

            private set
            {
                this.thumbNailButtonClicked = value;
                OnPropertyChanged(this, "IsThumbnailButtonClicked");
            }
        }

        /// <summary>
        /// Gets the inner view models.
        /// </summary>
        /// <value>The inner view models.</value>
        public IEnumerable<BaseInnerViewModel> InnerViewModels
        {
            get
            {
                return this.innerViewModels;
            }

            private set
            {
                this.SetProperty(ref this.innerViewModels, value, "InnerViewModels");
            }
        }

        /// <summary>
        /// Gets or sets the current view model.
        /// </summary>
        /// <value>The current view model.</value>
        public BaseInnerViewModel CurrentViewModel
        {
            get
            {
                return this.currentViewModel;
            }

            set
            {
                // A non-null new value has its content refreshed as soon as it becomes current;
                // assigning null only raises the change notification.
                this.SetProperty(ref this.currentViewModel, value, "CurrentViewModel");
                if (value != null)
                {
                    value.UpdateContent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public IEnumerable<object> SelectedItems
        {
            get
            {
                return this.selectedItems;
            }

            set
            {
                this.SetProperty(ref this.selectedItems, value, "SelectedItems");
            }
        }

        /// <summary>
        /// Gets the multi screen view model.
        /// </summary>
        /// <value>The multi screen view model.</value>
        public MultiScreenViewModel MultiScreenViewModel
        {
            get
            {
                return this.multiScreenViewModel;
            }

            private set
            {
                this.SetProperty(ref this.multiScreenViewModel, value, "MultiScreenViewModel");
            }
        }

        /// <summary>
        /// Gets the now playing command.
        /// </summary>
        /// <value>The now playing command.</value>
        public ICommand NowPlayingCommand { get; private set; }

        /// <summary>
        /// Gets the go back command.
        /// </summary>
        /// <value>The go back command.</value>
        public ICommand GoBackCommand { get; private set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaLibrary.ViewModels.MultimediaViewModel"/> class.
        /// </summary>
        /// <param name="mediaLibrary">Media library.</param>
        /// <param name="multiscreen">Multiscreen service.</param>
        public MultimediaViewModel(IMediaLibrary mediaLibrary, IMultiScreen multiscreen)
            
        {
            // Both services are checked before any field is assigned, so a failed construction
            // leaves no partly wired instance.
            if (mediaLibrary == null)
            {
                throw new ArgumentNullException("mediaLibrary");
            }

            if (multiscreen == null)
            {
                throw new ArgumentNullException("multiscreen");
            }

            this.mediaLibrary = mediaLibrary;
            this.multiscreen = multiscreen;
            // The same multiscreen service backs this view model, which OnCreateAsync also hands
            // to the inner MediaViewModel.
            this.MultiScreenViewModel = new MultiScreenViewModel(multiscreen);

            // The command forwards to GoBack through OnGoBack, which ignores the command
            // parameter.
            this.GoBackCommand = new UIFoundation.UICommand(this.OnGoBack, null);
            
            this.IsListButtonClicked = true;
            this.IsThumbnailButtonClicked = false;
        }

        private void OnGoBack(object obj)
        {
            this.GoBack();
        }

        /// <summary>
        /// Goes back.
        /// </summary>
        public void GoBack()
        {
            if (this.backStack.Count > 0)
            {
                CurrentViewModel = this.backStack.Pop();
            }
        }

        /// <summary>
        /// Raises the create async event.
        /// </summary>
        /// <returns>The create async.</returns>
        public async override Task OnCreateAsync()
        {
            // A new popup is created on every OnCreateAsync, matching the Dispose in
            // OnDestroyAsync.
            this.messagePopup = this.Controller.CreatePopup(new MessagePopupViewModel(),false);

            // On the first run, the set holds a single MediaViewModel, and selecting it through
            // the CurrentViewModel setter refreshes its content; later runs keep the existing set
            // and refresh the current one directly.
            if (this.InnerViewModels == null)
            {
                this.InnerViewModels = new BaseInnerViewModel[]
                {
                    new MediaViewModel(this.mediaLibrary, this.multiscreen,this.Controller,this.MultiScreenViewModel),
                };

                this.CurrentViewModel = this.InnerViewModels.FirstOrDefault();
             }
            else
            {
                this.CurrentViewModel.UpdateContent();
            }
            
            // Each subscription has a matching removal in OnDestroyAsync; create and destroy must
            // be called in pairs, since each create adds the handlers again and each destroy
            // removes one copy.
            this.multiscreen.MultiscreenMediaFileNotFound += this.multiScreen_MultiscreenMediaFileNotFound;
            this.multiscreen.MultiscreenMediaFileCountExceed += this.multiscreen_MultiscreenMediaFileCountExceed;
            this.multiscreen.MultiscreenStartFailed += this.multiScreen_MultiscreenStartFailed;
            this.multiscreen.PushToTvEnded += this.multiScreen_PushToTvEnded;
            this.mediaLibrary.ContentAlreadyExist += this.mediaLibrary_ContentAlreadyExist;
            this.multiscreen.ContentAlreadySelected += this.multiScreen_ContentAlreadySelected;
            this.multiscreen.PushToTvQueueEnded += this.multiScreen_PushToTvQueueEnded;
            this.multiscreen.MultiScreenContentBroken += this.multiScreen_MultiScreenContentBroken;
            this.multiscreen.MultiScreenContentNotSupported += this.multiScreen_MultiScreenContentNotSupported;
            this.multiscreen.MultiScreenContentFailed += this.multiScreen_MultiScreenContentFailed;
            this.multiscreen.ContentUnSupported += this.multiScreen_ContentUnSupported;
            this.mediaLibrary.AddinglistMessage += this.mediaLibrary_AddinglistMessage;
            this.mediaLibrary.Updated += this.OnUpdated;

            // The base creation step runs only after the popup and all handlers are in place.
            await base.OnCreateAsync();
        }

        void multiscreen_MultiscreenMediaFileCountExceed(object sender, EventArgs e)
        {
            // The popup is shown through the controller's dispatcher, not directly from the
            // event's caller.
            this.Controller.Dispatcher.Invoke(() =>
            {
                this.messagePopup.Show(new string[] { ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR, ResourcesModel.Instanse.COM_TV_SID_UNABLE_TO_ADD_CONTENT_MAXIMUM_MSG });
            });
        }

        /// <summary>
        /// Raises the destroy async event.
        /// </summary>
        /// <returns>The destroy async.</returns>
        public async override Task OnDestroyAsync()
        {
            // The base destroy step completes first; then the popup is disposed and the handlers
            // are detached.
            await base.OnDestroyAsync();

            // A later OnCreateAsync on the same instance creates the popup again.
            this.messagePopup.Dispose();

            this.multiscreen.MultiscreenStartFailed -= this.multiScreen_MultiscreenStartFailed;
            this.multiscreen.PushToTvEnded -= this.multiScreen_PushToTvEnded;
            this.multiscreen.PushToTvQueueEnded -= this.multiScreen_PushToTvQueueEnded;
            this.multiscreen.MultiScreenContentBroken -= this.multiScreen_MultiScreenContentBroken;
            this.multiscreen.MultiScreenContentNotSupported -= this.multiScreen_MultiScreenContentNotSupported;
            this.multiscreen.MultiScreenContentFailed -= this.multiScreen_MultiScreenContentFailed;
            this.multiscreen.ContentAlreadySelected -= this.multiScreen_ContentAlreadySelected;
            this.multiscreen.ContentUnSupported -= this.multiScreen_ContentUnSupported;
            this.mediaLibrary.AddinglistMessage -= this.mediaLibrary_AddinglistMessage;
            this.multiscreen.MultiscreenMediaFileNotFound -= this.multiScreen_MultiscreenMediaFileNotFound;
            this.multiscreen.MultiscreenMediaFileCountExceed -= this.multiscreen_MultiscreenMediaFileCountExceed;
            this.mediaLibrary.Updated -= this.OnUpdated;
            this.mediaLibrary.ContentAlreadyExist -= this.mediaLibrary_ContentAlreadyExist;
            // The selection is cleared so that a later OnCreateAsync starts without the old
            // selection.
            this.SelectedItems = null;
            this.multiscreen.Close(false);
            
        }

        void multiScreen_MultiscreenStartFailed(object sender, EventArgs e)
        {
            this.Controller.Dispatcher.Invoke(() =>
            {
                // The failure is logged before the popup is shown, all inside the dispatcher call.
                LoggingInfoLib.LogGenaration.startLogging("ERROR_UNABLE","");
                this.messagePopup.Show(new string[] { ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR, ResourcesModel.Instanse.MAPP_SID_UNABLE_SENT_TV_TRY });
            });
        }

        void multiScreen_MultiScreenContentNotSupported(object sender, EventArgs e)
        {
            this.Controller.Dispatcher.Invoke(() =>
            {
                this.messagePopup.Show(new string[] { ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR, ResourcesModel.Instanse.MAPP_SID_CONTENT_SENT_BECAUSE_FORMAT_NOT });
            });
           
        }
        /// <summary>
        /// Unlike the popup handlers, this one reports through the controller's short message, with
        /// no dispatcher call.
        /// </summary>
        async void multiScreen_MultiscreenMediaFileNotFound(object sender, EventArgs e)
        {
            this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_UNABLE_PLAY_CONTENT_TRY);           
        }

        void multiScreen_MultiScreenContentFailed(object sender, EventArgs e)
        {
            // Milliseconds to block before moving on to the next queue item.
            int sleeptime = 4000;
            LoggingInfoLib.LogGenaration.startLogging("ERROR_UNABLE","");
            this.Controller.Dispatcher.Invoke(() =>
            {
                this.messagePopup.Show(new string[] { ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR, ResourcesModel.Instanse.MAPP_SID_UNABLE_SENT_TV_TRY });
            });

            // ElementAt throws ArgumentOutOfRangeException when Index is past the end of the
            // queue, so the null check only covers a null entry.
            Content content = this.multiscreen.MediaQueue.ElementAt(multiscreen.Index);
            if (content != null)
            {
                // Marking the item as not sent records that this item did not reach the TV before
                // the queue moves on.
                content.IsContentSend = false;
            }

            // Thread.Sleep blocks the thread that raised the event for 4 seconds; for example,
            // with Index 2, item 2 is marked, and after the wait QueueNext(3) is called.
            System.Threading.Thread.Sleep(sleeptime); 
            this.multiscreen.QueueNext(multiscreen.Index + 1);
        }

        private void multiScreen_PushToTvEnded(object sender, EventArgs e)
        {
            this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_PLAY_ON_TV);
        }

        private void multiScreen_PushToTvQueueEnded(object sender, MediaQueueEventArgs e)
        {
            // Added files take priority: if any were added, only the added message shows; the
            // repeated message shows only when none were added; when both counts are zero, nothing
            // shows.
            if (e.AddedFiles > 0)
            {
                this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_ADDED_TO_QUEUE);
            }
            else if (e.RepeatedFiles > 0)
            {
                this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_THIS_CONTENT_IS_ALREADY_SELECTED);
            }
        }

        private void multiScreen_MultiScreenContentBroken(object sender, EventArgs e)
        {
            this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_UNABLE_PLAY_CONTENT_TRY);
        }

        /// <summary>
        /// The content type in the arguments is not used; any library update refreshes whichever
        /// inner view model is current, if there is one.
        /// </summary>
        private void OnUpdated(object sender, ContentTypeEventArgs contentType)
        {
            if (this.CurrentViewModel != null)
            {
                this.CurrentViewModel.UpdateContent();
            }
        }

        void mediaLibrary_ContentAlreadyExist(object sender, EventArgs e)
        {
            this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_THIS_CONTENT_HAS_ALREADY_BEEN_ADDED);
        }


        void multiScreen_ContentAlreadySelected(object sender, EventArgs e)
        {
            this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_CONTENT_ALREADY_SELECTED);
        }

        void multiScreen_ContentUnSupported(object sender, EventArgs e)
        {
            // Unlike the failed-content handler, this path waits 10 seconds, writes no log and
            // uses the controller's short message inside the dispatcher call.
            int sleeptime = 10000;
            this.Controller.Dispatcher.Invoke(() =>
            {
                this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_CONTENT_SENT_BECAUSE_FORMAT_NOT);
            });

            // Same lookup as the failed-content handler: the item at the current Index is marked
            // as not sent before the queue advances.
            Content content = this.multiscreen.MediaQueue.ElementAt(multiscreen.Index);
            if (content != null)
            {
                content.IsContentSend = false;
            }

            // Blocks the raising thread for 10 seconds, then advances past the item; for example,
            // with Index 0, after the wait QueueNext(1) is called.
            System.Threading.Thread.Sleep(sleeptime);
            this.multiscreen.QueueNext(multiscreen.Index + 1);
        }

        /// <summary>
        /// Shown when the media library raises its adding-list message, prompting the user to press
        /// play to play the content on the TV.
        /// </summary>
        void mediaLibrary_AddinglistMessage(object sender, EventArgs e)
        {
            this.Controller.ShowMessage(ResourcesModel.Instanse.MAPP_SID_PRESS_THE_PLAY_BUTTON_TO_PLAY_THE_CONTENT_ON_YOUR_TV);
         }
    }
}
