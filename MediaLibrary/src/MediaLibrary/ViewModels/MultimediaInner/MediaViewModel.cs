/*
 * Builds the media browser's view model, which starts on the first of eleven image, music and
 * video groupings. It opens items by their content type and runtime type. Opening a folder, album,
 * artist or genre pushes the current grouping on backStack and swaps in a detailed grouping.
 * Opening an image or video swaps in a player the same way. A music track instead goes to one
 * MusicPlayerViewModel that is kept for the life of this object and shown through Player over the
 * current grouping. Added and removed content is also passed to that player once it exists.
 */
using System.Linq;
using System.Threading.Tasks;
using MediaLibrary.Common;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using UIFoundation;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    public class MediaViewModel : BaseContentViewModel
    {
        /// <summary>
        /// With no media library the filter is the empty string rather than a null reference.
        /// </summary>
        protected override string ContentFilter =>
            mediaLibrary != null ? mediaLibrary.MediaContentFilter : string.Empty;

        /// <summary>
        /// A non-null value means the music player is showing, and OnBack closes it instead of
        /// leaving the grouping.
        /// </summary>
        public BaseGrouping Player
        {
            get => player;
            set
            {
                SetProperty(ref player, value);
            }
        }

        private BaseGrouping player = null;
        /// <summary>
        /// Created on the first track opened and kept afterwards, even after Player is cleared, so
        /// later tracks, additions and removals reach the same instance.
        /// </summary>
        private MusicPlayerViewModel musicPlayer = null;
        private PageViewModel parent = null;

        public MediaViewModel(IMediaLibrary mediaLibrary, IMultiScreen multiScreen, IPageController controller, MultiScreenViewModel multiScreenViewModel) :
            base(mediaLibrary, multiScreen, controller, multiScreenViewModel)
        {
            // The array order sets which grouping is shown first: ImageByDateGrouping is the first
            // entry, so it becomes CurrentGrouping below.
            Groupings = new BaseGrouping[] { new ImageByDateGrouping(mediaLibrary), new ImageByTitleGrouping(mediaLibrary), new ImageByFolderGrouping(mediaLibrary),
                    new MusicByTrackGrouping(mediaLibrary, parent), new MusicByArtistGrouping(mediaLibrary), new MusicByAlbumGrouping(mediaLibrary),
                    new MusicByGenreGrouping(mediaLibrary), new MusicByFolderGrouping(mediaLibrary), new VideoByDateGrouping(mediaLibrary),
                    new VideoByTitleGrouping(mediaLibrary), new VideoByFolderGrouping(mediaLibrary) };
            CurrentGrouping = Groupings.FirstOrDefault();
        }

        protected override async Task OnAddContent(params string[] paths)
        {
            // The library is only called when there are paths, but the music player is notified in
            // every case.
            if (paths != null && paths.Length > 0)
            {
                await mediaLibrary.AddMediaAsync(paths);
            }
            if (musicPlayer != null)
            {
                await musicPlayer.AddedFileAsync();
            }
        }


        protected override void OnOpen(object obj)
        {
            // The item opened is a single Content or the first element of an array of Content. An
            // empty array throws here.
            var contents = obj as Content[] ?? new[] { (Content)obj };
            obj = contents[0];

            if (contents[0].ContentType == ContentType.Image)
            {
                if (obj is MediaFolder)
                {
                    // Each push saves the grouping being left, so back navigation returns to it.
                    backStack.Push(CurrentGrouping);
                    CurrentGrouping = new ImageByFolderDetailedGrouping(mediaLibrary, obj as MediaFolder);
                    return;
                }
                else if (obj is MediaContent)
                {
                    backStack.Push(CurrentGrouping);
                    // currentGrouping still refers to the grouping being left at this point, so
                    // the player gets that grouping's whole list plus the chosen item.
                    CurrentGrouping = new ImagePlayerViewModel(currentGrouping.Content, obj as Content, mediaLibrary, multiScreenViewModel);
                    return;
                }
            }
            else if (contents[0].ContentType == ContentType.Music)
            {
                if (obj is Album)
                {
                    backStack.Push(CurrentGrouping);
                    CurrentGrouping = new MusicByAlbumDetailedGrouping(mediaLibrary, obj as Album);
                    return;
                }
                else if (obj is Artist)
                {
                    backStack.Push(CurrentGrouping);
                    CurrentGrouping = new MusicByArtistDetailedGrouping(mediaLibrary, obj as Artist);
                    return;
                }
                else if (obj is Genre)
                {
                    backStack.Push(CurrentGrouping);
                    CurrentGrouping = new MusicByGenreDetailedGrouping(mediaLibrary, obj as Genre, parent);
                    return;
                }
                else if (obj is MediaFolder)
                {
                    backStack.Push(CurrentGrouping);
                    CurrentGrouping = new MusicByFolderDetailedGrouping(mediaLibrary, obj as MediaFolder, parent);
                    return;
                }
                else if (obj is MediaContent)
                {
                    // Tracks do not navigate: the first track builds the player, and later ones
                    // only swap its list and selected file.
                    if (musicPlayer == null)
                    {
                        musicPlayer = new MusicPlayerViewModel(currentGrouping.Content, obj as Content, mediaLibrary, multiScreenViewModel);
                    }
                    else
                    {
                        musicPlayer.Content = currentGrouping.Content;
                        musicPlayer.SelectedFile = obj as MediaContent;
                    }

                    // There is no return after this, so opening a track also reaches base.OnOpen
                    // below.
                    Player = musicPlayer;
                }
            }
            else if (contents[0].ContentType == ContentType.Video)
            {
                if (obj is MediaFolder)
                {
                    backStack.Push(CurrentGrouping);
                    CurrentGrouping = new VideoByFolderDetailedGrouping(mediaLibrary, obj as MediaFolder);
                    return;
                }
                else if (obj is MediaContent)
                {
                    backStack.Push(CurrentGrouping);
                    CurrentGrouping = new VideoPlayerViewModel(currentGrouping.Content, obj as Content, mediaLibrary, multiScreenViewModel);
                    return;
                }
            }

            // Reached for music tracks and for any item that none of the branches above handled.
            base.OnOpen(obj);
        }

        protected override void OnBack(object obj)
        {
            // Closing the music player takes priority over normal back navigation, and one back
            // step only hides it.
            if (Player != null)
            {
                Player = null;
            }
            else
                base.OnBack(obj);
        }

        protected async override Task OnRemoveContent(params Content[] contents)
        {
            // The player is notified before the base removal runs.
            if (musicPlayer != null)
                await musicPlayer.RemoveFileAsync();

            await base.OnRemoveContent(contents);
        }
    }
}
