using MediaLibrary;
using MediaLibrary.ViewModels;
using MediaLibrary.ViewModels.MultimediaInner;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UIFoundation;
using UIFoundation.Navigation;
using Xunit;
using System.Collections.Concurrent;

namespace Tests
{
    public class MediaLibraryTests
    {
        /// <summary>
        /// A folder with a picture and a tagged mp3, and a subfolder with a video.
        /// </summary>
        internal static string MakeMediaFolder()
        {
            // The random parent keeps tests from colliding, while the fixed name "Holiday" is the
            // folder grouping name the tests expect.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Holiday");
            Directory.CreateDirectory(Path.Combine(folder, "Clips"));
            File.WriteAllBytes(Path.Combine(folder, "beach.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            // The video is 64 zero bytes, so the library has to take it by its .mp4 name.
            File.WriteAllBytes(Path.Combine(folder, "Clips", "waves.mp4"), new byte[64]);
            string song = Path.Combine(folder, "song.mp3");
            var frame = new byte[417];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0x64;
            // The song is eight copies of one 417-byte frame, which TagLib must accept as mp3 for
            // the tagging below to work.
            File.WriteAllBytes(song, Enumerable.Repeat(frame, 8).SelectMany(i => i).ToArray());
            // These tags give the artist, album and genre groupings that later tests look up.
            using (var tagged = TagLib.File.Create(song))
            {
                tagged.Tag.AlbumArtists = new[] { "The Band" };
                tagged.Tag.Album = "First Album";
                tagged.Tag.Genres = new[] { "Jazz" };
                tagged.Save();
            }
            return folder;
        }

        private static async Task<IMediaLibrary> NewLibrary(string settingsFolder)
        {
            // InitializeAsync must finish before the library is used; the uninitialized case is
            // tested on its own below.
            var library = new MediaLibraryCore(settingsFolder);
            await library.InitializeAsync();
            return library;
        }

        private static string Settings()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        // Under Mono no page can load, so the real Controller has no current page to tie popups to.
        private class PageController : IPageController
        {
            /// <summary>
            /// CreatePopup puts the popup into PopupsCollection through PopupWrapper, so an empty
            /// collection means every popup was closed again.
            /// </summary>
            public ObservableCollection<PopupViewModel> PopupsCollection { get; } = new ObservableCollection<PopupViewModel>();
            public PopupWrapper CreatePopup(PopupViewModel vm, bool ignoreRelationWithCurrentVM = false) => new PopupWrapper(PopupsCollection, vm);
            /// <summary>
            /// Members the tests never expect to be used throw, so any unexpected use fails the
            /// test.
            /// </summary>
            public NavigationAwareViewModel CurrentVM => throw new NotSupportedException();
            public bool CanGoBack => throw new NotSupportedException();
            public ObservableCollection<TostMessage> NotificationsCollection => throw new NotSupportedException();
            public IDispatcher Dispatcher => throw new NotSupportedException();
            public bool IsDesignMode => throw new NotSupportedException();
            public ObservableCollection<string> Messages { get; } = new ObservableCollection<string>();
            public void ShowMessage(string message) => Messages.Add(message);
            public Task Navigate(PageViewModel viewModel, bool ignoreBackStack = false, bool fromTvVideo = false, NavigationAwareViewModel.TypeViewModel typevm = NavigationAwareViewModel.TypeViewModel.none) => throw new NotSupportedException();
            public Task Push(PageViewModel vm) => throw new NotSupportedException();
            public Task GoBack() => throw new NotSupportedException();
            public Task<bool> GoBack(Type vmType) => throw new NotSupportedException();
            public Task Deinitialize() => throw new NotSupportedException();
            public IPageController GetController() => throw new NotSupportedException();
        }

#pragma warning disable 67
        /// <summary>
        /// Warning 67 is the compiler's notice that an event is never raised; these events only
        /// satisfy IMultiScreen.
        /// </summary>
        private class TvQueue : IMultiScreen
        {
            public event EventHandler MultiscreenMediaFileNotFound, MultiscreenMediaFileCountExceed, MultiscreenStartFailed, PushToTvEnded,
                ContentAlreadySelected, ContentUnSupported, MultiScreenContentBroken, MultiScreenContentNotSupported, MultiScreenContentFailed;
            public event EventHandler<MediaQueueEventArgs> PushToTvQueueEnded;
            /// <summary>
            /// Pushed completes on the first PushMediaToTvQueue; TrySetResult ignores any later
            /// pushes.
            /// </summary>
            public TaskCompletionSource<ObservableCollection<Content>> Pushed = new TaskCompletionSource<ObservableCollection<Content>>();
            public ObservableCollection<Content> MediaQueue { get; } = new ObservableCollection<Content>();
            public int Index { get; set; }
            public void QueueNext(int index) { }
            public void PushMediaToTvQueue(ObservableCollection<Content> contents) { Pushed.TrySetResult(contents); }
            public void DeleteQueueItem(params Content[] contents) { }
            public void Close(bool isAppClosing) { }
        }
#pragma warning restore 67

        // The multimedia page's MediaViewModel with the multiscreen view model that the page makes.
        private static MediaViewModel NewMediaPage(IMediaLibrary library, IMultiScreen tv)
        {
            // The page and its MultiScreenViewModel share the same IMultiScreen, as the real page
            // does.
            return new MediaViewModel(library, tv, new PageController(), new MultiScreenViewModel(tv));
        }

        [Fact]
        public async Task AddMediaFillsTheGroupingsAndASecondAddReportsContentAlreadyExist()
        {
            string folder = MakeMediaFolder();
            using (var library = await NewLibrary(Settings()))
            {
                // added counts AddinglistMessage raises, and progress keeps the last
                // ProgressBarUpdate value.
                int added = 0, progress = 0;
                library.AddinglistMessage += (s, e) => added++;
                library.ProgressBarUpdate += (s, e) => progress = e;
                await library.AddMediaAsync(new[] { folder });

                Assert.Equal(3, library.Media.Count);
                Assert.Equal(1, added);
                Assert.True(progress > 0);
                // Images grouped by Folders_All give the Holiday folder, while grouping by Date
                // lists the picture itself.
                Assert.Equal("Holiday", Assert.Single(await library.GetImagesByGroupAsync(GroupType.Folders_All)).Name);
                Assert.Equal("beach.jpg", Assert.Single(await library.GetImagesByGroupAsync(GroupType.Date)).Name);
                // The video's folder grouping is the Clips subfolder, not Holiday.
                Assert.Equal("Clips", Assert.Single(await library.GetVideosByGroupAsync(GroupType.Folder)).Name);
                var artist = Assert.Single(await library.GetTracksByGroupAsync(GroupType.Artist));
                Assert.Equal("The Band", artist.Name);
                Assert.Equal("First Album", Assert.Single(await library.GetTracksByGroupAsync(GroupType.Albums_All)).Name);
                Assert.Equal("Jazz", Assert.Single(await library.GetTracksByGroupAsync(GroupType.Genre)).Name);
                // The artist's ID from the grouping selects its tracks.
                Assert.Equal("song.mp3", Assert.Single(await library.GetTracksByArtistId(artist.ID)).Name);

                int exist = 0;
                library.ContentAlreadyExist += (s, e) => exist++;
                progress = 0;
                // Re-adding the whole folder still drives progress to 100 and raises
                // ContentAlreadyExist once.
                await library.AddMediaAsync(new[] { folder });
                Assert.Equal(100, progress);
                // Adding one file already present raises it again, so exist is 2 and the count
                // stays 3.
                await library.AddMediaAsync(new[] { Path.Combine(folder, "beach.jpg") });
                Assert.Equal(2, exist);
                Assert.True(library.MediaItemExist);
                Assert.Equal(3, library.Media.Count);
            }
        }

        [Fact]
        public async Task AddingByKindScansFoldersWithADotInTheirNameAndSkipsAFileWithoutExtension()
        {
            // The folder becomes "Holiday.2020", its subfolder gets a leading dot, and a file
            // without an extension is added beside them.
            string holiday = MakeMediaFolder(), folder = holiday + ".2020";
            Directory.Move(holiday, folder);
            Directory.Move(Path.Combine(folder, "Clips"), Path.Combine(folder, ".Clips"));
            File.WriteAllText(Path.Combine(folder, "README"), "notes");
            using (var library = await NewLibrary(Settings()))
            {
                await library.AddContentAsync(new[] { folder });

                // Three items means README was skipped while both dotted folders were scanned.
                Assert.Equal(3, library.Media.Count);
                Assert.Equal("Holiday.2020", Assert.Single(await library.GetImagesByGroupAsync(GroupType.Folder)).Name);
                Assert.Equal(".Clips", Assert.Single(await library.GetVideosByGroupAsync(GroupType.Folder)).Name);
            }
        }

        [Fact]
        public void DroppingFilesOnALibraryNotYetInitializedClosesTheLoadingPopupAndShowsAnError()
        {
            var controller = new PageController();
            // This library is never initialized.
            using (var library = new MediaLibraryCore(Settings()))
            {
                var page = new MediaViewModel(library, new TvQueue(), controller, new MultiScreenViewModel(new TvQueue()));

                // The asserts run right after Execute, so the command must close its loading popup
                // and show its message before it returns.
                page.AddFileByDragCommand.Execute(new[] { MakeMediaFolder() });
                Assert.Empty(controller.PopupsCollection);
                // Exactly one message is shown, the localized error text.
                Assert.Equal(LocalizationSource.Properties.ResourcesModel.Instanse.COM_SID_ERROR_KR_ERROR, Assert.Single(controller.Messages));
            }
        }

        [Fact]
        public async Task RemovalsTakeOutWhatTheyNameAndADeletedFileLeavesTheLibrary()
        {
            string folder = MakeMediaFolder();
            using (var library = await NewLibrary(Settings()))
            {
                await library.AddMediaAsync(new[] { folder });
                var picture = library.Media.Single(i => i.ContentType == ContentType.Photo);
                // Removal is by ID, and the removed item leaves Media.
                await library.RemoveMedia(new[] { picture.ID });
                Assert.DoesNotContain(picture, library.Media);

                var genre = Assert.Single(await library.GetTracksByGroupAsync(GroupType.Genre));
                // The only genre holds the only track, so removing it also empties Tracks.
                await library.RemoveGenres(new[] { genre.ID });
                Assert.Empty(await library.GetTracksByGroupAsync(GroupType.Genre));
                Assert.Empty(library.Tracks);

                // Deleting the file on disk must take the video out of the library without a call;
                // this polls up to 50 × 100 ms = 5 s for that.
                File.Delete(Path.Combine(folder, "Clips", "waves.mp4"));
                for (int i = 0; i < 50 && library.Videos.Any(); i++)
                    Thread.Sleep(100);
                Assert.Empty(library.Videos);
            }
        }

        [Fact]
        public async Task ANewLibraryOnTheSameFolderLoadsTheSavedContent()
        {
            string folder = MakeMediaFolder();
            string settings = Settings();
            // The first library is disposed before a second one opens the same settings folder, so
            // the second can only see what was saved.
            using (var library = await NewLibrary(settings))
                await library.AddMediaAsync(new[] { folder });

            using (var library = await NewLibrary(settings))
            {
                Assert.Equal(3, library.Media.Count);
                // The album grouping's ID narrows the same call to that album's tracks.
                var album = Assert.Single(await library.GetTracksByGroupAsync(GroupType.Album));
                Assert.Equal("song.mp3", Assert.Single(await library.GetTracksByGroupAsync(GroupType.Album, album.ID)).Name);
                // The Default grouping with the folder's ID lists that folder's images: exactly
                // one.
                Assert.Single(await library.GetImagesByGroupAsync(GroupType.Default, (await library.GetImagesByGroupAsync(GroupType.Folder)).Single().ID));

                int exist = 0;
                library.ContentAlreadyExist += (s, e) => exist++;
                // Re-adding the folder to the reloaded library raises ContentAlreadyExist once, as
                // in a library that never closed.
                await library.AddMediaAsync(new[] { folder });
                Assert.Equal(1, exist);
            }
        }

        [Fact]
        public async Task OpenShowsThePickedFolderThenThePickedPictureInThePlayerAndBackReturnsAndAMusicFolderShowsItsTracks()
        {
            string folder = MakeMediaFolder();
            using (var library = await NewLibrary(Settings()))
            {
                await library.AddMediaAsync(new[] { folder });
                var holiday = Assert.Single(await library.GetImagesByGroupAsync(GroupType.Folder));
                var page = NewMediaPage(library, new TvQueue());

                // OpenCommand takes an array holding a folder grouping and opens its detailed
                // view.
                page.OpenCommand.Execute(new Content[] { holiday });
                var inFolder = Assert.IsType<ImageByFolderDetailedGrouping>(page.CurrentGrouping);
                // The folder's content is loaded before it is opened, because the next Execute
                // passes that content.
                await inFolder.UpdateContentAsync();
                page.OpenCommand.Execute(inFolder.Content.ToArray());
                Assert.Equal("beach.jpg", Assert.IsType<ImagePlayerViewModel>(page.CurrentGrouping).SelectedFile.Name);

                // Two steps back lead from the player through the folder view to the date grouping
                // of images.
                page.GoBack.Execute(null);
                page.GoBack.Execute(null);
                Assert.IsType<ImageByDateGrouping>(page.CurrentGrouping);
                // A single Content, not in an array, opens the folder as well.
                page.OpenCommand.Execute(holiday);
                Assert.IsType<ImageByFolderDetailedGrouping>(page.CurrentGrouping);
                page.GoBack.Execute(null);

                // The music folder grouping opens a MusicByFolderDetailedGrouping that lists the
                // song.
                page.OpenCommand.Execute(new Content[] { Assert.Single(await library.GetTracksByGroupAsync(GroupType.Folder)) });
                var musicFolder = Assert.IsType<MusicByFolderDetailedGrouping>(page.CurrentGrouping);
                await musicFolder.UpdateContentAsync();
                Assert.Equal("song.mp3", Assert.Single(musicFolder.Content).Name);
            }
        }

        [Fact]
        public async Task AVideoAddedWhileAVideoPlaysJoinsItsListOfVideos()
        {
            string folder = MakeMediaFolder();
            using (var library = await NewLibrary(Settings()))
            {
                await library.AddMediaAsync(new[] { folder });
                var video = library.Videos.Single();
                // The player starts with the library's only video as both its list and its
                // selection.
                var player = new VideoPlayerViewModel(new[] { video }, video, library, new MultiScreenViewModel(new TvQueue()));

                string surf = Path.Combine(folder, "Clips", "surf.mp4");
                File.WriteAllBytes(surf, new byte[64]);
                // surf.mp4 is added to the same Clips folder after the player exists.
                await library.AddMediaAsync(new[] { surf });
                // AddedFileAsync refreshes the player's list from the library; the expected order
                // puts surf.mp4 before waves.mp4.
                await player.AddedFileAsync();
                Assert.Equal(new[] { "surf.mp4", "waves.mp4" }, player.Content.Select(i => i.Name));
            }
        }

        [Fact]
        public async Task InShuffleRepeatOnePlaysTheLastShuffledTrackAgain()
        {
            using (var library = await NewLibrary(Settings()))
            {
                // Four tracks exist only in memory, which is enough for the player's shuffle
                // logic.
                var tracks = Enumerable.Range(0, 4).Select(i => new Track("t" + i) { ContentType = ContentType.Music }).ToArray();
                var player = new MusicPlayerViewModel(tracks, tracks[0], library, new MultiScreenViewModel(new TvQueue()));
                player.IsRandom = true;
                player.IsRepeat = false;
                // With IsRandom on, RandomFile gives the tracks the priorities 0 to 3, and the
                // test picks the one with priority 3.
                player.RandomFile.Execute(null);
                var last = tracks.Single(i => i.Priority == tracks.Length - 1);
                player.SelectedFile = last;

                // With IsRepeat off, the end of that track keeps it selected and leaves its
                // priority unchanged.
                player.MediaFileEnded.Execute(null);
                Assert.Same(last, player.SelectedFile);
                Assert.Equal(tracks.Length - 1, last.Priority);
            }
        }

        [Fact]
        public async Task PushToQueueSendsTheTracksOfThePickedAlbumToTheTv()
        {
            string folder = MakeMediaFolder();
            using (var library = await NewLibrary(Settings()))
            {
                await library.AddMediaAsync(new[] { folder });
                var album = Assert.Single(await library.GetTracksByGroupAsync(GroupType.Albums_All));
                var tv = new TvQueue();
                var page = NewMediaPage(library, tv);

                // In selection mode the command parameter is a list of picked items; here it holds
                // the album grouping.
                page.IsSelectionMode = true;
                page.PushToQueueCommand.Execute(new object[] { album });
                // The push happens off this thread; WhenAny against a 5 s delay fails the test if
                // Pushed has not completed first.
                Assert.Same(tv.Pushed.Task, await Task.WhenAny(tv.Pushed.Task, Task.Delay(5000)));
                // The album is expanded to its tracks before the push.
                Assert.Equal("song.mp3", Assert.Single(tv.Pushed.Task.Result).Name);
            }
        }

        [Fact]
        public async Task PushToQueueSendsAPickedTrackAsItIsAndAnEmptySelectionSendsNothing()
        {
            string folder = MakeMediaFolder();
            using (var library = await NewLibrary(Settings()))
            {
                await library.AddMediaAsync(new[] { folder });
                var song = library.Media.Single(i => i.ContentType == ContentType.Music);
                var tv = new TvQueue();
                // Outside selection mode a single Content is pushed as the same object.
                NewMediaPage(library, tv).PushToQueueCommand.Execute(song);
                Assert.Same(tv.Pushed.Task, await Task.WhenAny(tv.Pushed.Task, Task.Delay(5000)));
                Assert.Same(song, Assert.Single(tv.Pushed.Task.Result));

                tv = new TvQueue();
                var page = NewMediaPage(library, tv);
                page.IsSelectionMode = true;
                // An empty selection still pushes, but with an empty collection, and it ends
                // selection mode.
                page.PushToQueueCommand.Execute(new object[0]);
                Assert.Same(tv.Pushed.Task, await Task.WhenAny(tv.Pushed.Task, Task.Delay(5000)));
                Assert.Empty(tv.Pushed.Task.Result);
                Assert.False(page.IsSelectionMode);
            }
        }

        /// <summary>
        /// Sends a raw GET so that a path with "../" goes out as written, which System.Uri would
        /// otherwise collapse. It reads until the server closes the connection and splits the reply
        /// at the first blank line into head and body.
        /// </summary>
        private static byte[] Get(string serverUrl, string path, out string head)
        {
            var uri = new Uri(serverUrl);
            using (var client = new System.Net.Sockets.TcpClient(uri.Host, uri.Port))
            using (var stream = client.GetStream())
            using (var all = new MemoryStream())
            {
                byte[] request = System.Text.Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: " + uri.Authority + "\r\n\r\n");
                stream.Write(request, 0, request.Length);
                stream.CopyTo(all);
                byte[] bytes = all.ToArray();
                // If the reply has no blank line, end is -1 and the GetString below throws.
                int end = System.Text.Encoding.ASCII.GetString(bytes).IndexOf("\r\n\r\n", StringComparison.Ordinal);
                head = System.Text.Encoding.ASCII.GetString(bytes, 0, end);
                return bytes.Skip(end + 4).ToArray();
            }
        }

        [Fact]
        public void IconHandlerServesAPictureFromDataBesideTheProgramAsPngAndRefusesANameOutsideIt()
        {
            // data must sit beside the entry assembly, so the test writes its pictures there and
            // deletes them in finally.
            string home = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string name = Path.GetRandomFileName() + ".png";
            Directory.CreateDirectory(Path.Combine(home, "data"));
            using (var picture = new System.Drawing.Bitmap(3, 2))
            {
                picture.SetPixel(1, 1, System.Drawing.Color.Red);
                // The same 3×2 picture with one red pixel is saved under data and beside it.
                picture.Save(Path.Combine(home, "data", name), System.Drawing.Imaging.ImageFormat.Png);
                picture.Save(Path.Combine(home, name), System.Drawing.Imaging.ImageFormat.Png);
            }
            try
            {
                using (var server = new HTTP.HttpServer("127.0.0.1", 0))
                {
                    // IconHandler is given null here and must still serve files from data.
                    server.AddHandler(new MediaLibrary.Multisharing.MultiScreen.HttpHandler.IconHandler(null));
                    byte[] body = Get(server.ServerUrl, "/icon/" + name, out string head);
                    Assert.StartsWith("HTTP/1.1 200", head);
                    Assert.Contains("Content-Type: image/png", head);
                    // The body must be PNG bytes that decode to the same red pixel.
                    Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, body.Take(4));
                    using (var served = new System.Drawing.Bitmap(new MemoryStream(body)))
                        Assert.Equal(System.Drawing.Color.Red.ToArgb(), served.GetPixel(1, 1).ToArgb());
                    File.Copy(Path.Combine(home, name), Path.Combine(home, "data", name), true);

                    // A name that climbs out of data is answered with status 500.
                    Get(server.ServerUrl, "/icon/../" + name, out head);
                    Assert.StartsWith("HTTP/1.1 500", head);
                }
            }
            finally
            {
                File.Delete(Path.Combine(home, "data", name));
                File.Delete(Path.Combine(home, name));
            }
        }

        [Fact]
        public async Task LoggingPostsAFullBatchToThePolicyUrlAndReportsAServerThatIsGone()
        {
            string received, policy;
            using (var server = new StandInLogServer())
            {
                // tempFolderPath is joined to file names with no separator, so it must already end
                // with one.
                LoggingInfoLib.LogGenaration.StartThread();
                string folder = LoggingInfoLib.LogGenaration.tempFolderPath;
                Directory.CreateDirectory(folder);
                // The far-off expiry date keeps the policy valid.
                File.WriteAllText(folder + "configExpPeriod.txt", "2100-01-01T00:00:00");
                policy = "<policy><expiry val=\"2100-01-01T00:00:00\"/><service name=\"smartview_window\" url=\"" + server.Url
                    + "\" quemax=\"2\" expiration=\"600\" level=\"1\"><event name=\"MENU_PLAY\" level=\"2\"/></service></policy>";
                File.WriteAllText(folder + "logpolicyconfig.xml", policy);
                LoggingInfoLib.LogGenaration.firstEventTime = DateTime.Now.ToUniversalTime();
                LoggingInfoLib.LogGenaration.LogEntries.Enqueue(new LoggingInfoLib.LogEntry { eventName = "APP_START" });
                // Two queued entries fill a batch of two, which should be posted as one request.
                LoggingInfoLib.LogGenaration.LogEntries.Enqueue(new LoggingInfoLib.LogEntry { eventName = "HOME", eventParam = "x" });
                // Waits up to 10 s for the post and then for eventCount to return to 0, so the
                // batch is settled before the server goes away.
                for (int i = 0; i < 100 && server.Received.Count == 0; i++)
                    await Task.Delay(100);
                received = Assert.Single(server.Received);
                for (int i = 0; i < 100 && LoggingInfoLib.LogGenaration.eventCount != 0; i++)
                    await Task.Delay(100);
            }
            // The posted body carries each entry as a code and its event name.
            Assert.Contains("&c=EV020&e=APP_START", received);
            Assert.Contains("&c=PG002&e=HOME", received);

            // The server is disposed by now, so logging MENU_PLAY must report failure or an
            // exception text.
            string result = LoggingInfoLib.LogginInfoLib.LoggingInfo("MENU_PLAY");
            LoggingInfoLib.LogGenaration.StopThread();
            Assert.True(result == "failure" || result.StartsWith("Exception"), result);
            File.WriteAllText(LoggingInfoLib.LogGenaration.tempFolderPath + "logpolicyconfig.xml", policy);
        }

        // The picture and the song, in that order, on the program's HTTP server.
        private static async Task<ObservableCollection<Content>> PictureAndSong(IMediaLibrary library)
        {
            await library.AddMediaAsync(new[] { MakeMediaFolder() });
            // The video is left out, and ordering by name puts beach.jpg before song.mp3.
            return new ObservableCollection<Content>(library.Media.Where(i => i.ContentType != ContentType.Video).OrderBy(i => i.Name));
        }

        [Fact]
        public async Task PushedItemsGoToTheTvOneAfterTheOtherAndAPushAgainCountsThemRepeated()
        {
            using (var library = await NewLibrary(Settings()))
            using (var server = new HTTP.HttpServer("127.0.0.1", 0))
            using (var tv = new MultiScreenTV())
            {
                server.AddHandler(new DLNA.HttpHandler.ContentFileHandler(library));
                var items = await PictureAndSong(library);
                var service = new SmartView2.Native.MultiScreen.MultiScreenService(server.ServerUrl, tv.Url);
                var sent = new BlockingCollection<int>();
                MediaQueueEventArgs queued = null;
                service.PushToTvEnded += (s, e) => sent.Add(service.Index);
                service.PushToTvQueueEnded += (s, e) => queued = e;

                // The counts are checked at once, so the view model must report the queue result
                // before it returns; sending runs later.
                new MultiScreenViewModel(service).PushToQueue.Execute(items);
                Assert.Equal(2, queued.AddedFiles);
                // The first send finishes with Index 0, and the TV fetched the picture's exact
                // bytes.
                Assert.True(sent.TryTake(out int index, 5000));
                Assert.Equal(0, index);
                Assert.Equal(File.ReadAllBytes(items[0].Path), Assert.Single(tv.Fetched));
                Assert.True(items[0].IsContentSend);

                // Pushing the same items again adds none and counts both as repeated.
                service.PushMediaToTvQueue(items);
                Assert.Equal(0, queued.AddedFiles);
                Assert.Equal(2, queued.RepeatedFiles);
                // Nothing more is sent within 1.5 s while the TV reports that it is playing.
                Assert.False(sent.TryTake(out index, 1500));

                // Once the TV reports finished, the service sends the next item, index 1, which is
                // the song.
                tv.Finish();
                Assert.True(sent.TryTake(out index, 5000));
                Assert.Equal(1, index);
                Assert.Equal(File.ReadAllBytes(items[1].Path), tv.Fetched[1]);
            }
        }

        [Fact]
        public async Task AMissingFileIsReportedAndSkippedASourceTheTvCannotFetchFailsAndAnUnsupportedFormatIsReported()
        {
            using (var library = await NewLibrary(Settings()))
            using (var server = new HTTP.HttpServer("127.0.0.1", 0))
            using (var tv = new MultiScreenTV())
            {
                // No handler is added to server here, so the TV's fetch of any source fails.
                var items = await PictureAndSong(library);
                string clip = Path.Combine(Path.GetDirectoryName(items[0].Path), "clip.mov");
                // An 8-byte .mov is added as the third item.
                File.WriteAllBytes(clip, new byte[8]);
                await library.AddMediaAsync(new[] { clip });
                items.Add(library.Media.Single(i => i.Path == clip));
                var service = new SmartView2.Native.MultiScreen.MultiScreenService(server.ServerUrl, tv.Url);
                var events = new BlockingCollection<string>();
                service.MultiscreenMediaFileNotFound += (s, e) => events.Add("not found " + service.Index);
                service.MultiScreenContentFailed += (s, e) => events.Add("failed " + service.Index);
                service.ContentUnSupported += (s, e) => events.Add("unsupported " + service.Index);
                // The picture is deleted from disk after it was added, so the first item is
                // missing.
                File.Delete(items[0].Path);

                service.PushMediaToTvQueue(items);
                Assert.True(events.TryTake(out string first, 5000));
                Assert.Equal("not found 0", first);
                Assert.True(events.TryTake(out string second, 5000));
                // The song is next; the TV cannot fetch it, so it fails at index 1 and is not
                // marked as sent.
                Assert.Equal("failed 1", second);
                Assert.False(items[1].IsContentSend);
                // The third item is asked for explicitly and is reported as unsupported at index
                // 2.
                service.QueueNext(2);
                Assert.True(events.TryTake(out string third, 5000));
                Assert.Equal("unsupported 2", third);
            }
        }
    }
}
