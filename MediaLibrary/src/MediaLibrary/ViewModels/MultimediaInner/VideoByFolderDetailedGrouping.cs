/*
 * Video counterpart of the image grouping: same base class and constructor, but UpdateContentAsync
 * asks the library for videos instead of images.
 */
using System;
using System.Threading.Tasks;

using SmartView2.Core.DataModels;
using SmartView2.Core;
using UIFoundation.Navigation;
using MediaLibrary.Views;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(VideoByFolderDetailedView))]
    public class VideoByFolderDetailedGrouping : ContainerGroupingBase
    {
        public VideoByFolderDetailedGrouping(IMediaLibrary mediaLibrary, MediaFolder currentContainer) :
            base(mediaLibrary, currentContainer)
        {
        }

        public override async Task UpdateContentAsync()
        {
            // Content keeps its old value until the default-grouped video query for this folder's
            // ID completes.
            Content = await mediaLibrary.GetVideosByGroupAsync(GroupType.Default, CurrentContainer.ID);
        }
    }
}
