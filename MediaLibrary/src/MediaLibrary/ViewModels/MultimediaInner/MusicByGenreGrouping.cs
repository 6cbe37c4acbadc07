/*
 * Mirrors the artist grouping for genres: the genre grouping and each chosen genre go through
 * GetTracksByGroupAsync, with Guid.Empty for the full load and a genre ID for a selection.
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
    [RelatedView(typeof(Views.MusicByGenreView))]
    public class MusicByGenreGrouping : BaseGrouping
    {
        public MusicByGenreGrouping(IMediaLibrary mediaLibrary) : base(mediaLibrary)
        {
        }

        public override async Task UpdateContentAsync()
        {
            Content = await mediaLibrary.GetTracksByGroupAsync(GroupType.Genre, Guid.Empty);
        }

        public override async Task<IEnumerable<Content>> GetContent(object obj)
        {
            if (obj is Genre genre)
                return await mediaLibrary.GetTracksByGroupAsync(GroupType.Genre, genre.ID);
            else if (obj is IEnumerable<object> list)
            {
                var result = new List<Content>();
                // Each genre is awaited in turn, so results keep the list order; a non-Genre
                // element makes Cast throw.
                foreach (var item in list.Cast<Genre>())
                {
                    result.AddRange(await mediaLibrary.GetTracksByGroupAsync(GroupType.Genre, item.ID));
                }
                return result;
            }

            // Unmatched or null input yields null.
            return null;
        }
    }
}
