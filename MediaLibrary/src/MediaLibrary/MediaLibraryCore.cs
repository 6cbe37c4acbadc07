/*
 * Adds and removes library entries (images, tracks, videos and a combined media list) from
 * user-supplied paths or identifiers, then saves the affected collections through the settings
 * update methods. Every public method first requires isInitialized, throwing
 * InvalidOperationException otherwise, and returns quietly on a null or empty array. The add
 * methods replace the shared cancellationTokenSource and send each path either to a folder scan or
 * to a single-file helper. They then compare collection counts from before and after to decide
 * whether to raise the already-exists event. The remove methods await one deletion per identifier
 * in order before saving.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Newtonsoft.Json;
using SmartView2.Core;
using TagLib;
using MessageBox = System.Windows.MessageBox;
using Microsoft.WindowsAPICodePack.Shell;
using File = System.IO.File;


namespace MediaLibrary
{
    public partial class MediaLibraryCore : IMediaLibrary, IDisposable
    {
        /// <summary>
        /// Folders are scanned with imageSearchPattern and recorded in imageDirectories, while any
        /// other path goes to TryAddFile; the counts each helper returns are summed into
        /// addedCount.
        /// </summary>
        public async Task AddContentAsync(string[] paths)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (paths == null || paths.Length == 0)
                return;
            // A fresh token source is created on every call, so a cancellation requested on the
            // previous source does not affect this run.
            cancellationTokenSource = new CancellationTokenSource();
            // This snapshot is compared after the loop: if images did not grow but the helpers
            // reported a nonzero total, OnContentAlreadyExist fires. For example, a count of 10
            // before and after with addedCount 2 raises the event.
            int currentImagesCount = images.Count;
            int addedCount = 0;

            foreach (var path in paths)
            {
                
                if (Directory.Exists(path))
                {
                    // If it's a directory, process all images in it
                    addedCount += await AddContentAsync(path, images, imageDirectories, ContentType.Image, imageSearchPattern);
                }
                else
                {
                    // If it's a file, add it directly
                    addedCount += await TryAddFile(path);
                }
            }

            // Check if content already exists
            if (currentImagesCount == images.Count && addedCount > 0)
            {
                OnContentAlreadyExist();
            }

            // Save changes to settings
            UpdateMediaLibrarySettings(ContentType.Image);
            // Settings for all three content types are saved, not only for images.
            UpdateMediaLibrarySettings(ContentType.Music);
            UpdateMediaLibrarySettings(ContentType.Movie);
        }

        /// <summary>
        /// Fills the combined media list and reports progress per file; folders go to TryAddFolder
        /// without progress updates, and paths that are neither a folder nor a file are skipped.
        /// </summary>
        public async Task AddMediaAsync(string[] paths)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (paths == null || paths.Length == 0)
                return;

            // totalfiles counts every path, including folders and missing paths, and is the
            // denominator for progress percentages.
            totalfiles = paths.Count();
            cancellationTokenSource = new CancellationTokenSource();
            int addedCount = 0;
            bool firstexist = false;
            // MediaItemCount and MediaExist are shared state with TryAddMediaFile: if a file
            // leaves media.Count unchanged and MediaExist negative, that file is treated as
            // already present.
            MediaItemCount = media.Count;
            MediaExist = 0;
            currentprogresscount = 0;
            progresspercent = 0;

            foreach (var path in paths)
            {
                if (Directory.Exists(path))
                {
                    // Returning here also skips the already-exists check and the settings save at
                    // the end.
                    if (cancellationTokenSource.Token.IsCancellationRequested)
                        return;

                    // If it's a directory, add the folder
                    await TryAddFolder(path);
                }
                else if (File.Exists(path))
                {
                    if (cancellationTokenSource.Token.IsCancellationRequested)
                        return;

                    MediaItemExist = false;

                    // If it's a file, add it directly
                    await TryAddMediaFile(path);

                    // addedCount counts files judged already present, not new additions, and
                    // firstexist switches later progress onto the reduced denominator.
                    if (MediaItemCount == media.Count && MediaExist < 0)
                    {
                        MediaItemExist = true;
                        firstexist= true;
                        addedCount += 1;
                    }
                    else
                    {
                        if (firstexist)
                        {
                            // After the first duplicate, progress is measured against the files
                            // that remain. With totalfiles 10 and addedCount 2, remfiles is 8, and
                            // a third new file gives 3*100/8 = 37 by integer division.
                            remfiles = totalfiles - addedCount;
                            currentprogresscount += 1;
                            progresspercent = ((currentprogresscount * 100) / remfiles);
                            OnProgressBarUpdate(progresspercent);
                        }
                        else
                        {
                            currentprogresscount += 1;
                            // Before any duplicate appears, progress uses the full count, so 4 of
                            // 10 files gives 40.
                            progresspercent = ((currentprogresscount * 100) / totalfiles);
                            OnProgressBarUpdate(progresspercent);
                        }
                        
                    }

                }
            }


            // Check if content already exists
            if (MediaItemCount == media.Count && MediaExist < 0)
            {
                OnContentAlreadyExist();
            }

            if (media.Count > 0)
            {
                // The adding-list message fires only while isFirst is set and media.Count differs
                // from isUnsupportedCount. It then clears isFirst and resets the counter, so later
                // calls skip it.
                if (isFirst)
                {
                    if (media.Count != isUnsupportedCount)
                    {
                        OnAddinglistMessage();
                        isFirst = false;
                        isUnsupportedCount = 0;
                    }
                }
            }


            //Save changes to settings
            UpdateMediaSettings();
        }

        /// <summary>
        /// Same flow as the image method, but folders are scanned with trackSearchPattern into
        /// tracks and trackDirectories; single files still go through TryAddFile.
        /// </summary>
        public async Task AddContentAudioAsync(string[] paths)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (paths == null || paths.Length == 0)
                return;

            // As in the other add methods, this replaces the shared token source before any work
            // starts.
            cancellationTokenSource = new CancellationTokenSource();
            int currentTracksCount = tracks.Count;
            int addedCount = 0;

            foreach (var path in paths)
            {

                if (Directory.Exists(path))
                {
                    // If it's a directory, process all tracks in it
                    addedCount += await AddContentAsync(path, tracks, trackDirectories, ContentType.Music, trackSearchPattern);
                }
                else
                {
                    // If it's a file, add it directly
                    addedCount += await TryAddFile(path);
                }
            }

            // Check if content already exists
            if (currentTracksCount == tracks.Count && addedCount > 0)
            {
                OnContentAlreadyExist();
            }

            // Save changes to settings
            UpdateMediaLibrarySettings(ContentType.Image);
            UpdateMediaLibrarySettings(ContentType.Music);
            UpdateMediaLibrarySettings(ContentType.Movie);
        }

        /// <summary>
        /// Same flow for videos, using videoSearchPattern, videos and videoDirectories; the
        /// already-exists check compares videos.Count before and after the loop.
        /// </summary>
        public async Task AddContentVideoAsync(string[] paths)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (paths == null || paths.Length == 0)
                return;

            cancellationTokenSource = new CancellationTokenSource();
            int currentVideosCount = videos.Count;
            int addedCount = 0;

            foreach (var path in paths)
            {

                if (Directory.Exists(path))
                {
                    // If it's a directory, process all videos in it
                    addedCount += await AddContentAsync(path, videos, videoDirectories, ContentType.Movie, videoSearchPattern);
                }
                else
                {
                    // If it's a file, add it directly
                    addedCount += await TryAddFile(path);
                }
            }

            // Check if content already exists
            if (currentVideosCount == videos.Count && addedCount > 0)
            {
                OnContentAlreadyExist();
            }

            // Save changes to settings
            UpdateMediaLibrarySettings(ContentType.Image);
            UpdateMediaLibrarySettings(ContentType.Music);
            // Like the other two add methods, this saves all three content types regardless of
            // which collection changed.
            UpdateMediaLibrarySettings(ContentType.Movie);
        }


        /// <summary>
        /// Remove images based.
        /// </summary>
        /// <param name="contentIds">The identifiers of the images to remove.</param>
        public async Task RemoveContent(Guid[] contentIds)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (contentIds == null || contentIds.Length == 0)
                return;

            // Identifiers are deleted one at a time in array order, and a duplicate identifier is
            // passed to DeleteContentByIdAsync again.
            foreach (var contentid in contentIds)
            {
                await DeleteContentByIdAsync(contentid, images);
            }

            // Only image settings are saved, because only the images collection was touched.
            UpdateMediaLibrarySettings(ContentType.Image);
        }



        /// <summary>
        /// Remove track based.
        /// </summary>
        /// <param name="contentIds">The identifiers of the tracks to remove.</param>
        public async Task RemoveContentAudio(Guid[] contentIds)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (contentIds == null || contentIds.Length == 0)
                return;

            foreach (var contentid in contentIds)
            {
                await DeleteContentByIdAsync(contentid, tracks);
            }

            // Only music settings are saved after the track deletions.
            UpdateMediaLibrarySettings(ContentType.Music);
        }


        /// <summary>
        /// Remove video based.
        /// </summary>
        /// <param name="contentIds">The identifiers of the videos to remove.</param>
        public async Task RemoveContentVideo(Guid[] contentIds)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (contentIds == null || contentIds.Length == 0)
                return;

            foreach (var contentid in contentIds)
            {
                await DeleteContentByIdAsync(contentid, videos);
            }

            // Only movie settings are saved after the video deletions.
            UpdateMediaLibrarySettings(ContentType.Movie);
        }


        /// <summary>
        /// Deletes from the combined media list and saves through UpdateMediaSettings rather than a
        /// per-type update.
        /// </summary>
        public async Task RemoveMedia(Guid[] contentIds)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (contentIds == null || contentIds.Length == 0)
                return;

            foreach (var contentid in contentIds)
            {
                await DeleteContentByIdAsync(contentid, media);
            }

            UpdateMediaSettings();
        }

        /// <summary>
        /// Each folder identifier is resolved against imageDirectories, with images passed
        /// alongside, and then only image settings are saved.
        /// </summary>
        public async Task RemoveMediaFolders(Guid[] folderIds)
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("Media library not initialized.");
            }

            if (folderIds == null || folderIds.Length == 0)
                return;

            foreach (var folderId in folderIds)
            {
                await DeleteMediaFolderByIdAsync(folderId, imageDirectories, images);
            }

            UpdateMediaLibrarySettings(ContentType.Image);
        }
    }
}
