/*
 * Keeps the library's in-memory image, track and video lists in step with the files on disk.
 * CreateMediaFolderAsync runs on a background task for each file. It filters out hidden files and
 * unmatched extensions, skips paths already listed, and finds or creates the parent folder entry
 * through CreateNewMediaDirectory. It then reads metadata and previews and appends the item. Each
 * folder created that way subscribes OnFolderModified, so a deleted file is found by extension and
 * path and removed through DeleteContentByIdAsync, and a deleted media folder is passed on for
 * folder removal. The content and folder lists are shared by concurrent tasks, so the code here
 * reads and changes them only inside a lock on that list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.WindowsAPICodePack.Shell;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using TagLib;
using File = System.IO.File;

namespace MediaLibrary
{
    public partial class MediaLibraryCore : IMediaLibrary, IDisposable
    {
        #region Content Management

        /// <summary>
        /// This method handles FolderModified event.
        /// </summary>
        /// <param name="sender">Object that rise this event.</param>
        /// <param name="e">State of event.</param>
        private async void OnFolderModified(object sender, MediaFolderEventArgs e)
        {
            // Only deletions are handled; any other action type does nothing. Because this is an
            // async void event handler, an exception thrown after an await is not returned to
            // whoever raised the event.
            if (e.ActionType == FolderModifyType.Deleted)
            {
                if (e.FolderType == FolderType.Content)
                {
                    // The extension chooses which list to search, testing image patterns first,
                    // then track, then video. A pattern matches when it contains the lowercased
                    // extension as a substring. A file whose type is in none of the three lists is
                    // ignored.
                    string fileExt = Path.GetExtension(e.Path);
                    Content deletContent;
                    if (!string.IsNullOrEmpty(imageSearchPattern.FirstOrDefault(i => i.Contains(fileExt.ToLower()))))
                    {
                        deletContent = null;
                        // The lock covers only the lookup. The deletion is awaited outside it
                        // because C# does not allow an await inside a lock statement.
                        lock (images)
                        {
                            deletContent = images.FirstOrDefault(i => i.Path == e.Path);
                        }
                        if (deletContent != null)
                        {
                            await DeleteContentByIdAsync(deletContent.ID, images);
                            // Settings for the type are refreshed only after the item was found
                            // and its deletion finished; a path that is not in the list changes
                            // nothing.
                            UpdateMediaLibrarySettings(ContentType.Image);
                        }
                    }
                    else if (!string.IsNullOrEmpty(trackSearchPattern.FirstOrDefault(i => i.Contains(fileExt.ToLower()))))
                    {
                        deletContent = null;
                        lock (tracks)
                        {
                            deletContent = tracks.FirstOrDefault(i => i.Path == e.Path);
                        }
                        if (deletContent != null)
                        {
                            await DeleteContentByIdAsync(deletContent.ID, tracks);
                            UpdateMediaLibrarySettings(ContentType.Track);
                        }
                    }
                    else if (!string.IsNullOrEmpty(videoSearchPattern.FirstOrDefault(i => i.Contains(fileExt.ToLower()))))
                    {
                        deletContent = null;
                        lock (videos)
                        {
                            deletContent = videos.FirstOrDefault(i => i.Path == e.Path);
                        }
                        if (deletContent != null)
                        {
                            await DeleteContentByIdAsync(deletContent.ID, videos);
                            UpdateMediaLibrarySettings(ContentType.Video);
                        }
                    }
                }
                else if (e.FolderType == FolderType.MediaFolder)
                {
                    // This call is not awaited, so the handler does not wait for the folder
                    // removal to finish.
                    DeleteMediaFolderByPathAsync(e.Path);
                }
            }
        }

        /// <summary>
        /// This method creates media folder.
        /// </summary>
        /// <param name="path">Folder path.</param>
        /// <returns>Task.</returns>
        private async Task<int> CreateMediaFolderAsync(string path, IList<Content> contentList,
            IList<MediaFolder> directories, ContentType contentType, string[] searchPattern)
        {
            // Cancellation is checked before scheduling and again inside the task, because the
            // token may be cancelled while the task waits to start. Since the token is also passed
            // to StartNew, a cancellation before the task starts makes the await throw rather than
            // return 0.
            if (cancellationTokenSource.Token.IsCancellationRequested)
            {
                return 0;
            }

            // Start long-running process.
            return await Task.Factory.StartNew(() =>
            {
                if (cancellationTokenSource.Token.IsCancellationRequested)
                {
                    return 0;
                }

                // The item name is the file name without its extension, and the directory selects
                // the parent folder. A bare ".jpg" gives an empty name and is skipped, as is a
                // path that is not an existing file; both return 0.
                var name = Path.GetFileNameWithoutExtension(path);
                string directoryName = Path.GetDirectoryName(path);

                if (!string.IsNullOrEmpty(name))
                {
                    var fileInfo = new FileInfo(path);

                    if (fileInfo.Exists)
                    {
                        // Hidden files are never catalogued.
                        if ((File.GetAttributes(path) & FileAttributes.Hidden) == FileAttributes.Hidden)
                        {
                            return 0;
                        }

                        string extension = Path.GetExtension(path).ToLower();
                        // A file with no extension, or with an extension that no entry of this
                        // type's pattern list contains, is rejected before any locking or file
                        // parsing.
                        if (string.IsNullOrEmpty(extension) || string.IsNullOrEmpty(searchPattern.FirstOrDefault(i => i.Contains(extension))))
                        {
                            return 0;
                        }

                        // Check if file exist in list.
                        Content fileExistInCollection;

                        lock (contentList)
                        {
                            // Paths are compared with ordinal string equality. A path already in
                            // the list returns 1; every other outcome, including a successful add,
                            // returns 0.
                            fileExistInCollection = contentList.FirstOrDefault(media => media.Path == path);
                        }

                        if (fileExistInCollection != null)
                        {
                            return 1;
                        }

                        MediaFolder mediaFolder;
                        // Lookup and creation share one lock, so concurrent tasks for files in the
                        // same directory reuse a single folder entry instead of each adding one.
                        // For a missing directory CreateNewMediaDirectory yields null, and the
                        // mediaFolder.ID read below then throws inside a try whose catch returns
                        // 0.
                        lock (directories)
                        {
                            mediaFolder = directories.FirstOrDefault(dir => dir.Path == directoryName);
                            if (mediaFolder == null)
                            {
                                mediaFolder = CreateNewMediaDirectory(directoryName, contentType, out _);
                                directories.Add(mediaFolder);
                            }
                        }

                        Content media = null;
                        if (contentType == ContentType.Track)
                        {
                            try
                            {
                                string artist = null, TrackDuration = null;
                                if (contentType == ContentType.Track)
                                {
                                    // TagLib parses the file's tags. An unreadable file throws,
                                    // and the catch returns 0 without adding anything.
                                    var tfile = TagLib.File.Create(path);
                                    var duration = tfile.Properties.Duration;
                                    // With two-digit and three-digit padding, a duration of 3
                                    // minutes 5.25 seconds becomes "00:03:05.250".
                                    TrackDuration = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", duration.Hours, duration.Minutes, duration.Seconds, duration.Milliseconds);
                                    // TrackDuration and artist are set here and then copied onto
                                    // the new track. A missing album artist becomes
                                    // "Unknown Artist".
                                    artist = tfile.Tag.FirstAlbumArtist;
                                    if (artist == null)
                                    {
                                        artist = "Unknown Artist";
                                    }
                                }

                                media = new Track(name)
                                {
                                    ContentType = ContentType.Track,
                                    Parent = mediaFolder.ID,
                                    Path = path,
                                    RootID = TrackDefaultGuid
                                };

                                media.ArtistName = artist;
                                media.TrackDuration = TrackDuration;
                                // A false result from UpdateTrack drops the track: nothing is
                                // added and 0 is returned.
                                if (UpdateTrack(media as Track) == false)
                                {
                                    return 0;
                                }

                                // When a track has a preview, it becomes the folder's preview, so
                                // the folder shows the preview of the most recently processed
                                // track that had one.
                                if (media.Preview != null)
                                {
                                    if (mediaFolder != null)
                                    {
                                        mediaFolder.Preview = media.Preview;
                                    }
                                }
                            }
                            catch
                            {
                                return 0;
                            }
                        }
                        else if (contentType == ContentType.Image || contentType == ContentType.Video)
                        {
                            try
                            {
                                string fileName = Path.GetFileName(path);
                                string FileSize = null, VideoDuration = null;

                                if (contentType == ContentType.Image)
                                {
                                    {
                                        // The frame is opened only to compare its pixel size with
                                        // maxWidth and maxHeight. Images within both limits skip
                                        // the scaling block.
                                        var frame = BitmapFrame.Create(new Uri(path), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

                                        if (frame.PixelWidth > maxWidth || frame.PixelHeight > maxHeight)
                                        {
                                            using (FileStream fs = new FileInfo(path).OpenRead())
                                            {
                                                using System.Drawing.Image sourceImage = System.Drawing.Image.FromStream(fs);

                                                // The smaller of the two ratios keeps the aspect
                                                // ratio while fitting both limits. For example, with
                                                // limits of 1920 by 1080, a 4000 by 3000 image gives
                                                // ratios of 0.48 and 0.36. The factor is 0.36, so
                                                // the result is 1440 by 1080, with the int casts
                                                // truncating any fraction.
                                                double sizeX = (double)maxWidth / sourceImage.Width;
                                                double sizeY = (double)maxHeight / sourceImage.Height;
                                                double factor = Math.Min(sizeX, sizeY);
                                                int scaledWidth = (int)(sourceImage.Width * factor);
                                                int scaledHeight = (int)(sourceImage.Height * factor);

                                                using var scaledBitmap = new System.Drawing.Bitmap(scaledWidth, scaledHeight);
                                                using (var graphics = System.Drawing.Graphics.FromImage(scaledBitmap))
                                                {
                                                    graphics.DrawImage(sourceImage, 0, 0, scaledWidth, scaledHeight);
                                                }

                                                // The scaled copy is saved as a JPEG named after the
                                                // source file, so "photo.png" becomes "photo.jpg" in
                                                // the SmartView2 folder under local application
                                                // data. This also sets the shared localDataDir
                                                // field.
                                                localDataDir = Path.Combine(
                                                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SmartView2");

                                                string newFilePath = string.Format("{0}\\{1}.{2}", localDataDir, name, "jpg");
                                                scaledBitmap.Save(newFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);

                                                directoryName = localDataDir;
                                            }
                                        }

                                        // The size is taken from the original file, not from the
                                        // scaled copy. Integer division truncates at each step:
                                        // 3,500,000 bytes becomes 3417 KB and then 3, giving
                                        // "3MB". GB is the largest unit.
                                        string[] sizes = new string[] { "B", "KB", "MB", "GB" };
                                        double len = new FileInfo(path).Length;

                                        int order = 0;
                                        int realLen = (int)len;
                                        while (realLen >= 1024 && order + 1 < sizes.Length)
                                        {
                                            order++;
                                            realLen /= 1024;
                                        }
                                        FileSize = string.Format("{0}{1}", realLen, sizes[order]);
                                    }


                                    // Images pass a null VideoDuration, and their root is the
                                    // image default.
                                    media = new MediaContent(FileSize, fileName, VideoDuration, path, mediaFolder.ID, contentType,
                                           File.GetLastWriteTime(path), ImageDefaultGuid);

                                    // Preview is set to the generated preview URI, but
                                    // NowPlayingPreview is the image file itself. The folder's
                                    // preview ends up as the file URI because the second
                                    // assignment replaces the first.
                                    Uri previewUri = this.GetPreview(media.Path, media.ContentType, media.ID);
                                    mediaFolder.Preview = media.Preview = previewUri;
                                    Uri fileUri = new Uri(path);
                                    mediaFolder.Preview = media.NowPlayingPreview = fileUri;
                                    // When GetPreview returned null, both the preview and the
                                    // now-playing preview are set to the default image resource,
                                    // which replaces the file URI.
                                    if (media.Preview == null)
                                    {
                                        media.Preview = new Uri(ImagePreviewConverterWithDefault, UriKind.RelativeOrAbsolute);
                                        media.NowPlayingPreview = media.Preview;
                                    }
                                }
                                else if (contentType == ContentType.Video)
                                {
                                    // ShellFile reads the duration from the shell property store.
                                    // A failure here is caught below and returns 0.
                                    var shellFile = ShellFile.FromFilePath(path);
                                    // The shell Duration value is in 100-nanosecond units. For
                                    // example, 1,234,560,000 units is 123,456 ms, which is 123.456
                                    // s and is shown as "00:02:03". A missing or non-positive
                                    // value leaves VideoDuration empty.
                                    double.TryParse(shellFile.Properties.System.Media.Duration.Value.ToString(), out var dur);
                                    if (dur > 0)
                                    {
                                        double newdur = Convert100NanosecondsToMilliseconds(dur) / 1000;
                                        Console.WriteLine(newdur.ToString());
                                        // FromSeconds keeps the fractional seconds, but the format
                                        // prints only whole hours, minutes and seconds.
                                        TimeSpan ts = TimeSpan.FromSeconds(newdur);
                                        VideoDuration = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                                    }

                                    media = new MediaContent(FileSize, fileName, VideoDuration, path, mediaFolder.ID, contentType,
                                    File.GetLastWriteTime(path), VideoDefaultGuid);

                                    // Unlike images, a video uses the generated preview URI for
                                    // both its preview and its now-playing preview, and the folder
                                    // takes that same URI.
                                    Uri previewUri = this.GetPreview(media.Path, media.ContentType, media.ID);
                                    mediaFolder.Preview = media.Preview = previewUri;
                                    mediaFolder.Preview = media.NowPlayingPreview = previewUri;
                                    // A null preview falls back to the default video resource for
                                    // both previews.
                                    if (media.Preview == null)
                                    {
                                        media.Preview = new Uri(VideoPreviewImConverterWithDefault, UriKind.RelativeOrAbsolute);
                                        media.NowPlayingPreview = media.Preview;
                                    }
                                }
                            }
                            catch
                            {
                                return 0;
                            }
                        }

                        // Media stays null only when contentType is none of track, image or video.
                        if (media != null)
                        {
                            // The support list is separate from the search pattern, so a file can
                            // be catalogued yet flagged as unsupported. The counter is raised
                            // atomically because many of these tasks run at once.
                            if (string.IsNullOrEmpty(supportedMediaPattern.FirstOrDefault(i => i.Contains(extension))))
                            {
                                media.IsContentSupported = false;
                                System.Threading.Interlocked.Increment(ref isUnsupportedCount);
                            }

                            // New items always start as not played and not sent.
                            media.IsContentPlayed = false;
                            media.IsContentSend = false;
                        }

                        // The item is appended under the list lock only after all metadata and
                        // previews are set, so readers never see a half-built entry.
                        lock (contentList)
                        {
                            contentList.Add(media);
                        }
                    }
                }

                return 0;
            }, cancellationTokenSource.Token);
        }

        /// <summary>
        /// Creates the media folder of a directory, watched for deletions, under the default root
        /// of its content type. It is null when the directory does not exist.
        /// </summary>
        private MediaFolder CreateNewMediaDirectory(string directoryName, ContentType contentType, out bool isAddNotificationRequired)
        {
            // Every path that returns sets this flag to true.
            isAddNotificationRequired = true;
            if (!Directory.Exists(directoryName))
            {
                return null;
            }

            var mediaFolder = new MediaFolder(directoryName)
            {
                Name = Path.GetFileName(directoryName),
                ContentType = contentType
            };
            // Subscribing here routes this folder's file and folder deletions back to
            // OnFolderModified. The watcher is attached after the handler so no event arrives
            // before a handler exists.
            mediaFolder.FolderModified += OnFolderModified;
            mediaFolder.AddFolderWatcher(new FolderWatcher());
            // The folder's date is the directory's last write time, read once at creation.
            mediaFolder.Date = Directory.GetLastWriteTime(directoryName);

            // The parent is the default root of the content type; any other type leaves Parent
            // unset.
            switch (contentType)
            {
                case ContentType.Image:
                    {
                        mediaFolder.Parent = ImageDefaultGuid;
                    }

                    break;
                case ContentType.Track:
                    {
                        mediaFolder.Parent = TrackDefaultGuid;
                    }

                    break;
                case ContentType.Video:
                    {
                        mediaFolder.Parent = VideoDefaultGuid;
                    }

                    break;
            }

            return mediaFolder;
        }

        /// <summary>
        /// This method deletes media folder by path.
        /// </summary>
        /// <param name="path">Folder path.</param>
        private async void DeleteMediaFolderByPath(string path)
        {
            // The whole removal runs on a pool thread. Because the method is async void, callers
            // can neither await it nor observe its exceptions.
            await Task.Factory.StartNew(() =>
            {
                // The outer lock stays held while each per-type lock is taken, so nested locking
                // here always goes from the connected-libraries list to a type list.
                lock (allContentsFromConnectedLibraries)
                {
                    // This deferred query is enumerated inside the lock, so it sees a stable list.
                    var mediaFolders = allContentsFromConnectedLibraries.Where(i => i.Path == path);
                    foreach (var mediaFolder in mediaFolders)
                    {
                        // Each item path in the folder is classified with the same image, track,
                        // video order as OnFolderModified. The first entry in the matching list
                        // with that exact path is removed; paths of no known type are skipped.
                        foreach (var folderIem in mediaFolder.GetFolderItemList())
                        {
                            string fileExt = Path.GetExtension(folderIem);
                            if (!string.IsNullOrEmpty(imageSearchPattern.FirstOrDefault(i => i.Contains(fileExt.ToLower()))))
                            {
                                lock (images)
                                {
                                    var content = images.FirstOrDefault(i => i.Path == folderIem);
                                    if (content != null)
                                    {
                                        images.Remove(content);
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(trackSearchPattern.FirstOrDefault(i => i.Contains(fileExt.ToLower()))))
                            {
                                lock (tracks)
                                {
                                    var content = tracks.FirstOrDefault(i => i.Path == folderIem);
                                    if (content != null)
                                    {
                                        tracks.Remove(content);
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(videoSearchPattern.FirstOrDefault(i => i.Contains(fileExt.ToLower()))))
                            {
                                lock (videos)
                                {
                                    var content = videos.FirstOrDefault(i => i.Path == folderIem);
                                    if (content != null)
                                    {
                                        videos.Remove(content);
                                    }
                                }
                            }
                        }
                    }

                    // Remove all folder which match selected critrea.
                    lock (images)
                    {
                        // A second pass removes entries whose own Path equals the folder path.
                        // ToList is needed because removing from the list while the Where query
                        // enumerates it would throw.
                        var pathToRemove = images.Where(dir => dir.Path == path).ToList();
                        foreach (var folder in pathToRemove)
                        {
                            images.Remove(folder);
                        }
                    }

                    lock (tracks)
                    {
                        var pathToRemove = tracks.Where(dir => dir.Path == path).ToList();
                        foreach (var folder in pathToRemove)
                        {
                            tracks.Remove(folder);
                        }
                    }

                    lock (videos)
                    {
                        var pathToRemove = videos.Where(dir => dir.Path == path).ToList();
                        foreach (var folder in pathToRemove)
                        {
                            videos.Remove(folder);
                        }
                    }
                }
            });
        }

        #endregion
    }
}
