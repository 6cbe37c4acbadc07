/*
 * Groups videos by date. UpdateContentAsync replaces Content with the library's date-grouped
 * videos, and selections are resolved by the inherited GetContent.
 */
using MediaLibrary.Views;
using SmartView2.Core;
using System;
using System.Threading.Tasks;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(VideoByDateView))]
    public class VideoByDateGrouping : BaseGrouping
    {
        public VideoByDateGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }
        
        public override async Task UpdateContentAsync()
        {
            Content = await mediaLibrary.GetVideosByGroupAsync(GroupType.Date);
        }
    }
}
