/*
 * An artist folder of music tracks, with track and album counts and an empty path.
 */
namespace SmartView2.Core.DataModels
{
    public class Artist : MediaFolder
    {
        public Artist(string name) : base(string.Empty)
        {
            Name = name;
            ContentType = ContentType.Track;
        }

        public int TrackCount { get; set; }

        public int AlbumCount { get; set; }
    }
}
