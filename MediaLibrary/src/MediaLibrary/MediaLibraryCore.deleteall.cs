/*
 * Removes media from the library's in-memory collections in bulk, grouped by media folder, artist,
 * album or genre. Every method first requires the library to be initialized, returns at once on a
 * null or empty id array, handles ids one at a time in order, and calls UpdateMediaLibrarySettings
 * once at the end for the affected content type. Folder removal goes through
 * DeleteMediaFolderByIdAsync. The artist, album and genre variants remove the grouping entry under
 * its own lock, copy the matching tracks under the tracks lock, and then delete each copied track
 * with DeleteContentByIdAsync. In these methods the locks are taken one after another, never
 * nested.
 */
#region

using SmartView2.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SmartView2.Core;
using TagLib;
using TagLib.Flac;

#endregion

namespace MediaLibrary
{
    public partial class MediaLibraryCore : IMediaLibrary, IDisposable
    {

        /// <summary>
        /// Passes the video directory and video collections, so the shared folder helper works on
        /// the video side and the settings refresh targets ContentType.Video.
        /// </summary>
        private async Task DeleteAllVideosFromSpecificMediaFolder(Guid[] folderIds)
        {
            if (!isInitialized) throw new InvalidOperationException("Media library not initialized.");

            if (folderIds == null || folderIds.Length == 0) return;

            foreach (var id in folderIds)
            {
                // Each folder is awaited before the next starts, so two folder deletions never run
                // against the same collections at once.
                await DeleteMediaFolderByIdAsync(id, videoDirectories, videos);
            }

            UpdateMediaLibrarySettings(ContentType.Video);
        }

        private async Task DeleteAllTracksFromSpecificMediaFolder(Guid[] folderIds)
        {
            if (!isInitialized) throw new InvalidOperationException("Media library not initialized.");

            if (folderIds == null || folderIds.Length == 0) return;

            foreach (var id in folderIds)
            {
                // Same helper as the video variant, given the track collections instead.
                await DeleteMediaFolderByIdAsync(id, trackDirectories, tracks);
            }

            UpdateMediaLibrarySettings(ContentType.Music);
        }


        private async Task DeleteAllTracksFromSpecificArtist(Guid[] artistIds)
        {
            if (!isInitialized) throw new InvalidOperationException("Media library not initialized.");
            if (artistIds == null || artistIds.Length == 0) return;

            foreach (var artistId in artistIds)
            {
                // StartNew with an async lambda returns a Task<Task>. The outer await gets the
                // inner task and the second await waits for its track deletions. With a single
                // await, the loop would move on as soon as the lambda reached its first await.
                await await Task.Factory.StartNew(async () =>
                {
                    Artist artist = null;
                    lock (artists)
                    {
                        artist = artists.FirstOrDefault(c => c.ID == artistId);
                        // The return leaves only the lambda. That artist's tracks stay in place
                        // and the loop goes on to the next id.
                        if (artist == null)
                            return;
                        artists.Remove(artist);
                    }
                    List<Track> filtered;
                    lock (tracks)
                    {
                        // ToList takes a snapshot inside the lock, so DeleteContentByIdAsync can
                        // change tracks afterwards without altering the list being looped over.
                        filtered = tracks
                            .Select(t => (Track)t)
                            .Where(t => t.Artist.ID == artistId).ToList();
                    }

                    if (filtered != null)
                        foreach (var content in filtered)
                        {
                            await DeleteContentByIdAsync(content.ID, tracks);
                        }
                });
            }

            UpdateMediaLibrarySettings(ContentType.Music);
        }


        private async Task DeleteAllTracksFromSpecificAlbum(Guid[] albumIds)
        {
            if (!isInitialized) throw new InvalidOperationException("Media library not initialized.");
            if (albumIds == null || albumIds.Length == 0) return;

            foreach (var albumId in albumIds)
            {
                await await Task.Factory.StartNew(async () =>
                {
                    Album album = null;
                    lock (albums)
                    {
                        album = albums.FirstOrDefault(c => c.ID == albumId);
                        // A missing album skips the artist count update and the track deletions
                        // for that id only.
                        if (album == null)
                            return;
                        albums.Remove(album);
                    }
                    lock (artists)
                    {
                        // Where is lazy, so the matching is done while the artists lock is held.
                        // For example, an artist whose ID equals album.Parent and whose AlbumCount
                        // is 3 ends with 2.
                        var filtered = artists.Where(c => c.ID == album.Parent);
                        if (filtered == null)
                            return;
                        foreach (var content in filtered)
                        {
                            content.AlbumCount -= 1;
                        }
                    }
                    List<Track> filteredTracks;
                    lock (tracks)
                    {
                        // Snapshot by album id, taken after the artist counts are adjusted.
                        filteredTracks = tracks
                            .Select(t => (Track)t)
                            .Where(t => t.Album.ID == albumId).ToList();
                    }

                    if (filteredTracks != null)
                        foreach (var content in filteredTracks)
                        {
                            await DeleteContentByIdAsync(content.ID, tracks);
                        }
                });
            }

            UpdateMediaLibrarySettings(ContentType.Music);
        }

        private async Task DeleteAllTracksFromSpecificGenre(Guid[] genreIds)
        {
            if (!isInitialized) throw new InvalidOperationException("Media library not initialized.");
            if (genreIds == null || genreIds.Length == 0) return;

            foreach (var genreId in genreIds)
            {
                await await Task.Factory.StartNew(async () =>
                {
                    Genre genre = null;
                    lock (genres)
                    {
                        genre = genres.FirstOrDefault(c => c.ID == genreId);
                        // Unlike the artist and album variants, a missing genre does not stop the
                        // process: tracks whose genre has this id are still deleted.
                        if (genre != null)
                            genres.Remove(genre);
                    }
                    List<Track> filtered;
                    lock (tracks)
                    {
                        filtered = tracks
                            .Select(t => (Track)t)
                            .Where(t => t.Genre.ID == genreId).ToList();
                    }

                    if (filtered != null)
                        foreach (var content in filtered)
                        {
                            await DeleteContentByIdAsync(content.ID, tracks);
                        }
                });
            }

            // Runs once after all genre ids, not once per id.
            UpdateMediaLibrarySettings(ContentType.Music);
        }
    }
}
