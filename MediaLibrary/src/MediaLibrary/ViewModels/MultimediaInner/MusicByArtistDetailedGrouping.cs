/*
 * Fills Content with the tracks grouped under one artist folder for the artist detail view. It
 * also returns, on request, the tracks of one album under that artist.
 */
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UIFoundation.Navigation;
using MediaLibrary.Views;
using System.Collections;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(MusicByArtistDetailedView))]
    public class MusicByArtistDetailedGrouping : ContainerGroupingBase
    {
        public MusicByArtistDetailedGrouping(IMediaLibrary mediaLibrary, MediaFolder currentContainer)
            : base(mediaLibrary, currentContainer)
        {
        }

        public override async Task UpdateContentAsync()
        {
            Content = await mediaLibrary.GetTracksByGroupAsync((GroupType)GroupByTypeEnum.Artist, CurrentContainer.ID);
        }

        public async Task<IEnumerable<Content>> GetTracks(Album album)
        {
            // Passes the current artist folder ID first and the album ID second, and returns the
            // result directly instead of storing it in Content.
            return await mediaLibrary.GetTracksByArtistAlbumId(CurrentContainer.ID, album.ID);
        }
    }
}
