/*
 * A view model for the artist view: it loads the whole artist grouping from the media library and
 * turns a chosen artist, or a list of artists, into their tracks.
 */
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(Views.MusicByArtistView))]
    public class MusicByArtistGrouping : BaseGrouping
    {
        public MusicByArtistGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }

        public override async Task UpdateContentAsync()
        {
            Content = await mediaLibrary.GetTracksByGroupAsync(GroupType.Artist, Guid.Empty);
        }

        public override async Task<IEnumerable<Content>> GetContent(object obj)
        {
            if (obj is Artist artist)
                return await mediaLibrary.GetTracksByArtistId(artist.ID);
            else if (obj is IEnumerable<object> list)
            {
                var result = new List<Content>();
                // Cast throws on the first element that is not an Artist; lookups run one at a
                // time, so artists A then B give A's tracks before B's.
                foreach (var item in list.Cast<Artist>())
                {
                    result.AddRange(await mediaLibrary.GetTracksByArtistId(item.ID));
                }
                return result;
            }

            // Null or any other argument returns null, not an empty sequence.
            return null;
        }
    }
}
