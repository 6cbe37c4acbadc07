/*
 * Loads the tracks of one music folder: the base class holds the library and the current
 * MediaFolder, and UpdateContentAsync asks the library for tracks grouped as inner folders.
 */
using System;
using System.Threading.Tasks;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using UIFoundation.Navigation;
using MediaLibrary.Views;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(MusicByFolderDetailedView))]
    public class MusicByFolderDetailedGrouping : ContainerGroupingBase
    {
        private PageViewModel parent = null;

        public MusicByFolderDetailedGrouping(IMediaLibrary mediaLibrary, MediaFolder currentContainer, PageViewModel parent)
            : base(mediaLibrary, currentContainer)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Content is assigned only after the lookup finishes; if the lookup throws, Content keeps
        /// its old value.
        /// </summary>
        public override async Task UpdateContentAsync()
        {
            // Replaces Content with the library's tracks for this folder's ID.
            this.Content = await this.mediaLibrary.GetTracksByGroupAsync(GroupType.Folders_InnerFolder, this.CurrentContainer.ID);
        }
    }
}
