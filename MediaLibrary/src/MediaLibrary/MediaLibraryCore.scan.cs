/*
 * Scans a folder tree for media and sorts each match into the library's image, track or video
 * collections. SearchMediaContent resets the progress counters on a top-level call and counts
 * every file below the root once. It then passes each file in the current folder to
 * TryAddMediaFile, raising a progress update per file, and passes each subfolder to TryAddFolder.
 * TryAddMediaFile and TryAddMedia choose a collection by checking the lowercased extension against
 * the image, then track, then video patterns, and hand the file to AddContentAsync.
 * AddContentAsync finds or creates the parent MediaFolder and builds the content entry. The
 * issubdirectory flag, the progress counters and the cancellation token are shared by all these
 * calls.
 */
using Microsoft.Win32;
using Networking;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.WindowsAPICodePack.Shell;

using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using SmartView2.Core.DataModels;
using SmartView2.Core;

namespace MediaLibrary
{
    public partial class MediaLibraryCore : SmartView2.Core.IMediaLibrary, IDisposable
    {
        /// <summary>
        /// Every path through this method returns 0, so callers learn nothing from the value; the
        /// scan's effect is the added content and the progress events. The double await unwraps the
        /// Task&lt;Task&lt;int&gt;&gt; that StartNew produces for an async lambda. If the token is
        /// already cancelled when StartNew runs, the awaited task is cancelled instead of returning
        /// 0.
        /// </summary>
        public async Task<int> SearchMediaContent(string path)
        {
            //Pre-processing 
            if (cancellationTokenSource.Token.IsCancellationRequested)
                return 0;

            // Only a top-level call resets progress. While issubdirectory is true, a call keeps
            // the running count and total of the enclosing scan, so its percentage stays measured
            // against the whole tree.
            if (!issubdirectory)
            {
                currentprogresscount = 0;
                progresspercent = 0;
                totalfiles = 0;
            }

            // Searching the files from current directory
            return await await System.Threading.Tasks.Task.Factory.StartNew(async () =>
            {
                // Never changed below, so each early exit and the final return give 0.
                int mediaExist = 0;

                if (cancellationTokenSource.Token.IsCancellationRequested)
                    return mediaExist;

                string filename = Path.GetFileName(path);
                string rootdir = Path.GetDirectoryName(path);


                // To handle an empty directory
                if (string.IsNullOrEmpty(filename))
                    return mediaExist;

                // A file path is not scanned here; only existing directories continue past the
                // next check.
                if (new FileInfo(path).Exists)
                {
                    return mediaExist;
                }

                // To handle a scenario when we receive invalid directory path
                var directoryInfo = new DirectoryInfo(path);
                if (!directoryInfo.Exists)
                    return mediaExist;

                // Calculate the total number of files to be processed
                if (!issubdirectory)
                {
                    // Counts every file in the whole tree, not just media, so the percentage
                    // tracks all files visited. For example, 40 files in total and 10 processed
                    // gives 25.
                    totalfiles = GetFileCount(path, "*", SearchOption.AllDirectories);

                    Logger.Instance.LogMessageFormat("[SmartView2][MediaLibraryCore]  Total Files {0}----  ", totalfiles);

                }

                // Add the media files from current directory
                var fileInfos = directoryInfo.EnumerateFiles();
                // Each file is handed over whatever its extension; TryAddMediaFile drops files
                // that match none of the patterns.
                foreach (var fileinfo in fileInfos)
                {
                    // Pre-processing
                    if (cancellationTokenSource.Token.IsCancellationRequested)
                        return mediaExist;

                    // Add file to database
                    await TryAddMediaFile(fileinfo.FullName);

                    // Calculate the Progress
                    currentprogresscount++;
                    // Integer division truncates. For example, 3 of 7 files gives 300 / 7 = 42.
                    progresspercent = (currentprogresscount * 100) / totalfiles;
                    OnProgressBarUpdate(progresspercent);
                }

                // Subfolders are handled only after all files of this folder, so the progress for
                // this level is reported before descending.
                var dirinfos = new DirectoryInfo(path).EnumerateDirectories();
                foreach (var dir in dirinfos)
                {
                    // Pre-processing
                    if (cancellationTokenSource.Token.IsCancellationRequested)
                        return mediaExist;

                    // Update the directory status 
                    issubdirectory = true;

                    // Add Directory 
                    await TryAddFolder(dir.FullName);

                    // Reset the directory status 
                    issubdirectory = false;
                }

                // Reached when both loops finish without cancellation.
                return mediaExist;
            }, cancellationTokenSource.Token);
        }

