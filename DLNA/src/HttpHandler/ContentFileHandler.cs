/*
 * Serves library files over HTTP: GetUrl builds each item's address, and HandleRequest maps that
 * address back to the item through IMediaLibrary.GetContentById.
 */
using System;
using System.IO;
using HTTP;
using SmartView2.Core;
using SmartView2.Core.DataModels;

namespace DLNA.HttpHandler
{
	/// <summary>
	/// Serves the file of a library item at "/content/" + its id + its extension.
	/// </summary>
	public class ContentFileHandler : IHttpHandler
	{
		private readonly IMediaLibrary mediaLibrary;

		public ContentFileHandler(IMediaLibrary mediaLibrary)
		{
			this.mediaLibrary = mediaLibrary;
		}

		public string Prefix
		{
			get { return "/content/*"; }
		}

		/// <summary>
		/// E.g. an item whose path ends in ".mp4" gives serverUrl + "/content/" + its id + ".mp4".
		/// </summary>
		public static string GetUrl(string serverUrl, Content content)
		{
			return serverUrl + "/content/" + content.ID + Path.GetExtension(content.Path);
		}

		public IHttpResponse HandleRequest(IHttpRequest request)
		{
			Guid id;
			// Only the file name without extension is parsed, so the extension in the request is
			// ignored; a name that is not a Guid gives null.
			Content content = Guid.TryParse(Path.GetFileNameWithoutExtension(request.Path), out id) ? mediaLibrary.GetContentById(id) : null;
			if (content == null || !File.Exists(content.Path))
				return new HttpResponse(request, HttpCode.NotFound, "text/plain", new MemoryStream(), "");
			// The MIME type comes from the stored file's extension.
			return new HttpResponse(request, HttpCode.Ok, System.Web.MimeMapping.GetMimeMapping(content.Path), File.OpenRead(content.Path), "");
		}
	}
}
