/*
 * The media library as the app uses it. It holds image, track and video content with their
 * folders, and looks items up by ID or by parent ID. Content is added asynchronously by path and
 * removed by ID, and each media kind has grouped queries. Events report duplicate content, adding
 * progress, and which content type was updated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SmartView2.Core.DataModels;

namespace SmartView2.Core
{
    public interface IMediaLibrary : IDisposable
    {
        event EventHandler ContentAlreadyExist;

        event EventHandler AddinglistMessage;

        event EventHandler<ContentTypeEventArgs> Updated;

        event EventHandler<int> ProgressBarUpdate;

        string MediaContentFilter { get; }

        /// <summary>
        /// Observable, so views bound to it see additions and removals.
        /// </summary>
        ObservableCollection<Content> Media { get; set; }

        bool MediaItemExist { get; set; }

        int MediaItemCount { get; set; }

        IEnumerable<Content> Tracks { get; }

        IEnumerable<Content> Videos { get; }

        Guid RootImageDefaultGuid { get; }

        Guid ImageDefaultGuid { get; }

        Guid RootTrackDefaultGuid { get; }

        Guid TrackDefaultGuid { get; }

        Guid RootVideoDefaultGuid { get; }

        Guid VideoDefaultGuid { get; }

        ICollection<MediaFolder> ImageDirectories { get; }

        ICollection<MediaFolder> TrackDirectories { get; }

        ICollection<MediaFolder> VideoDirectories { get; }

        Content GetContentById(Guid id);

        IEnumerable<Content> GetContentsByParentId(Guid parentId);

        Task AddMediaAsync(string[] paths);

        Task AddContentAsync(string[] paths);

        Task AddContentAudioAsync(string[] paths);

        Task AddContentVideoAsync(string[] paths);

        Task RemoveMedia(Guid[] contentIds);

        Task RemoveContent(Guid[] contentIds);

        Task RemoveContentAudio(Guid[] contentIds);

        Task RemoveContentVideo(Guid[] contentIds);

        Task RemoveMediaFolders(Guid[] folderIds);

        Task RemoveGenres(Guid[] genreIds);

        /// <summary>
        /// directoryId defaults to Guid.Empty. GroupType aliases share a value, so for example
        /// Folders_All and Folder ask for the same grouping.
        /// </summary>
        Task<ObservableCollection<Content>> GetImagesByGroupAsync(GroupType groupeType, Guid directoryId = default);

        Task<ObservableCollection<Content>> GetTracksByGroupAsync(GroupType groupeType, Guid directoryId = default);

        Task<ObservableCollection<Content>> GetVideosByGroupAsync(GroupType groupeType, Guid directoryId = default);

        Task<ObservableCollection<Content>> GetTracksByArtistId(Guid artistId);

        Task<ObservableCollection<Content>> GetTracksByArtistAlbumId(Guid artistId, Guid albumId);
    }
}
