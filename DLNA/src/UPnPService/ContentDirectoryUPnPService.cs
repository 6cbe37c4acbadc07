/*
 * Answers UPnP ContentDirectory actions by turning the media library into DIDL-Lite XML and
 * returning output arguments as name/value pairs. Browse either describes one object or lists its
 * children. Fixed ids for the root, the three media folders and their All folders get folders
 * built by NewFolder, and any other id is parsed as a Guid and looked up in the library. Child
 * lists are paged with Skip and Take before CreateResponse serializes the XML and adds the counts
 * and systemUpdateId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SmartView2.Core;
using SmartView2.Core.DataModels;

namespace DLNA.UPnPService
{
	public class ContentDirectoryUPnPService
	{
		/// <summary>
		/// Only didl names elements here; the other four are declared as prefixes on the DIDL-Lite
		/// root, so descendants in those namespaces serialize with short prefixes.
		/// </summary>
		private static readonly XNamespace didl = "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/";
		private static readonly XNamespace upnp = "urn:schemas-upnp-org:metadata-1-0/upnp/";
		private static readonly XNamespace dlna = "urn:schemas-dlna-org:metadata-1-0/";
		private static readonly XNamespace dc = "http://purl.org/dc/elements/1.1/";
		private static readonly XNamespace sec = "http://www.vendor.example/";
		/// <summary>
		/// Created once per process, so the root folder reported for object id 0 gets a new id
		/// after every restart.
		/// </summary>
		private static readonly Guid RootGuid = Guid.NewGuid();

		/// <summary>
		/// Starts at 1 and is reported both by GetSystemUpdateID and as UpdateID in every Browse
		/// response.
		/// </summary>
		private int systemUpdateId = 1;
		private IHttpServer httpServer = null;
		private IMediaLibrary mediaLibrary = null;

		public ContentDirectoryUPnPService(IHttpServer httpServer, IMediaLibrary mediaLibrary)
		{
			this.httpServer = httpServer;
			this.mediaLibrary = mediaLibrary;
		}

		public Dictionary<string, string> Browse(string objectId, string browseFlag, string filter, string startingIndex, string requestedCount, string sortCriteria)
		{
			XElement result = new XElement(didl + "DIDL-Lite",
				new XAttribute(XNamespace.Xmlns + "dc", dc),
				new XAttribute(XNamespace.Xmlns + "dlna", dlna),
				new XAttribute(XNamespace.Xmlns + "upnp", upnp),
				new XAttribute(XNamespace.Xmlns + "sec", sec));

			int totalMatches = 0;
			int count;
			// A parsed value of zero or less, such as "0", becomes a page size of 20.
			if (int.TryParse(requestedCount, out count) && count <= 0)
				count = 20;
			int start;
			// A negative start such as "-3" is reset to 0 before Skip is applied.
			if (int.TryParse(startingIndex, out start) && start <= 0)
				start = 0;

			// BrowseMetadata describes the object itself rather than its children, so no paging is
			// applied and totalMatches is set to 1.
			if (browseFlag == "BrowseMetadata")
			{
				switch (objectId)
				{
					// The root advertises 3 children, matching the three folders listed when the
					// root is browsed for children.
					case "0":
						result.Add(DlnaHelper.CreateFolder(NewFolder(RootGuid, Guid.Empty, "Root"), 3));
						break;
					// Fixed folders match a letter alias where one exists and their Guid in upper
					// and lower case, because string switch cases compare exactly.
					case "I":
					case "192A4F10-C240-4010-9B44-7AA84737DDCA":
					case "192a4f10-c240-4010-9b44-7aa84737ddca":
						result.Add(DlnaHelper.CreateFolder(NewFolder(mediaLibrary.RootImageDefaultGuid, Guid.Empty, "Photos"), 1));
						break;
					case "192A4F10-C240-4010-9B44-7AA84737DDCD":
					case "192a4f10-c240-4010-9b44-7aa84737ddcd":
						result.Add(DlnaHelper.CreateFolder(NewFolder(mediaLibrary.ImageDefaultGuid, mediaLibrary.RootImageDefaultGuid, "All Photos"), mediaLibrary.ImageDirectories.Count));
						break;
					case "A":
					case "292A4F10-C240-4010-9B44-7AA84737DDCB":
					case "292a4f10-c240-4010-9b44-7aa84737ddcb":
						result.Add(DlnaHelper.CreateFolder(NewFolder(mediaLibrary.RootTrackDefaultGuid, Guid.Empty, "Music"), 1));
						break;
					case "292A4F10-C240-4010-9B44-7AA84737DDCE":
					case "292a4f10-c240-4010-9b44-7aa84737ddce":
						result.Add(DlnaHelper.CreateFolder(NewFolder(mediaLibrary.TrackDefaultGuid, mediaLibrary.RootTrackDefaultGuid, "All Tracks"), mediaLibrary.TrackDirectories.Count));
						break;
					case "V":
					case "392A4F10-C240-4010-9B44-7AA84737DDCC":
					case "392a4f10-c240-4010-9b44-7aa84737ddcc":
						result.Add(DlnaHelper.CreateFolder(NewFolder(mediaLibrary.RootVideoDefaultGuid, Guid.Empty, "Videos"), 1));
						break;
					case "392A4F10-C240-4010-9B44-7AA84737DDCF":
					case "392a4f10-c240-4010-9b44-7aa84737ddcf":
						result.Add(DlnaHelper.CreateFolder(NewFolder(mediaLibrary.VideoDefaultGuid, mediaLibrary.RootVideoDefaultGuid, "All Videos"), mediaLibrary.VideoDirectories.Count));
						break;
					default:
						// Any other id must be a Guid string; otherwise the Guid constructor
						// throws before the library is queried.
						Content content = mediaLibrary.GetContentById(new Guid(objectId));
						result.Add(DlnaHelper.CreateItem(content, httpServer.ServerUrl, true));
						break;
				}
				totalMatches = 1;
			}
			else
			{
				IEnumerable<Content> contents = null;
				// Virtual folder lists return early with their own totals; the All folders and the
				// library's folders fall through to the library query.
				switch (objectId)
				{
					case "0":
					{
						// Paging runs over the fixed order Music, Photos, Videos: start 1 with
						// count 20 returns Photos and Videos while TotalMatches stays 3.
						var folders = new[]
						{
							new { Folder = NewFolder(mediaLibrary.RootTrackDefaultGuid, Guid.Empty, "Music"), Children = 1 },
							new { Folder = NewFolder(mediaLibrary.RootImageDefaultGuid, Guid.Empty, "Photos"), Children = 1 },
							new { Folder = NewFolder(mediaLibrary.RootVideoDefaultGuid, Guid.Empty, "Videos"), Children = 1 }
						};
						result.Add(folders.Select(i => DlnaHelper.CreateFolder(i.Folder, i.Children)).Skip(start).Take(count));
						return CreateResponse(result, folders.Count());
					}
					case "I":
					case "192A4F10-C240-4010-9B44-7AA84737DDCA":
					case "192a4f10-c240-4010-9b44-7aa84737ddca":
					{
						// A media root lists only its All folder, so any start of 1 or more yields
						// an empty Result with TotalMatches 1.
						var folders = new[]
						{
							new { Folder = NewFolder(mediaLibrary.ImageDefaultGuid, mediaLibrary.RootImageDefaultGuid, "All Photos"), Children = mediaLibrary.ImageDirectories.Count }
						};
						result.Add(folders.Select(i => DlnaHelper.CreateFolder(i.Folder, i.Children)).Skip(start).Take(count));
						return CreateResponse(result, folders.Count());
					}
					case "A":
					case "292A4F10-C240-4010-9B44-7AA84737DDCB":
					case "292a4f10-c240-4010-9b44-7aa84737ddcb":
					{
						var folders = new[]
						{
							new { Folder = NewFolder(mediaLibrary.TrackDefaultGuid, mediaLibrary.RootTrackDefaultGuid, "All Tracks"), Children = mediaLibrary.TrackDirectories.Count }
						};
						result.Add(folders.Select(i => DlnaHelper.CreateFolder(i.Folder, i.Children)).Skip(start).Take(count));
						return CreateResponse(result, folders.Count());
					}
					case "V":
					case "392A4F10-C240-4010-9B44-7AA84737DDCC":
					case "392a4f10-c240-4010-9b44-7aa84737ddcc":
					{
						var folders = new[]
						{
							new { Folder = NewFolder(mediaLibrary.VideoDefaultGuid, mediaLibrary.RootVideoDefaultGuid, "All Videos"), Children = mediaLibrary.VideoDirectories.Count }
						};
						result.Add(folders.Select(i => DlnaHelper.CreateFolder(i.Folder, i.Children)).Skip(start).Take(count));
						return CreateResponse(result, folders.Count());
					}
					default:
						// An id that does not parse as a Guid makes the constructor throw.
						contents = mediaLibrary.GetContentsByParentId(new Guid(objectId));
						// The total is taken before paging and so covers every child of the
						// folder.
						totalMatches = contents.Count();
						break;
				}
				// Child folders become containers whose child count costs one more library query
				// each; other content becomes items carrying the server URL.
				result.Add(contents.Select(i => i is MediaFolder
					? DlnaHelper.CreateFolder(i, mediaLibrary.GetContentsByParentId(i.ID).Count())
					: DlnaHelper.CreateItem(i, httpServer.ServerUrl, true)).Skip(start).Take(count));
			}
			return CreateResponse(result, totalMatches);
		}

		public Dictionary<string, string> GetSearchCapabilities()
		{
			return new Dictionary<string, string> { { "SearchCaps", string.Empty } };
		}

		public Dictionary<string, string> GetSortCapabilities()
		{
			return new Dictionary<string, string> { { "SortCaps", string.Empty } };
		}

		public Dictionary<string, string> GetSystemUpdateID()
		{
			return new Dictionary<string, string> { { "Id", systemUpdateId.ToString() } };
		}

		public Dictionary<string, string> X_GetFeatureList()
		{
			return new Dictionary<string, string> { { "FeatureList", Properties.Resources.featurelist } };
		}

		/// <summary>
		/// Builds a folder that is not in the library; Date is stamped with the current time on
		/// each call, so every request sees a fresh date.
		/// </summary>
		private static MediaFolder NewFolder(Guid id, Guid parent, string name)
		{
			MediaFolder folder = new MediaFolder("");
			folder.ID = id;
			folder.Parent = parent;
			folder.Name = name;
			folder.Date = DateTime.Now;
			return folder;
		}

		/// <summary>
		/// NumberReturned counts the elements actually on the DIDL-Lite root, while TotalMatches is
		/// the caller's pre-paging figure: with 45 children, start 40 and count 20, Take leaves 5
		/// entries, giving NumberReturned 5 and TotalMatches 45.
		/// </summary>
		private Dictionary<string, string> CreateResponse(XElement result, int totalMatches)
		{
			Dictionary<string, string> response = new Dictionary<string, string>();
			response.Add("Result", result.ToString());
			response.Add("NumberReturned", result.Elements().Count().ToString());
			response.Add("TotalMatches", totalMatches.ToString());
			response.Add("UpdateID", systemUpdateId.ToString());
			return response;
		}
	}
}
