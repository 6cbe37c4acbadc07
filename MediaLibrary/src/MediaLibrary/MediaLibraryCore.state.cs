/*
 * Holds the library's content, folder and music-tag lists, persists them and raises its change
 * events. InitializeAsync fills the lists from JSON files in the settings folder, then sets
 * isInitialized; adds go through AddContent, which locks a list and may raise Updated, and
 * UpdateTrack links tracks to shared artist, album and genre objects. UpdateMediaLibrarySettings
 * and UpdateMediaSettings snapshot the lists and write them with WriteSettings, and Dispose
 * cancels pending work and detaches folder watchers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SmartView2.Core;
using SmartView2.Core.DataModels;

namespace MediaLibrary
{
    /// <summary>
    /// The library's lists, its settings and its events. The lists are kept as JSON in the folder
    /// the library is given, one file for each content type and one for the media list.
    /// </summary>
    public partial class MediaLibraryCore : IMediaLibrary, IDisposable
    {
        private const string DefaultMyFavouritePath = "My Favourite";
        private const string DefaultRecentPath = "Recently Played";
        private const string ImagePreviewConverterWithDefault = "";
        private const string VideoPreviewImConverterWithDefault = "";
        private const int maxWidth = 3840;
        private const int maxHeight = 2160;

        /// <summary>
        /// TryAddFile matches a lower-cased extension by substring against these lists, e.g. ".mp3"
        /// is found in "*.mp3".
        /// </summary>
        private readonly string[] imageSearchPattern = { "*.jpg", "*.jpeg", "*.png", "*.bmp", "*.gif" };
        private readonly string[] trackSearchPattern = { "*.mp3", "*.m4a", "*.wma", "*.flac", "*.wav", "*.ogg" };
        private readonly string[] videoSearchPattern = { "*.mp4", "*.avi", "*.mkv", "*.wmv", "*.mpg", "*.mov", "*.m4v" };
        /// <summary>
        /// Narrower than the three search lists: it leaves out .gif, .wav, .ogg, .mov and .m4v.
        /// </summary>
        private readonly string[] supportedMediaPattern = { "*.jpg", "*.jpeg", "*.png", "*.bmp", "*.mp3", "*.m4a", "*.wma", "*.flac", "*.mp4", "*.avi", "*.mkv", "*.wmv", "*.mpg" };

        /// <summary>
        /// Each content list is locked on itself whenever AddContent or the id lookups touch it.
        /// </summary>
        private readonly ObservableCollection<Content> images = new ObservableCollection<Content>();
        private readonly ObservableCollection<Content> tracks = new ObservableCollection<Content>();
        private readonly ObservableCollection<Content> videos = new ObservableCollection<Content>();
        /// <summary>
        /// Not readonly: the Media setter can swap it, and InitializeAsync restores into whichever
        /// list is set when it runs.
        /// </summary>
        private ObservableCollection<Content> media = new ObservableCollection<Content>();
        private readonly ObservableCollection<MediaFolder> imageDirectories = new ObservableCollection<MediaFolder>();
        private readonly ObservableCollection<MediaFolder> trackDirectories = new ObservableCollection<MediaFolder>();
        private readonly ObservableCollection<MediaFolder> videoDirectories = new ObservableCollection<MediaFolder>();
        /// <summary>
        /// Filled from Track.json and by UpdateTrack, which looks up and adds under a lock on each
        /// list.
        /// </summary>
        private readonly List<Artist> artists = new List<Artist>();
        private readonly List<Album> albums = new List<Album>();
        private readonly List<Genre> genres = new List<Genre>();
        private readonly List<MediaFolder> allContentsFromConnectedLibraries = new List<MediaFolder>();

        /// <summary>
        /// Folder of the JSON files; WriteSettings creates it if missing.
        /// </summary>
        private readonly string settingsFolder;
        /// <summary>
        /// Serializes writes so settings files are never written at the same time.
        /// </summary>
        private readonly object settingsLock = new object();
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Set only after all four files have been restored; if reading one throws, the task faults
        /// and this stays false.
        /// </summary>
        private bool isInitialized;
        private bool isFirst = true;
        private bool issubdirectory;
        private int isUnsupportedCount;
        private int totalfiles;
        private int remfiles;
        private int currentprogresscount;
        private int progresspercent;
        private string localDataDir;

        public MediaLibraryCore(string settingsFolder)
        {
            this.settingsFolder = settingsFolder;
        }

        public event EventHandler ContentAlreadyExist;

        public event EventHandler AddinglistMessage;

        public event EventHandler<ContentTypeEventArgs> Updated;

        /// <summary>
        /// Carries the percent passed to OnProgressBarUpdate.
        /// </summary>
        public event EventHandler<int> ProgressBarUpdate;

        /// <summary>
        /// Fixed ids, the same on every run, so parent ids saved in the JSON files still match
        /// after a restart.
        /// </summary>
        public Guid RootImageDefaultGuid { get; } = new Guid("192A4F10-C240-4010-9B44-7AA84737DDCA");

        public Guid RootTrackDefaultGuid { get; } = new Guid("292A4F10-C240-4010-9B44-7AA84737DDCB");

        public Guid RootVideoDefaultGuid { get; } = new Guid("392A4F10-C240-4010-9B44-7AA84737DDCC");

        public Guid ImageDefaultGuid { get; } = new Guid("192A4F10-C240-4010-9B44-7AA84737DDCD");

        public Guid TrackDefaultGuid { get; } = new Guid("292A4F10-C240-4010-9B44-7AA84737DDCE");

        public Guid VideoDefaultGuid { get; } = new Guid("392A4F10-C240-4010-9B44-7AA84737DDCF");

        /// <summary>
        /// File-dialog filter: "Media files|*.jpg;*.jpeg;...;*.m4v", all image, track and video
        /// patterns joined by ';'.
        /// </summary>
        public string MediaContentFilter
        {
            get { return "Media files|" + string.Join(";", imageSearchPattern.Concat(trackSearchPattern).Concat(videoSearchPattern)); }
        }

        public ObservableCollection<Content> Media
        {
            get { return media; }
            set { media = value; }
        }

        /// <summary>
        /// Tracks and Videos return the live lists, not copies.
        /// </summary>
        public IEnumerable<Content> Tracks
        {
            get { return tracks; }
        }

        public IEnumerable<Content> Videos
        {
            get { return videos; }
        }

        public bool MediaItemExist { get; set; }

        public int MediaItemCount { get; set; }

        private int MediaExist { get; set; }

        private bool DoNotUseMetaData { get; }

        /// <summary>
        /// Loads the lists saved in the settings folder and watches their folders again.
        /// </summary>
        public Task InitializeAsync()
        {
            // Runs on the thread pool. Track.json is read first because it also carries the
            // artists, albums and genres; Media.json is written with no folders, so the null
            // folder list passed for it is never reached.
            return Task.Run(() =>
            {
                var settings = ReadSettings("Track");
                artists.AddRange(settings.Artists);
                albums.AddRange(settings.Albums);
                genres.AddRange(settings.Genres);
                Restore(settings, tracks, trackDirectories);
                Restore(ReadSettings("Image"), images, imageDirectories);
                Restore(ReadSettings("Video"), videos, videoDirectories);
                Restore(ReadSettings("Media"), media, null);
                isInitialized = true;
            });
        }

        public void Dispose()
        {
            // Cancels first, then unhooks OnFolderModified and removes the watcher of each folder
            // in all three lists; the folder lists are not locked here.
            cancellationTokenSource.Cancel();
            foreach (var directory in imageDirectories.Concat(trackDirectories).Concat(videoDirectories))
            {
                directory.FolderModified -= OnFolderModified;
                directory.DeleteFolderWatcher();
            }
        }

        private Task<int> TryAddFolder(string path)
        {
            return SearchMediaContent(path);
        }

        /// <summary>
        /// Example: "Song.MP3" gives ".mp3", which no image pattern contains but "*.mp3" does, so
        /// the file goes to tracks. Images are checked first, then tracks, then videos; no match
        /// returns 0 without adding anything.
        /// </summary>
        private async Task<int> TryAddFile(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            if (imageSearchPattern.Any(i => i.Contains(extension)))
                return await CreateMediaFolderAsync(path, images, imageDirectories, ContentType.Image, imageSearchPattern);
            if (trackSearchPattern.Any(i => i.Contains(extension)))
                return await CreateMediaFolderAsync(path, tracks, trackDirectories, ContentType.Track, trackSearchPattern);
            if (videoSearchPattern.Any(i => i.Contains(extension)))
                return await CreateMediaFolderAsync(path, videos, videoDirectories, ContentType.Video, videoSearchPattern);
            return 0;
        }

        /// <summary>
        /// The lock covers only the Add; Updated is raised after it is released, so handlers do not
        /// run while the list is locked.
        /// </summary>
        private void AddContent(IList<Content> contentList, Content content, bool isAddNotificationRequired)
        {
            lock (contentList)
            {
                contentList.Add(content);
            }
            if (isAddNotificationRequired)
                Updated?.Invoke(this, new ContentTypeEventArgs(content.ContentType));
        }

        /// <summary>
        /// Gives the content its preview and makes it the folder's cover when the folder has none
        /// or when overwrite is set.
        /// </summary>
        private void UpdateCoverImage(MediaFolder directory, Content content, bool overwrite)
        {
            // The preview is computed before the check, so with overwrite set a non-image leaves
            // the folder with a null preview, since GetPreview gives null for it.
            content.Preview = GetPreview(content.Path, content.ContentType, content.ID);
            if (overwrite || directory.Preview == null)
                directory.Preview = content.Preview;
        }

        /// <summary>
        /// A picture is its own preview; other files have none.
        /// </summary>
        private Uri GetPreview(string path, ContentType contentType, Guid id)
        {
            // new Uri needs an absolute path; a relative one throws UriFormatException.
            return contentType == ContentType.Image ? new Uri(path) : null;
        }

        /// <summary>
        /// Reads the track's tags and files it under its artist, album and genre. It is false when
        /// the file's tags cannot be read.
        /// </summary>
        private bool UpdateTrack(Track track)
        {
            // Any failure to open or parse the file returns false before any list or count
            // changes.
            TagLib.Tag tag;
            try
            {
                using (var file = TagLib.File.Create(track.Path))
                {
                    tag = file.Tag;
                }
            }
            catch (Exception)
            {
                return false;
            }

            track.TrackNumber = tag.Track;
            // An artist name already on the track is kept; otherwise the first album artist, else
            // "Unknown Artist".
            track.ArtistName = track.ArtistName ?? tag.FirstAlbumArtist ?? "Unknown Artist";
            lock (artists)
            {
                track.Artist = artists.FirstOrDefault(i => i.Name == track.ArtistName);
                if (track.Artist == null)
                {
                    track.Artist = new Artist(track.ArtistName);
                    artists.Add(track.Artist);
                }
                // Counts rise on every call, so updating the same track twice counts it twice.
                track.Artist.TrackCount++;
            }
            string albumName = tag.Album ?? "Unknown Album";
            lock (albums)
            {
                // Albums are matched by name and artist id, so the same album name under two
                // artists gives two albums; AlbumCount rises only when an album is created.
                track.Album = albums.FirstOrDefault(i => i.Name == albumName && i.Parent == track.Artist.ID);
                if (track.Album == null)
                {
                    track.Album = new Album(albumName) { Parent = track.Artist.ID };
                    albums.Add(track.Album);
                    track.Artist.AlbumCount++;
                }
                track.Album.TrackCount++;
            }
            string genreName = tag.FirstGenre ?? "Unknown Genre";
            lock (genres)
            {
                // Genres are matched by name alone and shared across artists.
                track.Genre = genres.FirstOrDefault(i => i.Name == genreName);
                if (track.Genre == null)
                {
                    track.Genre = new Genre(genreName);
                    genres.Add(track.Genre);
                }
                track.Genre.TrackCount++;
            }
            return true;
        }

        private int GetFileCount(string path, string searchPattern, SearchOption searchOption)
        {
            // Counts by enumerating every match; with AllDirectories an unreadable subfolder
            // throws UnauthorizedAccessException.
            return Directory.EnumerateFiles(path, searchPattern, searchOption).Count();
        }

        private static double Convert100NanosecondsToMilliseconds(double value)
        {
            // 10,000 ticks of 100 ns make a millisecond, e.g. 25,000,000 becomes 2,500.
            return value / 10000;
        }

        private void OnContentAlreadyExist()
        {
            // With no subscribers the null-conditional call does nothing.
            ContentAlreadyExist?.Invoke(this, EventArgs.Empty);
        }

        private void OnAddinglistMessage()
        {
            AddinglistMessage?.Invoke(this, EventArgs.Empty);
        }

        private void OnProgressBarUpdate(int percent)
        {
            ProgressBarUpdate?.Invoke(this, percent);
        }

        #region Settings

        /// <summary>
        /// Auto writes $type only where the runtime type differs from the declared one, so a
        /// derived object in List&lt;Content&gt; loads back as its own type; Objects writes
        /// $id/$ref, so an artist shared by many tracks and the Artists list loads as one object.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects
        };

        /// <summary>
        /// Every list starts empty, so a file without a property still loads an empty list.
        /// </summary>
        private class LibrarySettings
        {
            public List<Artist> Artists { get; set; } = new List<Artist>();

            public List<Album> Albums { get; set; } = new List<Album>();

            public List<Genre> Genres { get; set; } = new List<Genre>();

            public List<MediaFolder> Directories { get; set; } = new List<MediaFolder>();

            public List<Content> Contents { get; set; } = new List<Content>();
        }

        /// <summary>
        /// Saves the contents and folders of one content type; the music type keeps its artists,
        /// albums and genres with them.
        /// </summary>
        private void UpdateMediaLibrarySettings(ContentType contentType)
        {
            // Copies are taken so serializing does not walk the live lists; other content types
            // write nothing.
            switch (contentType)
            {
                case ContentType.Image:
                    WriteSettings("Image", new LibrarySettings { Contents = new List<Content>(images), Directories = new List<MediaFolder>(imageDirectories) });
                    break;
                case ContentType.Track:
                    WriteSettings("Track", new LibrarySettings
                    {
                        Artists = new List<Artist>(artists),
                        Albums = new List<Album>(albums),
                        Genres = new List<Genre>(genres),
                        Contents = new List<Content>(tracks),
                        Directories = new List<MediaFolder>(trackDirectories)
                    });
                    break;
                case ContentType.Video:
                    WriteSettings("Video", new LibrarySettings { Contents = new List<Content>(videos), Directories = new List<MediaFolder>(videoDirectories) });
                    break;
            }
        }

        /// <summary>
        /// Saves the media list with the three content types that its files were added to.
        /// </summary>
        private void UpdateMediaSettings()
        {
            // Writes four files, each in its own lock, so the group is not saved atomically.
            WriteSettings("Media", new LibrarySettings { Contents = new List<Content>(media) });
            UpdateMediaLibrarySettings(ContentType.Image);
            UpdateMediaLibrarySettings(ContentType.Track);
            UpdateMediaLibrarySettings(ContentType.Video);
        }

        /// <summary>
        /// Overwrites the whole file, e.g. "Track" goes to Track.json in the settings folder.
        /// </summary>
        private void WriteSettings(string name, LibrarySettings settings)
        {
            lock (settingsLock)
            {
                Directory.CreateDirectory(settingsFolder);
                File.WriteAllText(Path.Combine(settingsFolder, name + ".json"), JsonConvert.SerializeObject(settings, jsonSettings));
            }
        }

        private LibrarySettings ReadSettings(string name)
        {
            string path = Path.Combine(settingsFolder, name + ".json");
            // A missing file gives empty settings; reads do not take settingsLock.
            return File.Exists(path) ? JsonConvert.DeserializeObject<LibrarySettings>(File.ReadAllText(path), jsonSettings) : new LibrarySettings();
        }

        private void Restore(LibrarySettings settings, IList<Content> contentList, IList<MediaFolder> directories)
        {
            // Restored items are added without locks or Updated events.
            foreach (var content in settings.Contents)
                contentList.Add(content);
            foreach (var directory in settings.Directories)
            {
                // A folder whose path is gone is still listed but gets no watcher and no
                // FolderModified handler.
                if (Directory.Exists(directory.Path))
                {
                    directory.FolderModified += OnFolderModified;
                    directory.AddFolderWatcher(new FolderWatcher());
                }
                directories.Add(directory);
            }
        }

        #endregion
    }
}
