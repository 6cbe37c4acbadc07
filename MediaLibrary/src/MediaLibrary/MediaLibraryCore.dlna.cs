/*
 * Id lookups across the library's image, track and video lists, each list locked only while it is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartView2.Core;
using SmartView2.Core.DataModels;

namespace MediaLibrary
{
    public partial class MediaLibraryCore : IMediaLibrary
    {
        /// <summary>
        /// Returns the live folder list, not a copy; changes made by the library appear to the
        /// caller.
        /// </summary>
        public ICollection<MediaFolder> ImageDirectories
        {
            get { return imageDirectories; }
        }

        public ICollection<MediaFolder> TrackDirectories
        {
            get { return trackDirectories; }
        }

        public ICollection<MediaFolder> VideoDirectories
        {
            get { return videoDirectories; }
        }

        /// <summary>
        /// The picture, track or video with the id, or null.
        /// </summary>
        public Content GetContentById(Guid id)
        {
            // The first match wins; each lock is released before the next list is taken, so the
            // search is not one atomic snapshot.
            foreach (var contentList in new[] { images, tracks, videos })
            {
                lock (contentList)
                {
                    var content = contentList.FirstOrDefault(i => i.ID == id);
                    if (content != null)
                        return content;
                }
            }
            return null;
        }

        /// <summary>
        /// The folders under a default folder id, or the files of a folder.
        /// </summary>
        public IEnumerable<Content> GetContentsByParentId(Guid parentId)
        {
            // Folders are collected before files, each in image, track, video order; the result is
            // a new list the caller can enumerate without holding any lock.
            var result = new List<Content>();
            foreach (var directories in new[] { imageDirectories, trackDirectories, videoDirectories })
            {
                lock (directories)
                    result.AddRange(directories.Where(i => i.Parent == parentId));
            }
            foreach (var contentList in new[] { images, tracks, videos })
            {
                lock (contentList)
                    result.AddRange(contentList.Where(i => i.Parent == parentId));
            }
            return result;
        }
    }
}
