/*
 * A genre folder of music tracks, with a track count and an empty path.
 */
namespace SmartView2.Core.DataModels
{
    public class Genre : MediaFolder
    {
        public Genre(string name) : base(string.Empty)
        {
            Name = name;
            ContentType = ContentType.Track;
        }

        public int TrackCount { get; set; }
    }
}
