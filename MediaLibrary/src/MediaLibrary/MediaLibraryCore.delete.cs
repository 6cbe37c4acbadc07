/*
 * Removes a watched media folder, and the content items under it, from the library's image, track
 * and video collections. The path is checked against each of the three folder lists in turn, so a
 * path registered in several lists is removed from each. Each matched folder is deleted by ID: its
 * watcher is stopped, its change handler is unhooked and it is dropped, then every content item
 * whose Parent equals that ID is deleted one at a time. Collections are locked around each read or
 * change, and library settings are saved after changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Xml.Linq;
using HTTP;
using Microsoft.WindowsAPICodePack.Shell;
using Networking;
using Newtonsoft.Json;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using UPnP;

namespace MediaLibrary
{
    public partial class MediaLibraryCore : IMediaLibrary, IDisposable
    {
        /// <summary>
        /// Being async void, callers cannot await completion or observe exceptions thrown by the
        /// deletions.
        /// </summary>
        public async void DeleteMediaFolderByPathAsync(string path)
        {
            MediaFolder folder = null;
            // Update Image Media Library Structure
            lock (imageDirectories)
            {
                // The lock covers only the lookup, because the deletion below takes the same lock
                // itself.
                folder = imageDirectories.FirstOrDefault(c => (c.Path == path));
            }
            if (folder != null)
            {
                await DeleteMediaFolderByIdAsync(folder.ID, imageDirectories, images);
                // Persist the updated image media library structure
                UpdateMediaLibrarySettings(ContentType.Image);
            }
            // Update Audio Media Library Structure
            lock (trackDirectories)
            {
                folder = trackDirectories.FirstOrDefault(c => (c.Path == path));
            }
            if (folder != null)
            {
                await DeleteMediaFolderByIdAsync(folder.ID, trackDirectories, tracks);
                // Persist the updated audio media library structure
                UpdateMediaLibrarySettings(ContentType.Track);
            }
            // Update Video Media Library Structure
            lock (videoDirectories)
            {
                folder = videoDirectories.FirstOrDefault(c => (c.Path == path));
            }
            if (folder != null)
            {
                await DeleteMediaFolderByIdAsync(folder.ID, videoDirectories, videos);
                // Persist the updated video media library structure
                UpdateMediaLibrarySettings(ContentType.Video);
            }
        }

        protected async Task DeleteMediaFolderByIdAsync(Guid folderId, ObservableCollection<MediaFolder> folderList,
            ObservableCollection<Content> cList)
        {
            // An async lambda makes StartNew return Task<Task>, so the outer await yields the
            // inner task and the second waits until all content deletions finish.
            await await Task.Factory.StartNew(async () =>
            {
                MediaFolder folder;
                lock (folderList)
                {
                    folder = folderList.FirstOrDefault(c => c.ID == folderId);
                    if (folder != null)
                    {
                        folder.DeleteFolderWatcher();
                        // Unhooking stops the removed folder from raising change events back into
                        // the library.
                        folder.FolderModified -= OnFolderModified;
                        folderList.Remove(folder);
                    }
                }
                if (folder != null)
                {
                    // Find any elements in the list of Contents with an ID == Folder Id
                    IList<Content> elementsToDelete;
                    lock (cList)
                    {
                        // ToList copies the matches so the lock is released and each deletion can
                        // lock and change cList without disturbing the enumeration.
                        elementsToDelete = cList.Where(i => (i.Parent == folderId)).ToList();
                    }
                    if (elementsToDelete != null)
                    {
                        foreach (var e in elementsToDelete)
                        {
                            await DeleteContentByIdAsync(e.ID, cList);
                        }
                    }
                }
            });
        }

        protected async Task DeleteContentByIdAsync(Guid contentId, IList<Content> contentList)
        {
            await Task.Factory.StartNew(() =>
            {
                Content item = null;
                lock (contentList)
                {
                    item = contentList.FirstOrDefault(c => c.ID == contentId);
                    if (item == null)
                    {
                        return;
                    }
                    if (item is Track)
                    {
                        var track = item as Track;
                        // The genre, artist and album counts drop with the track, so an album with
                        // 3 tracks reports 2 afterwards.
                        --(track.Genre.TrackCount);
                        --(track.Artist.TrackCount);
                        --(track.Album.TrackCount);
                    }
                    contentList.Remove(item);
                    // All three content types are saved after every single removal, so a folder
                    // with 10 items triggers 30 saves.
                    UpdateMediaLibrarySettings(ContentType.Image);
                    UpdateMediaLibrarySettings(ContentType.Track);
                    UpdateMediaLibrarySettings(ContentType.Video);
                }
            });
        }
    }
}