        /// <summary>
        /// Adds the AddContentAsync result to the MediaExist property and always returns 0. Since
        /// AddContentAsync returns -1 for a duplicate or unmatched file, each such file lowers
        /// MediaExist by one. For example, two files already in the library take it from 0 to -2.
        /// </summary>
        public async Task<int> TryAddMediaFile(string path)
        {
            int mediaExist = 0;

            string extension = Path.GetExtension(path);
            if (string.IsNullOrEmpty(extension))
                return 0;
            // Matching uses Contains, so the lowercased extension only has to appear inside a
            // pattern string. An extension of ".JPG" becomes ".jpg" and matches any pattern
            // containing ".jpg".
            string extensionImage = Enumerable.FirstOrDefault(this.imageSearchPattern, i => i.Contains(extension.ToLower()));
            string extensionTrack = Enumerable.FirstOrDefault(this.trackSearchPattern, i => i.Contains(extension.ToLower()));
            string extensionMovie = Enumerable.FirstOrDefault(this.videoSearchPattern, i => i.Contains(extension.ToLower()));

            if (!string.IsNullOrEmpty(extensionImage))
            {
                // The property is read before the await and written after it, so the accumulated
                // total is carried across the asynchronous add.
                mediaExist = MediaExist;
                mediaExist = mediaExist + await AddContentAsync(path,
                                                        images,
                                                        imageDirectories,
                                                        ContentType.Image,
                                                        imageSearchPattern);
                MediaExist = mediaExist;
            }
            else if (!string.IsNullOrEmpty(extensionTrack))
            {
                mediaExist = MediaExist;
                mediaExist = mediaExist + await AddContentAsync(path,
                                                        tracks,
                                                        trackDirectories,
                                                        ContentType.Music,
                                                        trackSearchPattern);
                MediaExist = mediaExist;
            }
            else if (!string.IsNullOrEmpty(extensionMovie))
            {
                mediaExist = MediaExist;
                mediaExist = mediaExist + await AddContentAsync(path,
                                                        videos,
                                                        videoDirectories,
                                                        ContentType.Movies,
                                                        videoSearchPattern);
                MediaExist = mediaExist;
            }

            // The outcome is only visible through MediaExist, not through this return value.
            return 0;
        }

        /// <summary>
        /// Same sorting as TryAddMediaFile, but the result of AddContentAsync is returned directly.
        /// </summary>
        public async Task<int> TryAddMedia(string path)
        {
            // Returns 0 when there is no extension or no pattern matches. Otherwise it returns the
            // AddContentAsync code, where -1 marks an already listed or unmatched file.
            string extension = Path.GetExtension(path);
            if (string.IsNullOrEmpty(extension))
                return 0;
            string extensionImage = Enumerable.FirstOrDefault(this.imageSearchPattern, i => i.Contains(extension.ToLower()));
            string extensionTrack = Enumerable.FirstOrDefault(this.trackSearchPattern, i => i.Contains(extension.ToLower()));
            string extensionMovie = Enumerable.FirstOrDefault(this.videoSearchPattern, i => i.Contains(extension.ToLower()));

            if (!string.IsNullOrEmpty(extensionImage))
            {
                return await AddContentAsync(path,
                                            images,
                                            imageDirectories,
                                            ContentType.Image,
                                            imageSearchPattern);
            }
            else if (!string.IsNullOrEmpty(extensionTrack))
            {
                return await AddContentAsync(path,
                                            tracks,
                                            trackDirectories,
                                            ContentType.Music,
                                            trackSearchPattern);
            }
            else if (!string.IsNullOrEmpty(extensionMovie))
            {
                return await AddContentAsync(path,
                                            videos,
                                            videoDirectories,
                                            ContentType.Movies,
                                            videoSearchPattern);
            }

            return 0;
        }

