/*
 * Loads the tracks of one music genre in the same way as the folder grouping, but queries the
 * library with GroupType.Genre.
 */
using System;
using System.Threading.Tasks;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using UIFoundation.Navigation;
using MediaLibrary.Views;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(MusicByGenreDetailedView))]
    public class MusicByGenreDetailedGrouping : ContainerGroupingBase
    {
        private PageViewModel parent = null;

        public MusicByGenreDetailedGrouping(IMediaLibrary mediaLibrary, MediaFolder currentContainer, PageViewModel parent)
            : base(mediaLibrary, currentContainer)
        {
            this.parent = parent;
        }

        public async override Task UpdateContentAsync()
        {
            // The current container's ID selects the genre; a failed query leaves Content as it
            // was.
            this.Content = await this.mediaLibrary.GetTracksByGroupAsync(GroupType.Genre, this.CurrentContainer.ID);
        }
    }
}
