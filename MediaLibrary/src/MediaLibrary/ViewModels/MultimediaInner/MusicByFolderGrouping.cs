using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UIFoundation;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    using SmartView2.Core.DataModels;
    using SmartView2.Core;
    using Views;

    /// <summary>
    /// ViewModel for <see cref="MusicByFolderView"/>.
    /// </summary>
    /// <seealso cref="BaseGrouping" />
    [RelatedView(typeof(MusicByFolderView))]
    public class MusicByFolderGrouping : BaseGrouping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MusicByFolderGrouping"/> class.
        /// </summary>
        /// <param name="mediaLibrary">A reference to <see cref="IMediaLibrary"/>.</param>
        public MusicByFolderGrouping(IMediaLibrary mediaLibrary)
            : base(mediaLibrary)
        { }

        /// <summary>
        /// Initializes this ViewModel with async operations.
        /// </summary>
        public override async Task UpdateContentAsync()
        {
            this.Content = await this.mediaLibrary.GetTracksByGroupAsync(GroupType.Folder);
        }

        /// <summary>
        /// Gets a generic async list of items that will be grouped.
        /// </summary>
        /// <param name="obj">The provided object.</param>
        public override async Task<IEnumerable<Content>> GetContent(object obj)
        {
            // A single folder yields only its own tracks; GroupType.None asks for them ungrouped
            // so the result is a flat track list.
            if (obj is MediaFolder mediaFolder)
            {
                return await this.mediaLibrary.GetTracksByGroupAsync(GroupType.None, mediaFolder.ID);
            }
            else if (obj is IEnumerable<object> mediaFolders)
            {
                List<Content> contents = new List<Content>();
                // Folders are awaited one after another, so tracks keep the order of the selection
                // and then the library's order within each folder.
                foreach (var folder in mediaFolders.Cast<MediaFolder>())
                {
                    contents.AddRange(await this.mediaLibrary.GetTracksByGroupAsync(GroupType.None, folder.ID));
                }

                return contents;
            }

            // Any other argument, including null, yields null rather than an empty list, so
            // callers must check for it.
            return null;
        }
    }
}
