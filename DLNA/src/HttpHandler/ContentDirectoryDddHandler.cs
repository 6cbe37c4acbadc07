/*
 * Returns the UPnP device description, filling the template with this machine's name, the device
 * IP, MediaServer.UUID and the description and control paths of the other two ContentDirectory
 * handlers.
 */
using System;
using System.IO;
using System.Text;
using HTTP;
using SmartView2.Core;

namespace DLNA.HttpHandler
{
	/// <summary>
	/// Serves the device description: one MediaServer device with its ContentDirectory service,
	/// whose description and control URL are served by ContentDirectorySddHandler and
	/// ContentDirectoryControlHandler.
	/// </summary>
	public class ContentDirectoryDddHandler : IHttpHandler
	{
		/// <summary>
		/// Placeholders in order: {0} machine name, {1} device IP, {2} UUID, {3} SCPDURL path, {4}
		/// control path; the template has no other braces, so string.Format needs no escaping.
		/// </summary>
		private const string Description = @"<?xml version=""1.0"" encoding=""utf-8""?>
<root xmlns=""urn:schemas-upnp-org:device-1-0"" xmlns:dlna=""urn:schemas-dlna-org:device-1-0"">
  <specVersion><major>1</major><minor>0</minor></specVersion>
  <device>
    <deviceType>urn:schemas-upnp-org:device:MediaServer:1</deviceType>
    <friendlyName>{0} ({1})</friendlyName>
    <manufacturer>Media sharing</manufacturer>
    <modelName>Media Server</modelName>
    <UDN>uuid:{2}</UDN>
    <dlna:X_DLNADOC>DMS-1.50</dlna:X_DLNADOC>
    <serviceList>
      <service>
        <serviceType>urn:schemas-upnp-org:service:ContentDirectory:1</serviceType>
        <serviceId>urn:upnp-org:serviceId:ContentDirectory</serviceId>
        <SCPDURL>{3}</SCPDURL>
        <controlURL>{4}</controlURL>
        <eventSubURL></eventSubURL>
      </service>
    </serviceList>
  </device>
</root>";

		/// <summary>
		/// Shown only inside the friendly name, in parentheses after the machine name.
		/// </summary>
		private readonly string deviceIp;

		public ContentDirectoryDddHandler(string deviceIp)
		{
			this.deviceIp = deviceIp;
		}

		public string Prefix
		{
			get { return "/ContentDirectory/ddd.xml"; }
		}

		public IHttpResponse HandleRequest(IHttpRequest request)
		{
			// Formatted anew on each request rather than cached.
			string xml = string.Format(Description, Environment.MachineName, deviceIp, MediaServer.UUID, ContentDirectorySddHandler.Path, ContentDirectoryControlHandler.Path);
			return new HttpResponse(request, HttpCode.Ok, "text/xml; charset=\"utf-8\"", new MemoryStream(Encoding.UTF8.GetBytes(xml)), "");
		}
	}
}
