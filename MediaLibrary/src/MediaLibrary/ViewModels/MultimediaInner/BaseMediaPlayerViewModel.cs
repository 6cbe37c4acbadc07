using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using UIFoundation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    using SmartView2.Core.DataModels;
    using SmartView2.Core;

    /// <summary>
    /// ViewModel for Base Media Player.
    /// </summary>
    /// <seealso cref="BaseGrouping" />
    public abstract class BaseMediaPlayerViewModel : BaseGrouping
    {
        /// <summary>
        /// Holds current <see cref="SelectedFile" />.
        /// </summary>
        private Content selectedFile;

        /// <summary>
        /// Holds value of multi screen settings.
        /// </summary>
        private MultiScreenViewModel multiScreenViewModel;

        /// <summary>
        /// The command for backward playing.
        /// </summary>
        private ICommand getPreviousFile;

        /// <summary>
        /// The command for forward playing.
        /// </summary>
        private ICommand getNextFile;

        /// <summary>
        /// indexReady is true or false infomation for index availability deciding navigation in application.
        /// </summary>
        private bool indexReady;

        /// <summary>
        /// Occurs when [selected file changed].
        /// </summary>
        protected event EventHandler SelectedFileChanged;

        /// <summary>
        /// Gets or sets the <see cref="IndexReady" />.
        /// </summary>
        /// <value>
        /// The index ready flag.
        /// </value>
        public bool IndexReady
        {
            get
            {
                if (this.indexReady)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                this.indexReady = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="SelectedFile"/>.
        /// </summary>
        /// <value>
        /// The selected file.
        /// </value>
        public Content SelectedFile
        {
            get
            {
                return this.selectedFile;
            }

            set
            {
                // Uri and both navigation flags are computed from the selected file, so they are
                // raised after it is stored for bound views to refresh them.
                this.SetProperty(ref this.selectedFile, value);
                this.OnPropertyChanged(this, nameof(this.Uri));
                this.OnPropertyChanged(this, nameof(this.IsPerviousNavigation));
                this.OnPropertyChanged(this, nameof(this.IsNextNavigation));
                // The event is raised last so handlers see the new file and the already updated
                // derived properties.
                this.OnSelectedFileChanged();
            }
        }

        /// <summary>
        /// Add the file asynchronous.
        /// </summary>
        public async Task AddedFileAsync()
        {
            // Content is replaced with the whole library list of the selected file's type (videos
            // for a video, else tracks) sorted by name, not with the list passed to the constructor.
            this.Content = (this.SelectedFile.ContentType == ContentType.Video ? this.mediaLibrary.Videos : this.mediaLibrary.Tracks).OrderBy(i => i.Name);

            this.OnPropertyChanged(this, nameof(this.Content));
            this.OnPropertyChanged(this, nameof(this.IsQueueReady));
        }

        /// <summary>
        /// Removes the file asynchronous.
        /// </summary>
        public async Task RemoveFileAsync()
        {
            this.OnPropertyChanged(this, nameof(this.IsQueueReady));
        }




        /// <summary>
        /// Gets a value indicating whether the queue holds more than one file of the selected type.
        /// </summary>
        /// <value>
        /// <c>true</c> if the queue is ready; otherwise, <c>false</c>.
        /// </value>
        public bool IsQueueReady
        {
            get
            {
                // SelectedFile is read without a null check; the constructor rejects a null
                // current file, but a later null assignment would make this throw.
                if (SelectedFile.ContentType == ContentType.Audio)
                {
                    // More than one track is needed for a queue, so an empty or single-item
                    // library reports false.
                    return this.mediaLibrary.Tracks != null && this.mediaLibrary.Tracks.Count() > 1 ? true : false;
                }
                else if (SelectedFile.ContentType == ContentType.Video)
                {
                    return this.mediaLibrary.Videos != null && this.mediaLibrary.Videos.Count() > 1 ? true : false;
                }
                else return false;
            }
        }

        /// <summary>
        /// Gets URI of <see cref="SelectedFile"/>.
        /// </summary>
        /// <value>
        /// The URI.
        /// </value>
        public Uri Uri
        {
            get
            {
                if (this.selectedFile == null) return null;
                try
                {
                    // A Path that is not an absolute URI makes the constructor throw; the catch
                    // turns that into null so binding does not fail.
                    return new Uri(this.selectedFile.Path);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the multi screen view model.
        /// </summary>
        /// <value>
        /// The multi screen view model.
        /// </value>
        public MultiScreenViewModel MultiScreenViewModel
        {
            get
            {
                return this.multiScreenViewModel;
            }

            set
            {
                this.SetProperty(ref this.multiScreenViewModel, value);
            }
        }

        /// <summary>
        /// Gets the previous file command. 
        /// </summary>
        /// <value>
        /// The previous file command.
        /// </value>
        public ICommand GetPreviousFile
        {
            get
            {
                return this.getPreviousFile;
            }
        }

        /// <summary>
        /// Gets the next file command. 
        /// </summary>
        /// <value>
        /// The next file command.</value>
        public ICommand GetNextFile
        {
            get
            {
                return this.getNextFile;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMediaPlayerViewModel" /> class.
        /// </summary>
        /// <param name="files">The VideoFile.</param>
        /// <param name="currentFile">The current file.</param>
        /// <param name="mediaLibrary">The media library.</param>
        /// <param name="multiScreenViewModel">The multi screen setting view model.</param>
        /// <exception cref="ArgumentNullException">
        /// List of files can not be null.
        /// or
        /// Current File Instance can not be null.
        /// or
        /// MediaLibrary Instance can not be null.
        /// or
        /// MultiScreenViewModel Instance can not be null.
        /// </exception>
        public BaseMediaPlayerViewModel(IEnumerable<Content> files, Content currentFile, IMediaLibrary mediaLibrary, MultiScreenViewModel multiScreenViewModel)
            : base(mediaLibrary)
        {
            // Null checks run before any state is set, so a rejected call leaves no partly built
            // view model.
            if (files == null) throw new ArgumentNullException("List of files can not be null.");
            if (currentFile == null) throw new ArgumentNullException("Current File Instance can not be null.");
            if (mediaLibrary == null) throw new ArgumentNullException("MediaLibrary Instance can not be null.");
            if (multiScreenViewModel == null) throw new ArgumentNullException("MultiScreenViewModel Instance can not be null.");

            this.multiScreenViewModel = multiScreenViewModel;

            // Content must be set before SelectedFile, because the SelectedFile setter raises the
            // navigation flags, which read Content.
            this.Content = files;
            this.SelectedFile = currentFile;

            this.getPreviousFile = new UICommand(this.OnGetPreviousFile);
            this.getNextFile = new UICommand(this.OnGetNextFile);
        }

        /// <summary>
        /// Initializes this ViewModel with async operations.
        /// </summary>
        public override Task UpdateContentAsync()
        {
            this.OnPropertyChanged(this, nameof(Content));
            // Content is already set in the constructor, so this only re-raises its change and
            // completes at once.
            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// The method for change action when getting backword playing file.
        /// </summary>
        /// <param name="obj">The object.</param>
        protected virtual void OnGetPreviousFile(object obj)
        {
            var files = this.Content.ToList();
            // IndexOf returns -1 when the selected file is not in Content; then currentIndex - 1
            // is negative and the last file is chosen.
            var currentIndex = files.IndexOf(this.selectedFile);
            // Stepping back from the first file wraps to the last one, e.g. with 5 files index 0
            // moves to index 4.
            if (currentIndex - 1 < 0)
                this.SelectedFile = files[files.Count - 1];
            else
                this.SelectedFile = files[currentIndex - 1];

            // IndexReady is false only when the step landed on index 0, e.g. moving from index 1
            // to 0; a wrap to the last file leaves it true.
            this.indexReady = true;
            if (currentIndex - 1 == 0)
                this.indexReady = false;
            // The field is set directly, so the notification has to be raised here by hand.
            this.OnPropertyChanged(this, nameof(IndexReady));
        }

        /// <summary>
        /// Gets a value indicating whether this instance is pervious navigation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is pervious navigation; otherwise, <c>false</c>.
        /// </value>
        public bool IsPerviousNavigation
        {
            get
            {
                // Content is copied to a list on every read, so each access costs a full
                // enumeration.
                var files = this.Content.ToList();
                var currentIndex = files.IndexOf(this.selectedFile);
                // Only index 0 disables previous; a file missing from Content (-1) still reports
                // true.
                if (currentIndex == 0)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is next navigation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is next navigation; otherwise, <c>false</c>.
        /// </value>
        public bool IsNextNavigation
        {
            get
            {
                var files = this.Content.ToList();
                var currentIndex = files.IndexOf(this.selectedFile);
                // Only the last index disables next; an empty Content gives Count - 1 = -1, which
                // matches a missing file's -1 and reports false.
                if (currentIndex == files.Count - 1)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// The method for change action when getting forward playing file.
        /// </summary>
        /// <param name="obj">The object</param>
        protected virtual void OnGetNextFile(object obj)
        {

            var files = this.Content.ToList();
            var currentIndex = files.IndexOf(this.selectedFile);
            // Stepping forward from the last file wraps to the first, e.g. with 5 files index 4
            // moves to index 0; a missing file (-1) moves to index 0.
            if (currentIndex == files.Count - 1)
                this.SelectedFile = files[0];
            else
            {
                this.SelectedFile = files[currentIndex + 1];
            }

            this.indexReady = true;
            // IndexReady is false only when the step landed on the last index, e.g. 3 to 4 of 5
            // files; the wrap to index 0 leaves it true.
            if (currentIndex + 1 == files.Count - 1)
            this.indexReady = false;
            this.OnPropertyChanged(this, nameof(IndexReady));
        }

        /// <summary>
        /// Raises <see cref="SelectedFileChanged"/>.
        /// </summary>
        private void OnSelectedFileChanged()
        {
            this.SelectedFileChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
