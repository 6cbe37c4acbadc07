/*
 * A music track with its number, artist, album, genre and a priority. The constructor sets only
 * Name, so ContentType stays Unknown until it is assigned.
 */
namespace SmartView2.Core.DataModels
{
    public class Track : MediaContent
    {
        public Track(string name)
        {
            Name = name;
        }

        public uint TrackNumber { get; set; }

        public Artist Artist { get; set; }

        public Album Album { get; set; }

        public Genre Genre { get; set; }

        public int Priority { get; set; }
    }
}
