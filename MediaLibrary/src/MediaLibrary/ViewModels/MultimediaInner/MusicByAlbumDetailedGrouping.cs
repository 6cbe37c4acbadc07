/*
 * Fills Content with the tracks of one album for the album detail view, looking them up by the ID
 * of the folder given to the base constructor.
 */
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System.Threading.Tasks;
using UIFoundation.Navigation;
using MediaLibrary.Views;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(MusicByAlbumDetailedView))]
    public class MusicByAlbumDetailedGrouping : ContainerGroupingBase
    {
        public MusicByAlbumDetailedGrouping(IMediaLibrary mediaLibrary, MediaFolder currentContainer)
            : base(mediaLibrary, currentContainer)
        {        
        }

        public override async Task UpdateContentAsync()
        {
            // The enum cast keeps the underlying number, so Album must hold the GroupType value
            // the album grouping expects.
            Content = await mediaLibrary.GetTracksByGroupAsync((GroupType)GroupByTypeEnum.Album, CurrentContainer.ID);
        }
    }
}
