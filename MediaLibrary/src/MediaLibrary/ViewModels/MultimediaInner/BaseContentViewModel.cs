/*
 * Abstract base view model for the video, music and photo pages. It connects UI commands to adding
 * content, removing queue items, pushing content to the TV queue and stepping back through a stack
 * of groupings. The three add paths (file dialog, folder dialog, drag) share one loading popup
 * made in the constructor: show it, await the subclass's OnAddContent, maybe push the library's
 * media to the TV queue, keep the popup up to about one second, then close it. Any exception
 * closes the popup and shows an error. Removal first asks for confirmation through
 * ProcessFilePopup, then rebuilds the library's Media from the multi-screen queue.
 */
using SmartView2.Core;
using SmartView2.Core.Commands;
using SmartView2.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using UIFoundation;
using UIFoundation.Navigation;
using UIFoundation.Popups;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    /// <summary>
    /// Base class for content's view models (video, music, photo)
    /// </summary>
    public abstract class BaseContentViewModel : BaseInnerViewModel
    {

        /// <summary>
        /// Both services come from the constructor; the add, remove and push handlers read and
        /// change state through them.
        /// </summary>
        protected IMediaLibrary mediaLibrary = null;
        protected IMultiScreen multiScreen = null;

        /// <summary>
        /// Gets content filter for OpenFileDialog
        /// </summary>
        protected abstract string ContentFilter { get; }

        /// <summary>
        /// Callback that is being called on adding new content
        /// </summary>
        protected abstract Task OnAddContent(params string[] paths);

        /// <summary>
        /// Gets list of BaseGrouping class entity
        /// </summary>
        public IEnumerable<BaseGrouping> Groupings { get; protected set; }

        /// <summary>
        /// Subclasses may write this field directly. That skips the setter, so no content refresh
        /// starts and selection mode stays as it is.
        /// </summary>
        protected BaseGrouping currentGrouping = null;
        /// <summary>
        /// Gets or sets current chosen grouping
        /// </summary>
        public BaseGrouping CurrentGrouping
        {
            get
            {
                return currentGrouping;
            }
            set
            {
                // UpdateContentAsync is not awaited, so the setter returns before the new grouping
                // has loaded its content.
                SetProperty(ref currentGrouping, value);
                if (value != null)
                    value.UpdateContentAsync();
                // Every assignment leaves selection mode, including null and reassigning the same
                // grouping.
                IsSelectionMode = false;
            }
        }

        protected MultiScreenViewModel multiScreenViewModel = null;
        /// <summary>
        /// Gets or sets MultiScreen
        /// </summary>
        public MultiScreenViewModel MultiScreenViewModel
        {
            get
            {
                return multiScreenViewModel;
            }
            set
            {
                SetProperty(ref multiScreenViewModel, value);
            }
        }

        /// <summary>
        /// Chooses how OnPushToQueue reads its argument. When true, it expects an array of selected
        /// items; when false, a single folder.
        /// </summary>
        private bool isSelectionMode = false;
        public bool IsSelectionMode
        {
            get
            {
                return isSelectionMode;
            }
            set
            {
                SetProperty(ref isSelectionMode, value);
            }
        }

        /// <summary>
        /// BackStak of content's groups
        /// </summary>
        protected Stack<BaseGrouping> backStack = new Stack<BaseGrouping>();

        /// <summary>
        /// Call back that is being call by performing Add File button 
        /// </summary>
        public ICommand AddFileCommand { get; private set; }

        /// <summary>
        /// Call back that is being call by performing Add Folder button 
        /// </summary>
        public ICommand AddFolderCommand { get; private set; }

        /// <summary>
        /// Call back that is being call by performing Open button 
        /// </summary>
        public ICommand OpenCommand { get; private set; }

        /// <summary>
        /// Call back that is being call by performing Go back navigation item
        /// </summary>
        public ICommand GoBack { get; private set; }

        /// <summary>
        /// Call back that is being call by performing Remove navigation item
        /// </summary>
        public ICommand RemoveCommand { get; private set; }

        /// <summary>
        /// Call back that is being call in AddFileByDrag policy
        /// </summary>
        public ICommand AddFileByDragCommand { get; private set; }

        /// <summary>
        /// Call back that is being call in PushToQueue policy
        /// </summary>
        public ICommand PushToQueueCommand { get; private set; }

        /// <summary>
        /// Constructs class
        /// </summary>
        public BaseContentViewModel(IMediaLibrary mediaLibrary, IMultiScreen multiScreen, IPageController controller, MultiScreenViewModel multiScreenViewModel)
        {
            this.mediaLibrary = mediaLibrary;
            this.multiScreen = multiScreen;
            // The controller has to be set before the loading popup is created below, because that
            // call goes through this.controller.
            this.controller = controller;
            this.multiScreenViewModel = multiScreenViewModel;
            OpenCommand = new UICommand(OnOpen);
            AddFileCommand = new UICommand(OnAddFilePrivate);
            AddFolderCommand = new UICommand(OnAddFolderPrivate);
            GoBack = new UICommand(OnBack);
            RemoveCommand = new UICommand(OnRemovePrivate);
            AddFileByDragCommand = new UICommand(OnAddFileByDrag);
            // This is the only handler that returns a Task, so it is wrapped in AsyncCommand; the
            // others are plain or async void methods behind UICommand.
            PushToQueueCommand = new AsyncCommand(OnPushToQueue);

            // This one popup instance is shown and closed by all three add handlers and by their
            // error paths.
            loadingPopup = this.controller.CreatePopup(new ViewModels.Popups.MultimediaAddingContentPopupViewModel(this.mediaLibrary), false);
        }

        private async Task OnPushToQueue(object obj)
        {
            // With no multi-screen view model or no PushToQueue command, nothing is pushed; the
            // method only clears selection mode at the end.
            if (multiScreenViewModel != null)
            {
                if (multiScreenViewModel.PushToQueue != null)
                {
                    ObservableCollection<Content> query = null;
                    if (isSelectionMode == true)
                    {
                        var parameters = obj as object[];
                        if (parameters != null)
                        {
                            // Cast requires every selected element to be a Content.
                            var contents = parameters.Cast<Content>().ToArray();
                            // Only the first selected item picks the query, tried in order artist,
                            // genre, album. For example, a selection that starts with an album
                            // pushes that album's tracks and ignores the other items. A first item
                            // of another kind leaves query null.
                            var artist = contents.FirstOrDefault() as SmartView2.Core.DataModels.Artist;
                            var genre = contents.FirstOrDefault() as SmartView2.Core.DataModels.Genre;
                            var album = contents.FirstOrDefault() as SmartView2.Core.DataModels.Album;
                            if (artist != null)
                            {
                                query = await mediaLibrary.GetTracksByArtistId(artist.ID);
                            }
                            else if (genre != null)
                            {
                                query = await mediaLibrary.GetTracksByGroupAsync(GroupType.Genre, genre.ID);
                            }
                            else if (album != null)
                            {
                                query = await mediaLibrary.GetTracksByGroupAsync(GroupType.Album, album.ID);
                            }
                        }
                    }
                    else
                    {
                        // Outside selection mode the argument is read as a folder. Photo and video
                        // folders load their items by folder ID under GroupType.Default.
                        var folder = obj as MediaFolder;
                        if (folder?.ContentType == ContentType.Photo)
                        {
                            query = await mediaLibrary.GetImagesByGroupAsync(GroupType.Default, folder.ID);
                        }
                        else if (folder?.ContentType == ContentType.Audio)
                        {
                            // For audio, the artist, genre and album lookups are tried first. The
                            // folder's own tracks by ID are the fallback.
                            var artist = obj as SmartView2.Core.DataModels.Artist;
                            var genre = obj as SmartView2.Core.DataModels.Genre;
                            var album = obj as SmartView2.Core.DataModels.Album;
                            if (artist != null)
                            {
                                query = await mediaLibrary.GetTracksByArtistId(artist.ID);
                            }
                            else if (genre != null)
                            {
                                query = await mediaLibrary.GetTracksByGroupAsync(GroupType.Genre, genre.ID);
                            }
                            else if (album != null)
                            {
                                query = await mediaLibrary.GetTracksByGroupAsync(GroupType.Album, album.ID);
                            }
                            else if (folder != null)
                            {
                                query = await mediaLibrary.GetTracksByGroupAsync(GroupType.Default, folder.ID);
                            }
                        }
                        else if (folder?.ContentType == ContentType.Video)
                        {
                            query = await mediaLibrary.GetVideosByGroupAsync(GroupType.Default, folder.ID);
                        }
                    }

                    // When no query was built (null or non-folder argument, another content type,
                    // or a selection that matched nothing), the original argument goes to the
                    // command unchanged.
                    if (query != null)
                    {
                        multiScreenViewModel.PushToQueue.Execute(query);
                    }
                    else
                    {
                        multiScreenViewModel.PushToQueue.Execute(obj);
                    }
                }
            }

            // Runs on every call, so a push always ends selection mode, even when nothing was
            // pushed.
            IsSelectionMode = false;
        }

        private async void OnAddFileByDrag(object obj)
        {
            // An exception from adding content closes the loading popup and shows an error.
            try
            {
                // Drops that are not a string array do nothing, and no popup appears.
                var paths = obj as string[];
                if (paths != null)
                {
                    // The start time is taken before the popup is shown, so the one-second minimum
                    // covers the whole add.
                    DateTime oldDate = DateTime.Now;

                    loadingPopup.Show();

                    await OnAddContent(paths);

                    // The queue is pushed only when MediaItemExist is false and Media has grown
                    // past MediaItemCount. For example, 5 items against a count of 3 pushes the
                    // whole Media collection and then resets the counter to 0.
                    if (!mediaLibrary.MediaItemExist)
                    {
                        if (mediaLibrary.Media.Count > mediaLibrary.MediaItemCount)
                        {
                            multiScreen.PushMediaToTvQueue(mediaLibrary.Media);
                            mediaLibrary.MediaItemExist = false;
                            mediaLibrary.MediaItemCount = 0;
                        }
                    }

                    TimeSpan span = DateTime.Now - oldDate;

                    // Keeps the loading popup up for about a second from the start. Example: 200 ms
                    // elapsed gives 1000 - 200 = 800 ms of sleep.
                    int timeToSleep = (int)(onesecond - span.TotalMilliseconds);

                    if (timeToSleep > 0)
                    {
                        // Sleeps on the thread that resumes after the await above, which blocks it
                        // for the remaining time.
                        Thread.Sleep(timeToSleep);
                    }

                    loadingPopup.Close();
                }
            }
            catch (Exception)
            {
                // Reached for an exception from OnAddContent or from the queue push. The popup is
                // closed before the message so it does not stay open behind the error.
                loadingPopup.Close();
                controller.ShowMessage(LocalizationSource.Properties.ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR);
            }
        }

        private async void OnRemovePrivate(object obj)
        {
            // Accepts two shapes: an array of selected items, or one Content item.
            var parameters = obj as object[];
            Action removeCallBack;
            if (parameters != null)
            {
                int countCollection = parameters.Count();
                if (countCollection == 0)
                {
                    // An empty selection shows the no-files message, and no confirmation is asked.
                    controller.ShowMessage(LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_NO_FILES_HAVE_BEEN_SELECTED);
                }
                else
                {
                    var contents = parameters.Cast<Content>().ToArray();
                    if (contents != null)
                    {
                        // If the user declines or dismisses the confirmation, the queue is left
                        // untouched.
                        if (await ProcessFilePopup())
                        {
                            // Removes the items from the multi-screen queue, then replaces the
                            // library's Media with a fresh copy of MediaQueue. This keeps the
                            // library list matched to the queue.
                            removeCallBack = () =>
                            {
                                multiScreen.DeleteQueueItem(contents);
                                mediaLibrary.Media = new ObservableCollection<Content>(multiScreen.MediaQueue);
                            };
                            // The delete and the rebuild run on a thread-pool thread. The handler
                            // awaits them, so later code sees the updated Media.
                            await Task.Run(removeCallBack);
                        }
                    }
                }
            }
            else
            {
                var content = obj as Content;
                if (content != null)
                {
                    if (await ProcessFilePopup())
                    {
                        removeCallBack = () =>
                        {
                            multiScreen.DeleteQueueItem(content);
                            mediaLibrary.Media = new ObservableCollection<Content>(multiScreen.MediaQueue);
                        };
                        await Task.Run(removeCallBack);
                    }
                }
                else
                {
                    // Also reached when the argument is null, or is neither an array nor a
                    // Content.
                    controller.ShowMessage(LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_NO_FILES_HAVE_BEEN_SELECTED);
                }
            }
        }


        /// <summary>
        /// The default only leaves selection mode and returns an already completed task. Subclasses
        /// override it to do the actual removal.
        /// </summary>
        protected virtual Task OnRemoveContent(params Content[] content)
        {
            IsSelectionMode = false;
            return Task.FromResult((object)null);
        }

        /// <summary>
        /// Navigates back
        /// </summary>
        protected virtual void OnBack(object obj)
        {
            // An empty stack makes back a no-op. A pop goes through the CurrentGrouping setter, so
            // the popped grouping reloads and selection mode ends.
            if (backStack.Count > 0)
            {
                CurrentGrouping = backStack.Pop();
            }
        }

        private async void OnAddFilePrivate(object obj)
        {
            try
            {
                // The dialog is disposed when the block exits, including when adding throws.
                using (var dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    // The timer starts before the dialog opens, so time spent choosing counts. If
                    // the user takes 3 seconds, the elapsed time is already over 1000 ms and the
                    // popup closes with no sleep.
                    DateTime oldDate = DateTime.Now;

                    dialog.Multiselect = true;
                    dialog.Title = "Select files to add";
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                    // The subclass's filter decides which file types the dialog offers.
                    dialog.Filter = ContentFilter;

                    // Cancel leaves everything unchanged, and the loading popup is never shown.
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        loadingPopup.Show();

                        // Every selected file is passed in one call.
                        await OnAddContent(dialog.FileNames);

                        if (!mediaLibrary.MediaItemExist)
                        {
                            if (mediaLibrary.Media.Count > mediaLibrary.MediaItemCount)
                            {
                                multiScreen.PushMediaToTvQueue(mediaLibrary.Media);
                                mediaLibrary.MediaItemExist = false;
                                mediaLibrary.MediaItemCount = 0;
                            }
                        }

                        TimeSpan span = DateTime.Now - oldDate;

                        // Same timing as the drag path: 1000 - elapsed milliseconds. A
                        // non-positive result skips the sleep.
                        int timeToSleep = (int)(onesecond - span.TotalMilliseconds);

                        if (timeToSleep > 0)
                        {
                            Thread.Sleep(timeToSleep);
                        }
                        loadingPopup.Close();
                    }
                }
            }
            catch (Exception)
            {
                loadingPopup.Close();
                controller.ShowMessage(LocalizationSource.Properties.ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR);
            }
        }

        private async void OnAddFolderPrivate(object obj)
        {
            try
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    DateTime oldDate = DateTime.Now;
                    // Reopens at the last folder saved in settings, or at the MyComputer path when
                    // none is saved.
                    string folderBrowserDialogPath = Properties.Settings.Default.FolderBrowserRoot;
                    dialog.SelectedPath =
                        string.IsNullOrEmpty(folderBrowserDialogPath) ?
                            Environment.GetFolderPath(Environment.SpecialFolder.MyComputer) :
                            folderBrowserDialogPath;

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The chosen folder is saved before adding starts, so the dialog returns
                        // there next time even if adding then fails.
                        Properties.Settings.Default.FolderBrowserRoot = dialog.SelectedPath;
                        Properties.Settings.Default.Save();

                        loadingPopup.Show();

                        // The single selected folder becomes the only entry of the paths array.
                        await OnAddContent(dialog.SelectedPath);

                        if (!mediaLibrary.MediaItemExist)
                        {
                            if (mediaLibrary.Media.Count > mediaLibrary.MediaItemCount)
                            {
                                multiScreen.PushMediaToTvQueue(mediaLibrary.Media);
                                mediaLibrary.MediaItemExist = false;
                                mediaLibrary.MediaItemCount = 0;
                            }
                        }
                        TimeSpan span = DateTime.Now - oldDate;

                        // Same timing as the drag path: 1000 - elapsed milliseconds. A
                        // non-positive result skips the sleep.
                        int timeToSleep = (int)(onesecond - span.TotalMilliseconds);

                        if (timeToSleep > 0)
                        {
                            Thread.Sleep(timeToSleep);
                        }

                        loadingPopup.Close();
                    }
                }
            }
            catch (Exception)
            {
                loadingPopup.Close();
                controller.ShowMessage(LocalizationSource.Properties.ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR);
            }
        }

        /// <summary>
        /// Updates current content
        /// </summary>
        public override async void UpdateContent()
        {
            // Selection mode is cleared before the refresh, even when there is no current
            // grouping.
            IsSelectionMode = false;
            if (CurrentGrouping != null)
            {
                await CurrentGrouping.UpdateContentAsync();
                // If the refreshed grouping is empty, the method falls back to the previous
                // grouping and refreshes again. Example: with B on top of the stack and current C
                // empty, C is dropped, B becomes current, and B is refreshed. This repeats until a
                // grouping has content or the stack is empty.
                if (CurrentGrouping.Content.Count() < 1 && backStack.Count > 0)
                {
                    CurrentGrouping = backStack.Pop();
                    // This recursive async void call is not awaited, so this call finishes while
                    // the fallback refresh is still running.
                    UpdateContent();
                }
            }
        }

        /// <summary>
        /// Opens current content
        /// </summary>
        protected virtual void OnOpen(object obj) { }

        /// <summary>
        /// Created once in the constructor and reused for every add operation.
        /// </summary>
        private PopupWrapper loadingPopup;

        protected async Task<bool> ProcessFilePopup()
        {
            // Once the user has opted out of the prompt, every removal is treated as confirmed
            // without asking.
            if (Properties.Settings.Default.RemoveFileNotificationDoNotShowAgain)
                return true;

            using (var popup = controller.CreatePopup(
                new YesNoPopupViewModel(
                    LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_REMOVE_FILES,
                    LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_SURE_WANT_TO_REMOVE_SELECTED_FILES,
                    LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_ONLY_SMARTVIEW_REMOVED,
                    true),
                false
            ))
            {
                var result = await popup.ShowDialogAsync() as AlternativePopupEventArgs;

                // A result that is not AlternativePopupEventArgs counts as a refusal and leaves
                // the saved setting unchanged.
                if (result == null)
                    return false;

                // The checkbox state is saved whatever the answer. Ticking it and choosing No
                // still hides the prompt next time, and later removals then go ahead without
                // asking.
                Properties.Settings.Default.RemoveFileNotificationDoNotShowAgain = result.CheckBoxState;
                Properties.Settings.Default.Save();

                return result?.Decision == true;
            }
        }

        /// <summary>
        /// Same flow as ProcessFilePopup, with folder wording and its own setting, so hiding the
        /// file prompt does not hide the folder prompt.
        /// </summary>
        protected async Task<bool> ProcessFolderPopup()
        {
            if (Properties.Settings.Default.RemoveFolderNotificationDoNotShowAgain)
                return true;

            using (var popup = controller.CreatePopup(
                 new YesNoPopupViewModel(
                     LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_REMOVE_FOLDER,
                     LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_SURE_WANT_TO_REMOVE_SELECTED_FOLDERS,
                     LocalizationSource.Properties.ResourcesModel.Instanse.MAPP_SID_ONLY_SMARTVIEW_REMOVED,
                     true),
                 false
             ))
            {
                var result = await popup.ShowDialogAsync() as AlternativePopupEventArgs;

                if (result == null)
                    return false;

                Properties.Settings.Default.RemoveFolderNotificationDoNotShowAgain = result.CheckBoxState;
                Properties.Settings.Default.Save();

                return result?.Decision == true;
            }
        }

        /// <summary>
        /// Lets callers outside the class start the add-file flow. The async void handler is not
        /// awaited, so this returns once the dialog has closed and adding has started.
        /// </summary>
        public override void AddFileCommandExposed(object o)
        {
            OnAddFilePrivate(o);
        }

        /// <summary>
        /// Same for the folder flow. The caller is not told whether the add succeeded; failures
        /// show an error message inside the handler.
        /// </summary>
        public override void AddFolderCommandExposed(object o)
        {
            OnAddFolderPrivate(o);
        }

        private IPageController controller = null;
        /// <summary>
        /// Minimum time in milliseconds that the loading popup stays open, counted from the start
        /// of each add handler.
        /// </summary>
        private int onesecond = 1000;
    }
}
