/*
 * Supplies music tracks grouped by album to the album view. UpdateContentAsync fills the inherited
 * Content with the tracks of the all-albums group in one call. GetContent turns a selection,
 * either one album or a sequence of albums, into that selection's tracks by asking the media
 * library for each album ID in turn.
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
    [RelatedView(typeof(MusicByAlbumView))]

    public class MusicByAlbumGrouping : BaseGrouping
    {
        public MusicByAlbumGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }


        #region Methods


        public override async Task UpdateContentAsync()
        {

                this.Content = await mediaLibrary.GetTracksByGroupAsync(GroupType.Albums_All, Guid.Empty);

        }

        public async override Task<IEnumerable<SmartView2.Core.DataModels.Content>> GetContent(object obj)
        {
            if (obj is Album album)
            {
                return await mediaLibrary.GetTracksByGroupAsync(GroupType.Albums_InnerAlbum, album.ID);
            }
            else if (obj is IEnumerable<object> albums)
            {
                List<Content> contents = new List<Content>();

                // Cast throws InvalidCastException as soon as it meets an element that is not an
                // Album. Each album is awaited one after another, so the tracks stay in the order
                // of the selection.
                foreach (Album item in albums.Cast<Album>())
                {
                    contents.AddRange(await mediaLibrary.GetTracksByGroupAsync(GroupType.Albums_InnerAlbum, item.ID));
                }

                return contents;
            }
            else
            {
                // Any other input, null included, yields null rather than an empty list, so
                // callers must check for it.
                return null;
            }
        }
        #endregion

    }
}
