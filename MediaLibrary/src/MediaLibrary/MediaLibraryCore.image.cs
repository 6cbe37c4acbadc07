using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SmartView2.Core;
using SmartView2.Core.DataModels;

namespace MediaLibrary
{
	public partial class MediaLibraryCore : IMediaLibrary
	{
		/// <summary>
		/// Throws InvalidOperationException until the library is initialized; grouping is done by
		/// the shared GetContentByGroupAsync over the image collection and its directories.
		/// </summary>
		public async Task<ObservableCollection<Content>> GetImagesByGroupAsync(GroupType groupeType, Guid directoryId)
		{
			if (!isInitialized)
				throw new InvalidOperationException("Media library not initialized.");

			return await GetContentByGroupAsync(this.images, imageDirectories, groupeType, directoryId);
		}
	}
}
