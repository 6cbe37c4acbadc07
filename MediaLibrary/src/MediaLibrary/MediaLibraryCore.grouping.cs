/*
 * Builds sorted, grouped views of library content on a background task, and drops library entries
 * when watched files are deleted. GetContentByGroupAsync locks the passed list and picks a branch
 * from the group type and from whether a directory id is given. Each branch returns either items
 * of the list or the folders, artists, albums or genres that have at least one matching item. The
 * artist, album and genre branches lock a shared collection, cast every item to Track and read its
 * Artist, Album or Genre, so a non-Track item throws InvalidCastException. The delete handler gets
 * an id from the file name and passes it to the delete routine for the image, track and video
 * collections.
 */
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace MediaLibrary
{
    public partial class MediaLibraryCore : IMediaLibrary, IDisposable
    {
        public async Task<ObservableCollection<Content>> GetContentByGroupAsync(IList<Content> contentList, IList<MediaFolder> directories, GroupType groupeType, Guid directoryId)
        {
            // The query runs on a thread-pool thread; the caller awaits the finished collection.
            return await Task.Factory.StartNew(() =>
            {
                // Every result is copied into a new ObservableCollection inside this lock, so
                // enumeration ends before the lock is released.
                lock (contentList)
                {
                    switch (groupeType)
                    {
                        case GroupType.Date:
                            // Guid.Empty means no directory, so the whole list is shown newest
                            // first; inside a directory, only its direct children are listed,
                            // sorted by name rather than date.
                            if (directoryId == Guid.Empty)
                                return new ObservableCollection<Content>(contentList.OrderByDescending(i => i.Date));
                            else
                                return new ObservableCollection<Content>(contentList.Where(i => i.Parent == directoryId).OrderBy(i => i.Name));
                        case GroupType.File:
                            if (directoryId == Guid.Empty)
                                return new ObservableCollection<Content>(contentList.OrderBy(i => i.Name));
                            else
                                return new ObservableCollection<Content>(contentList.Where(i => i.Parent == directoryId).OrderBy(i => i.Name));
                        case GroupType.Folder:
                            // A folder is listed only if some item's Parent equals its ID, so a
                            // folder with no direct items is left out; the result runs oldest
                            // first.
                            var folders = from d in directories
                                          where contentList.Any(i => i.Parent == d.ID)
                                          orderby d.Date
                                          select d;
                            return new ObservableCollection<Content>(folders);
                        case GroupType.Artist:
                            lock (artists)
                            {
                                if (directoryId == Guid.Empty)
                                {
                                    var listedArtists = from d in artists
                                                        where contentList.Select(s => (Track)s).Any(i => i.Artist.ID == d.ID)
                                                        orderby d.Name
                                                        select d;
                                    return new ObservableCollection<Content>(listedArtists);
                                }
                                else
                                {
                                    // Here directoryId is an artist id. If tracks T1 and T2 of
                                    // that artist belong to albums A and B, the result is A and B
                                    // sorted by name. Albums with only other artists' tracks are
                                    // dropped.
                                    var artistAlbums = from d in albums
                                                       where contentList.Select(s => (Track)s).Where(t => t.Artist.ID == directoryId).Any(i => i.Album.ID == d.ID)
                                                       orderby d.Name
                                                       select d;
                                    return new ObservableCollection<Content>(artistAlbums);
                                }
                            }
                        case GroupType.Album:
                            lock (albums)
                            {
                                if (directoryId == Guid.Empty)
                                {
                                    var alb = from d in albums
                                              where contentList.Select(s => (Track)s).Any(i => i.Album.ID == d.ID)
                                              orderby d.Name
                                              select d;
                                    return new ObservableCollection<Content>(alb);
                                }
                                else
                                {
                                    // Here directoryId is an album id, and the album's tracks come
                                    // back in TrackNumber order.
                                    var tra = from c in contentList.Select(s => (Track)s)
                                              where c.Album.ID == directoryId
                                              orderby c.TrackNumber
                                              select c;
                                    return new ObservableCollection<Content>(tra);
                                }
                            }
                        case GroupType.Gerne:
                            lock (genres)
                            {
                                if (directoryId == Guid.Empty)
                                {
                                    var gener = from d in genres
                                                where contentList.Select(s => (Track)s).Any(i => i.Genre.ID == d.ID)
                                                orderby d.Name
                                                select d;
                                    return new ObservableCollection<Content>(gener);
                                }
                                else
                                {
                                    // Here directoryId is a genre id; its tracks are sorted by
                                    // name, not track number.
                                    var tra = from c in contentList.Select(s => (Track)s)
                                              where c.Genre.ID == directoryId
                                              orderby c.Name
                                              select c;
                                    return new ObservableCollection<Content>(tra);
                                }
                            }

                        // Any other group type ignores directoryId and returns the whole list by
                        // name.
                        default:
                            return new ObservableCollection<Content>(contentList.OrderBy(i => i.Name));

                    }
                }
            });
        }

        private async void FileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Deleted)
            {
                // Only the file name is used here, so building a FileInfo from the relative e.Name
                // is enough.
                var file = new FileInfo(e.Name);
                var id = Guid.Empty;
                // Only deletions whose base name parses as a Guid, such as a file named by a
                // content id plus an extension, remove anything; other files are ignored.
                if (Guid.TryParse(Path.GetFileNameWithoutExtension(file.Name), out id))
                {
                    // The file's kind is not checked, so the same id is tried against all three
                    // collections, one after another.
                    await DeleteContentByIdAsync(id, images);
                    await DeleteContentByIdAsync(id, tracks);
                    await DeleteContentByIdAsync(id, videos);
                }
            }
        }
    }
}
