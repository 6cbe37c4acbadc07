/*
 * Groups images by title. UpdateContentAsync replaces Content with the library's title-grouped
 * images, and selections are resolved by the inherited GetContent.
 */
using MediaLibrary.Views;
using SmartView2.Core;
using System;
using System.Threading.Tasks;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(ImagesByTitleView))]
    public class ImageByTitleGrouping : BaseGrouping
    {
        public ImageByTitleGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }

        public override async Task UpdateContentAsync()
        {
            Content = await mediaLibrary.GetImagesByGroupAsync(GroupType.Title);
        }
    }
}
