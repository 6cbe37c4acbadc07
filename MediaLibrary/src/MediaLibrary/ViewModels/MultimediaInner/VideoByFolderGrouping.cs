/*
 * Supplies videos grouped by folder to the folder view. UpdateContentAsync fills the inherited
 * Content with the videos of the all-folders group. GetContent turns a selection, either one
 * folder or a sequence of folders, into that selection's videos by asking the media library for
 * each folder ID in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UIFoundation;
using UIFoundation.Navigation;
using SmartView2;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using MediaLibrary.Views;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(VideoByFolderView))]
    public class VideoByFolderGrouping : BaseGrouping
    {
        public VideoByFolderGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }


        #region Methods


        public override async Task UpdateContentAsync()
        {
            this.Content = await mediaLibrary.GetVideosByGroupAsync(GroupType.Folders_All, Guid.Empty);
        }

        public async override Task<IEnumerable<SmartView2.Core.DataModels.Content>> GetContent(object obj)
        {
            if (obj is MediaFolder folder)
            {
                return await mediaLibrary.GetVideosByGroupAsync(GroupType.Folders_InnerFolder, folder.ID);
            }
            else if (obj is IEnumerable<object> folders)
            {
                List<Content> contents = new List<Content>();

                // Cast throws InvalidCastException on the first element that is not a MediaFolder.
                // Folders are awaited one at a time, so the videos keep the order of the
                // selection.
                foreach (MediaFolder item in folders.Cast<MediaFolder>())
                {
                    contents.AddRange(await mediaLibrary.GetVideosByGroupAsync(GroupType.Folders_InnerFolder, item.ID));
                }

                return contents;
            }
            else
            {
                // Any other input, null included, returns null rather than an empty list, so
                // callers must check for it.
                return null;
            }

        }

        #endregion
    }
}
