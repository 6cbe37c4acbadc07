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
    /// <summary>
    /// Lists all songs; it takes the parent page but has no per-item GetContent.
    /// </summary>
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
            // This cast gives null when the parent is not a MultimediaViewModel, and the result is
            // not used below.
            var mulitParent = parent as MultimediaViewModel;
                // Guid.Empty is passed because the "all" grouping needs no parent identifier.
                var resTask = mediaLibrary.GetTracksByGroupAsync(GroupType.SongTitles_All, Guid.Empty);
                this.Content = await resTask;
        }
    }
}
