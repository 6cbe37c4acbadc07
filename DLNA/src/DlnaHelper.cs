/*
 * Turns library content into DIDL-Lite XML in the DIDL-Lite, UPnP and Dublin Core namespaces.
 * Folders become storageFolder containers with a child count. Files become items whose UPnP class
 * follows their content type. When asked, an item also carries a res element with a DLNA
 * protocolInfo and the file's URL.
 */
using System.Web;
using System.Xml.Linq;
using DLNA.HttpHandler;
using SmartView2.Core;
using SmartView2.Core.DataModels;

namespace DLNA
{
	/// <summary>
	/// Builds the DIDL-Lite containers and items of Browse results; an item's res URL is served by
	/// ContentFileHandler.
	/// </summary>
	public static class DlnaHelper
	{
		private static readonly XNamespace didl = "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/";
		private static readonly XNamespace upnp = "urn:schemas-upnp-org:metadata-1-0/upnp/";
		private static readonly XNamespace dc = "http://purl.org/dc/elements/1.1/";

		public static XElement CreateFolder(Content content, int childCount)
		{
			// restricted="1" marks the entry as one that clients may not modify.
			return new XElement(didl + "container",
				new XAttribute("id", content.ID),
				new XAttribute("parentID", ParentId(content)),
				new XAttribute("restricted", 1),
				new XAttribute("childCount", childCount),
				new XElement(dc + "title", content.Name),
				new XElement(upnp + "class", "object.container.storageFolder"));
		}

		public static XElement CreateItem(Content content, string serverUrl, bool withResource)
		{
			var item = new XElement(didl + "item",
				new XAttribute("id", content.ID),
				new XAttribute("parentID", ParentId(content)),
				new XAttribute("restricted", 1),
				new XElement(dc + "title", content.Name),
				new XElement(upnp + "class", content.ContentType == ContentType.Image ? "object.item.imageItem.photo"
					: content.ContentType == ContentType.Track ? "object.item.audioItem.musicTrack" : "object.item.videoItem"));
			if (withResource)
			{
				// Images are flagged for interactive transfer and other media for streaming; both
				// allow background transfer and mark DLNA 1.5.
				DlnaFlags flags = DlnaFlags.BackgroundTransferMode | DlnaFlags.DlnaV15 |
					(content.ContentType == ContentType.Image ? DlnaFlags.InteractiveTransferMode : DlnaFlags.StreamingTransferMode);
				item.Add(new XElement(didl + "res",
					new XAttribute("protocolInfo", string.Format("http-get:*:{0}:DLNA.ORG_OP=00;DLNA.ORG_FLAGS={1:X8}{2}",
						MimeMapping.GetMimeMapping(content.Path), (ulong)flags, new string('0', 24))),
					ContentFileHandler.GetUrl(serverUrl, content)));
			}
			return item;
		}

		/// <summary>
		/// The folders at the top of the tree have no parent of their own: theirs is the root, "0".
		/// </summary>
		private static string ParentId(Content content)
		{
			// Guid.Empty as a parent is written as "0", the DIDL-Lite root.
			return content.Parent == System.Guid.Empty ? "0" : content.Parent.ToString();
		}
	}
}
