/*
 * Each member equals the matching GroupType value, so casts keep their meaning.
 */
using SmartView2.Core;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    public enum GroupByTypeEnum
    {
        Artist = GroupType.Artist,
        Album = GroupType.Album
    }
}
