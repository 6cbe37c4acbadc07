/*
 * Groups images by date. UpdateContentAsync replaces Content with the library's date-grouped
 * images, and selections are resolved by the inherited GetContent.
 */
using MediaLibrary.Views;
using SmartView2.Core;
using System;
using System.Threading.Tasks;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(ImagesByDateView))]
    public class ImageByDateGrouping : BaseGrouping
    {
        public ImageByDateGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }

        public override async Task UpdateContentAsync()
        {
            Content = await mediaLibrary.GetImagesByGroupAsync(GroupType.Date);
        }
    }
}
