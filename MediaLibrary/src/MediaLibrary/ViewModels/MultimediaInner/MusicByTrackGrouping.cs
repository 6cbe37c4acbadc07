/*
 * Loads the tracks of the song-titles group into the inherited Content for the track view, and
 * keeps the parent page view model it is given.
 */
using System;
using System.Threading.Tasks;
using UIFoundation;
using UIFoundation.Navigation;
using SmartView2;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using MediaLibrary.Views;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(MusicByTrackView))]
    public class MusicByTrackGrouping : BaseGrouping
    {
        PageViewModel parent = null;

        public MusicByTrackGrouping(IMediaLibrary mediaLibrary, PageViewModel parent) : base(mediaLibrary)
        {
            this.parent = parent;
        }

        public override async Task UpdateContentAsync()
        {
            // Guid.Empty is passed because this group type asks for every track, not one group's
            // tracks.
            this.Content = await mediaLibrary.GetTracksByGroupAsync(GroupType.SongTitles_All, Guid.Empty);
        }
    }
}
