/*
 * Detailed image view model for one media folder; the base class keeps the library and folder, and
 * UpdateContentAsync refills Content from them.
 */
using System;
using System.Threading.Tasks;

using SmartView2.Core.DataModels;
using SmartView2.Core;
using UIFoundation.Navigation;
using MediaLibrary.Views;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(ImagesByFolderDetailedView))]
    public class ImageByFolderDetailedGrouping : ContainerGroupingBase
    {
        public ImageByFolderDetailedGrouping(IMediaLibrary mediaLibrary, MediaFolder currentContainer) :
            base(mediaLibrary, currentContainer)
        {
        }

        public override async Task UpdateContentAsync()
        {
            // Content is replaced only after the default-grouped image query for this folder's ID
            // completes.
            Content = await mediaLibrary.GetImagesByGroupAsync(GroupType.Default, CurrentContainer.ID);
        }
    }
}
