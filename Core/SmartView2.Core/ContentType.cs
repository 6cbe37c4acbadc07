/*
 * Kinds of media; the later names are aliases with the same values, so Music equals Track.
 */
namespace SmartView2.Core
{
    public enum ContentType
    {
        Unknown,
        Image,
        Track,
        Video,
        Photo = Image,
        Music = Track,
        Audio = Track,
        Movie = Video,
        Movies = Video
    }
}
