/*
 * Adds a file size, kept as text, and the ID of the root the item belongs to.
 */
using System;

namespace SmartView2.Core.DataModels
{
    /// <summary>
    /// A media file of the library; its duration is kept in TrackDuration.
    /// </summary>
    public class MediaContent : Content
    {
        /// <summary>
        /// For subclasses that set their own fields.
        /// </summary>
        protected MediaContent()
        {
        }

        /// <summary>
        /// ID is not taken as an argument; it keeps the new Guid that Content assigns.
        /// </summary>
        public MediaContent(string fileSize, string name, string duration, string path, Guid parent, ContentType contentType, DateTime date, Guid rootID)
        {
            FileSize = fileSize;
            Name = name;
            TrackDuration = duration;
            Path = path;
            Parent = parent;
            ContentType = contentType;
            Date = date;
            RootID = rootID;
        }

        public string FileSize { get; set; }

        public Guid RootID { get; set; }
    }
}
