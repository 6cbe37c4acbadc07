/*
 * Groups images by folder, and resolves selections by folder rather than by item. A selected
 * MediaFolder, or a list of them, is expanded into that folder's images, regrouped by date.
 */
using MediaLibrary.Views;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(ImagesByFolderView))]
    public class ImageByFolderGrouping : BaseGrouping
    {
        public ImageByFolderGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }

        public override async Task UpdateContentAsync()
        {
            Content = await mediaLibrary.GetImagesByGroupAsync(GroupType.Folder);
        }

        /// <summary>
        /// A single folder is looked up directly by its ID, with the images grouped by date.
        /// </summary>
        public override async Task<IEnumerable<Content>> GetContent(object obj)
        {
            MediaFolder folder = obj as MediaFolder;

            if (folder != null)
            {
                return await mediaLibrary.GetImagesByGroupAsync(GroupType.Date, folder.ID);
            }

            IEnumerable<object> list = obj as IEnumerable<object>;

            if (list != null)
            {
                List<Content> result = new List<Content>();
                // Folders are queried one at a time, each awaited before the next, and their
                // results are appended in list order. Every element must be a MediaFolder, or the
                // cast throws. An empty list gives an empty result.
                foreach (MediaFolder mediaFolder in list.Cast<MediaFolder>())
                {
                    result.AddRange(await mediaLibrary.GetImagesByGroupAsync(GroupType.Date, mediaFolder.ID));
                }

                return result;
            }

            // Input that is neither a folder nor a list, null included, yields a null result
            // rather than an empty one.
            return null;
        }
    }
}
