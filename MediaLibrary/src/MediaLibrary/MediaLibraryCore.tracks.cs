/*
 * Removes genres along with their tracks, and lists tracks for an artist, optionally narrowed to
 * one album. Each method throws until the library is initialized, then reads or changes the shared
 * genre and track collections while holding a lock on that collection. Removal handles one genre
 * id at a time and updates the music settings once at the end.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using SmartView2.Core;
using SmartView2.Core.DataModels;

namespace MediaLibrary;

public partial class MediaLibraryCore : IMediaLibrary, IDisposable
{
	/// <summary>
	/// Removes the genres with the genre ids, together with their tracks, asynchronously.
	/// </summary>
	/// <param name="genreIds">The genre ids.</param>
	public async Task RemoveGenres(Guid[] genreIds)
	{
		if (!isInitialized)
			throw new InvalidOperationException("Media library not initialized.");

		// A null or empty array does nothing, and the music settings are not updated.
		if (genreIds?.Length > 0)
		{
			foreach (var genreId in genreIds)
			{
				// StartNew with an async lambda returns a task that wraps the lambda's own task,
				// so the double await waits for each genre's track deletions to finish before the
				// next id starts.
				await await Task.Factory.StartNew(async () =>
				{
					Genre genre = default;

					lock (genres)
					{
						genre = genres.FirstOrDefault(c => c.ID == genreId);
						if (genre is null)
							return;

						genres.Remove(genre);
					}

					List<Track> tracksInGenre = default;

					lock (tracks)
					{
						// The matching tracks are copied into a list under the lock, so the
						// awaited deletions can run after the lock is released.
						tracksInGenre = tracks.Select(c => (Track)c).Where(track => track.Genre.ID == genre.ID).ToList();
					}

					if (tracksInGenre is not null)
					{
						foreach (var track in tracksInGenre)
						{
							await DeleteContentByIdAsync(track.ID, tracks);
						}
					}
				});
			}

			// This runs once after all ids are handled, even if no id matched a genre.
			UpdateMediaLibrarySettings(ContentType.Music);
		}
	}

	/// <summary>
	/// Gets music by artists and albums and sorts by track number asynchronously
	/// </summary>
	public async Task<ObservableCollection<Content>> GetTracksByArtistAlbumId(Guid artistId, Guid albumId)
	{
		if (!isInitialized)
			throw new InvalidOperationException("Media library not initialized.");

		return await Task.Factory.StartNew(() =>
		{
			ObservableCollection<Content> output = default;

			lock (tracks)
			{
				IOrderedEnumerable<Track> orderedTracksByTrackNumber = default;

				var tracksByArtistAndAlbum = tracks.Select(s => (Track)s)
					.Where(c => c.Album.ID == albumId &&
						c.Artist.ID == artistId);

				orderedTracksByTrackNumber = tracksByArtistAndAlbum
					.OrderBy(d => d.TrackNumber);

				// LINQ queries run only when enumerated, so the collection is built here while the
				// lock is still held.
				output = new ObservableCollection<Content>(orderedTracksByTrackNumber);
			}

			return output;
		});
	}

	/// <summary>
	/// Gets music by artist and sorts by name asynchronously.
	/// </summary>
	public async Task<ObservableCollection<Content>> GetTracksByArtistId(Guid artistId)
	{
		if (!isInitialized)
			throw new InvalidOperationException("Media library not initialized.");

		return await Task.Factory.StartNew(() =>
		{
			ObservableCollection<Content> output = default;

			lock (tracks)
			{
				IOrderedEnumerable<Track> orderedTracksByName = default;

				var tracksByArtist = tracks.Select(s => (Track)s).Where(c => c.Artist.ID == artistId);

				orderedTracksByName = tracksByArtist.OrderBy(d => d.Name);

				output = new ObservableCollection<Content>(orderedTracksByName);
			}

			return output;
		});
	}
}
