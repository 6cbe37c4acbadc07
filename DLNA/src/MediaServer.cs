/*
 * Publishes a media library as a UPnP ContentDirectory media server. The constructor builds the
 * ContentDirectory service on the shared HTTP server. InitializeAsync then registers the control
 * and description handlers on that server and announces the device tree through SSDP. Close and
 * Dispose withdraw that announcement.
 */
using DLNA.HttpHandler;
using DLNA.UPnPService;
using SmartView2.Core;
using System;
using System.Threading.Tasks;

namespace DLNA
{
    public class MediaServer : IDlnaServer, IDisposable
    {
        private ISsdpServer ssdpServer = null;
        private IHttpServer httpServer = null;
        private ContentDirectoryUPnPService service = null;

        private string deviceIp = null;

        /// <summary>
        /// Generated once per process and shared by every instance, so the announced identity
        /// changes each time the process starts.
        /// </summary>
        public static readonly Guid UUID = Guid.NewGuid();
        private static string DeviceType = "urn:schemas-upnp-org:device:MediaServer:1";
        private static string ServiceType = "urn:schemas-upnp-org:service:ContentDirectory:1";

        public MediaServer(ISsdpServer ssdpServer, IHttpServer httpServer, IMediaLibrary mediaLibrary, string deviceIp)
        {
            this.ssdpServer = ssdpServer;
            this.httpServer = httpServer;
            this.deviceIp = deviceIp;
            // The service gets the same HTTP server instance that the handlers are added to later.
            this.service = new ContentDirectoryUPnPService(this.httpServer, mediaLibrary);
        }

        public Task InitializeAsync()
        {
            // The handlers are registered before the SSDP announcement, so the description URL is
            // already served when the device is advertised.
            return Task.Run(() => {
                this.httpServer.AddHandler(new ContentDirectoryControlHandler(this.service, this.deviceIp));
                this.httpServer.AddHandler(new ContentDirectoryDddHandler(this.deviceIp));
                this.httpServer.AddHandler(new ContentDirectorySddHandler(this.deviceIp));

                // Plain string concatenation onto ServerUrl, for example
                // "<ServerUrl>/ContentDirectory/ddd.xml". The root entry and all three nested
                // entries point at this same description.
                string descriptionPath = this.httpServer.ServerUrl + "/ContentDirectory/ddd.xml";

                // Announces one root entry plus three nested entries: the MediaServer device type,
                // the ContentDirectory service type, and the bare uuid. Their unique service names
                // follow "uuid:<UUID>::<type>", except the last, which is just "uuid:<UUID>".
                this.ssdpServer.AddDevice(
                   MediaServer.UUID,
                   new UPnP.DataContracts.DeviceInfo()
                   {
                       LocalAddress = new System.Uri(this.httpServer.ServerUrl),
                       InfoAddress = new System.Uri(descriptionPath),
                       DeviceType = "upnp:rootdevice",
                       UniqueServiceName = string.Format("uuid:{0}::upnp:rootdevice", UUID),
                       Devices = new UPnP.DataContracts.DeviceInfo[]
                       {
                            new UPnP.DataContracts.DeviceInfo()
                            {
                                LocalAddress = new System.Uri(this.httpServer.ServerUrl),
                                InfoAddress = new System.Uri(descriptionPath),
                                DeviceType = MediaServer.DeviceType,
                                UniqueServiceName = string.Format("uuid:{0}::{1}", UUID, DeviceType)
                            },
                            new UPnP.DataContracts.DeviceInfo()
                            {
                                LocalAddress = new System.Uri(this.httpServer.ServerUrl),
                                InfoAddress = new System.Uri(descriptionPath),
                                DeviceType = MediaServer.ServiceType,
                                UniqueServiceName = string.Format("uuid:{0}::{1}", UUID, ServiceType)
                            },
                            new UPnP.DataContracts.DeviceInfo()
                            {
                                LocalAddress = new System.Uri(this.httpServer.ServerUrl),
                                InfoAddress = new System.Uri(descriptionPath),
                                DeviceType = string.Format("uuid:{0}", UUID),
                                UniqueServiceName = string.Format("uuid:{0}", UUID)
                            }
                       }
                   });
            });
        }

        public void Close()
        {
            // Only the SSDP announcement is withdrawn here; the handlers stay registered on the
            // HTTP server.
            if (this.ssdpServer != null)
            {
                this.ssdpServer.RemoveDevice(MediaServer.UUID);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer is declared here, so this only matters for a derived type that adds
            // one.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false, nothing is done, so the SSDP server is not touched.
            if (disposing)
            {
                this.Close();
            }
        }

    }
}
