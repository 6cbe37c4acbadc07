/*
 * Answers SOAP control calls: the action name is cut from the SOAPACTION header, its arguments are
 * read from the body, the matching ContentDirectoryUPnPService method runs, and its key/value
 * result is wrapped by Envelope, which Fault also uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DLNA.UPnPService;
using HTTP;
using SmartView2.Core;

namespace DLNA.HttpHandler
{
	/// <summary>
	/// Takes the SOAP calls of the ContentDirectory service: the action named by the SOAPACTION
	/// header is called on ContentDirectoryUPnPService with the arguments of the request body, and
	/// each entry it returns becomes one element of the response. An unknown action or a failing
	/// call is answered with a SOAP fault.
	/// </summary>
	public class ContentDirectoryControlHandler : IHttpHandler
	{
		/// <summary>
		/// ContentDirectoryDddHandler publishes this constant as the controlURL.
		/// </summary>
		public const string Path = "/ContentDirectory/control";

		private static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private static readonly XNamespace service = "urn:schemas-upnp-org:service:ContentDirectory:1";
		private static readonly XNamespace control = "urn:schemas-upnp-org:control-1-0";

		private readonly ContentDirectoryUPnPService contentDirectory;

		public ContentDirectoryControlHandler(ContentDirectoryUPnPService contentDirectory, string deviceIp)
		{
			this.contentDirectory = contentDirectory;
		}

		public string Prefix
		{
			get { return Path; }
		}

		public IHttpResponse HandleRequest(IHttpRequest request)
		{
			string action = (request["SOAPACTION"] ?? string.Empty).Trim('"');
			// Keeps the text after '#': "urn:schemas-upnp-org:service:ContentDirectory:1#Browse"
			// gives "Browse"; with no '#', IndexOf is -1 and the whole value stays.
			action = action.Substring(action.IndexOf('#') + 1);
			Dictionary<string, string> result;
			try
			{
				// The body is parsed before the action is checked, so a malformed body or a
				// repeated argument name throws and gets fault 501 even for an unknown action.
				var arguments = XDocument.Parse(request.Body).Descendants(service + action).Elements().ToDictionary(i => i.Name.LocalName, i => i.Value);
				// An absent argument is passed on as null.
				Func<string, string> argument = name => arguments.TryGetValue(name, out string value) ? value : null;
				switch (action)
				{
					case "Browse":
						result = contentDirectory.Browse(argument("ObjectID"), argument("BrowseFlag"), argument("Filter"), argument("StartingIndex"), argument("RequestedCount"), argument("SortCriteria"));
						break;
					case "GetSearchCapabilities":
						result = contentDirectory.GetSearchCapabilities();
						break;
					case "GetSortCapabilities":
						result = contentDirectory.GetSortCapabilities();
						break;
					case "GetSystemUpdateID":
						result = contentDirectory.GetSystemUpdateID();
						break;
					case "X_GetFeatureList":
						result = contentDirectory.X_GetFeatureList();
						break;
					default:
						return Fault(request, 401, "Invalid Action");
				}
			}
			catch (Exception)
			{
				// Any exception from parsing or from the service call becomes fault 501.
				return Fault(request, 501, "Action Failed");
			}
			// Each result key becomes an unqualified child of an element named by the action plus
			// "Response", e.g. BrowseResponse.
			var response = new XElement(service + (action + "Response"), new XAttribute(XNamespace.Xmlns + "u", service),
				result.Select(i => new XElement(i.Key, i.Value)));
			return Envelope(request, HttpCode.Ok, response);
		}

		/// <summary>
		/// Every fault goes out as HTTP 500 carrying the UPnP error code and text.
		/// </summary>
		private static IHttpResponse Fault(IHttpRequest request, int errorCode, string errorDescription)
		{
			return Envelope(request, HttpCode.InternalServerError, new XElement(soap + "Fault",
				new XElement("faultcode", "s:Client"),
				new XElement("faultstring", "UPnPError"),
				new XElement("detail", new XElement(control + "UPnPError",
					new XElement(control + "errorCode", errorCode),
					new XElement(control + "errorDescription", errorDescription)))));
		}

		private static IHttpResponse Envelope(IHttpRequest request, HttpCode code, XElement body)
		{
			var envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", soap),
				new XAttribute(soap + "encodingStyle", "http://schemas.xmlsoap.org/soap/encoding/"),
				new XElement(soap + "Body", body));
			// ToString writes no XML declaration, so it is prepended here; DisableFormatting adds
			// no whitespace.
			byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting));
			return new HttpResponse(request, code, "text/xml; charset=\"utf-8\"", new MemoryStream(bytes), "EXT:");
		}
	}
}