        /// <summary>
        /// Result codes: 0 when the file was added, when its parent folder could not be created, or
        /// when UpdateTrack rejected it. -1 when it is already present or its extension is not in
        /// searchPattern.
        /// </summary>
        private async Task<int> AddContentAsync(string path,
                                                 IList<Content> contentList,
                                                 IList<MediaFolder> directories,
                                                 ContentType contentType,
                                                 string[] searchPattern)
        {
            // Runs on a separate task and is cancelled with the same token as the scan, and it is
            // unwrapped the same way as in SearchMediaContent.
            return await await Task.Factory.StartNew(async () =>
            {
                var directoryName = Path.GetDirectoryName(path);
                // Folders are matched by exact path string, so the same folder written with a
                // different case or a trailing separator gets its own entry.
                MediaFolder directory = directories.FirstOrDefault(d => d.Path == directoryName);
                bool isAddNotificationRequired = false;

                if (directory == null)
                {
                    // The out flag reports whether content added to this new folder should raise
                    // add notifications; a folder that already exists keeps it false.
                    directory = CreateNewMediaDirectory(directoryName,
                                                        contentType,
                                                        out isAddNotificationRequired);
                    if (directory == null)
                        return 0;
                    directories.Add(directory);
                }

                // A folder path is handed to TryAddFolder. The result is 0 only when it equals its
                // own parent's stored path.
                if (System.IO.Directory.Exists(path))
                {
                    await TryAddFolder(path);
                    return directory.Path == path ? 0 : -1;
                }

                // Duplicate guard: a path already listed in its folder is not added twice.
                if (directory.Contents.Any(i => i.Path == path))
                    return -1;

                if (searchPattern.Any(i => i.Contains(System.IO.Path.GetExtension(path).ToLower())))
                {
                    // A file counts as a favourite when its name without extension equals one of
                    // the two default special paths; such files never raise add notifications.
                    bool isFavorite = (System.IO.Path.GetFileNameWithoutExtension(path).Equals(DefaultMyFavouritePath)) ||
                                      (System.IO.Path.GetFileNameWithoutExtension(path).Equals(DefaultRecentPath));
                    // Only ContentType.Track builds a Track; every other type, including the Music
                    // passed by the callers above, builds a MediaFile.
                    MediaContent file = contentType == ContentType.Track
                        ? new Track(System.IO.Path.GetFileName(path)) { Path = path }
                        : new MediaFile(path,
                                             this.DoNotUseMetaData,
                                             isFavorite);
                    file.Parent = directory.ID;
                    file.ContentType = contentType;
                    // A file can match the search pattern yet be unsupported. It is still added,
                    // and the shared count is raised atomically because several adds may run on
                    // different tasks.
                    file.IsContentSupported = supportedMediaPattern.Any(i => i.Contains(System.IO.Path.GetExtension(path).ToLower()));
                    if (!file.IsContentSupported)
                        System.Threading.Interlocked.Increment(ref isUnsupportedCount);
                    // A Track that UpdateTrack rejects is dropped before it reaches the folder or
                    // any list.
                    if (file is Track track && !UpdateTrack(track))
                        return 0;
                    directory.Contents.Add(file);

                    // Increment the total count of the directory
                    directory.Count++;
                    // Notification needs both a newly created folder and a non-favourite file.
                    isAddNotificationRequired = isAddNotificationRequired && (!isFavorite);
                    // Adding all the contents starting from media, image, and tracks
                    // It will add notifications for all the directories except "My Favourite" & "Recently Played"
                    AddContent(media, file, isAddNotificationRequired);
                    AddContent(contentList, file, isAddNotificationRequired);
                    // Updates the Cover Image for all the directories including 
                    // "My Favourite" & "Recently Played"
                    UpdateCoverImage(directory, file, false);

                    return 0;
                }

                // Reached when the extension is not in the searchPattern passed in.
                return -1;
            }, cancellationTokenSource.Token);
        }
    }
}
