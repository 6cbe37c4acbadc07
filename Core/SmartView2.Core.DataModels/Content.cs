using System;

namespace SmartView2.Core.DataModels
{
    /// <summary>
    /// An item of the media library: a file or a folder of files.
    /// </summary>
    public class Content
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public Guid Parent { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public DateTime Date { get; set; }

        public ContentType ContentType { get; set; }

        public Uri Preview { get; set; }

        public Uri NowPlayingPreview { get; set; }

        public string ArtistName { get; set; }

        public string TrackDuration { get; set; }

        public bool IsContentSupported { get; set; } = true;

        public bool IsContentPlayed { get; set; }

        public bool IsContentSend { get; set; }
    }
}
