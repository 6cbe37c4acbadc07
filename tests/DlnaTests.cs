/*
 * Runs the DLNA media server end to end over loopback on a library holding the test media folder.
 * It catches the SSDP NOTIFY on the multicast group, follows its LOCATION to the device
 * description, and browses ContentDirectory by SOAP from the root down to beach.jpg. It then
 * downloads that item's res URL and compares the bytes, checks that an unknown object id is a SOAP
 * fault, and checks that closing the server announces byebye.
 */
using DLNA;
using DLNA.HttpHandler;
using HTTP;
using MediaLibrary;
using Networking;
using SSDP;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so no two tests share the multicast
    /// port at once.
    /// </summary>
    [Collection("SSDP")]
    public class DlnaTests
    {
        private static readonly XNamespace didl = "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/";
        private static readonly XNamespace dc = "http://purl.org/dc/elements/1.1/";

        /// <summary>
        /// Browse sends a ContentDirectory Browse for the direct children of objectId and returns
        /// the Result element's text, which is DIDL-Lite XML carried as a string.
        /// </summary>
        private static string Browse(string serverUrl, string objectId)
        {
            using (var client = new WebClient())
            {
                client.Headers["SOAPACTION"] = "\"urn:schemas-upnp-org:service:ContentDirectory:1#Browse\"";
                string body = "<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                    "<u:Browse xmlns:u=\"urn:schemas-upnp-org:service:ContentDirectory:1\"><ObjectID>" + objectId + "</ObjectID>" +
                    "<BrowseFlag>BrowseDirectChildren</BrowseFlag><Filter>*</Filter><StartingIndex>0</StartingIndex><RequestedCount>0</RequestedCount>" +
                    "<SortCriteria></SortCriteria></u:Browse></s:Body></s:Envelope>";
                // Descendants("Result").Single() throws unless the response holds exactly one
                // Result, so a malformed answer fails here.
                return XDocument.Parse(client.UploadString(serverUrl + "/ContentDirectory/control", body)).Descendants("Result").Single().Value;
            }
        }

        private static XElement Child(string serverUrl, string objectId, string title)
        {
            // The DIDL string is parsed again, and Single fails the test unless exactly one child
            // has this dc:title.
            return XElement.Parse(Browse(serverUrl, objectId)).Elements().Single(i => i.Element(dc + "title").Value == title);
        }

        [Fact]
        public async Task APlayerFindsTheServerBrowsesToAPictureAndFetchesIt()
        {
            string folder = MediaLibraryTests.MakeMediaFolder();
            var library = new MediaLibraryCore(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            await library.InitializeAsync();
            await library.AddMediaAsync(new[] { folder });
            var notices = new BlockingCollection<HttpMessage>();
            using (var listener = new NetworkTransportFactory().CreateMulticastListener("239.255.255.250", 1900, "127.0.0.1"))
            using (var http = new HttpServer("127.0.0.1", 0))
            using (var ssdp = new SsdpServer(new NetworkTransportFactory(), "127.0.0.1"))
            using (var server = new MediaServer(ssdp, http, library, "127.0.0.1"))
            {
                // The listener also hears other SSDP methods; only announcements are collected.
                listener.MessageReceived += (s, e) => { if (e.Message.Method == "NOTIFY") notices.Add(e.Message); };
                http.AddHandler(new ContentFileHandler(library));
                await server.InitializeAsync();

                HttpMessage notice;
                // This waits up to 2 s for the first announcement sent by InitializeAsync.
                Assert.True(notices.TryTake(out notice, 2000));
                Assert.Equal(http.ServerUrl + "/ContentDirectory/ddd.xml", notice["LOCATION"]);
                string description = new WebClient().DownloadString(notice["LOCATION"]);
                Assert.Contains("<controlURL>/ContentDirectory/control</controlURL>", description);
                Assert.Contains("<UDN>uuid:" + MediaServer.UUID + "</UDN>", description);

                // Each step feeds the id of the child found into the next Browse: Photos, then All
                // Photos, then Holiday, then the picture.
                var photos = Child(http.ServerUrl, "0", "Photos");
                var allPhotos = Child(http.ServerUrl, photos.Attribute("id").Value, "All Photos");
                var holiday = Child(http.ServerUrl, allPhotos.Attribute("id").Value, "Holiday");
                var picture = Child(http.ServerUrl, holiday.Attribute("id").Value, "beach.jpg");
                Assert.Equal("item", picture.Name.LocalName);
                var res = picture.Element(didl + "res");
                Assert.StartsWith("http-get:*:image/jpeg:", res.Attribute("protocolInfo").Value);
                Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "beach.jpg")), new WebClient().DownloadData(res.Value));
                // Browsing the object id "I" must give exactly one child, titled All Photos.
                Assert.Equal("All Photos", Assert.Single(XElement.Parse(Browse(http.ServerUrl, "I")).Elements()).Element(dc + "title").Value);

                // An unknown id makes the server answer HTTP 500, which WebClient raises as a
                // WebException; the body carries UPnP error code 501.
                var fault = Assert.Throws<WebException>(() => Browse(http.ServerUrl, "no-such-object"));
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)fault.Response).StatusCode);
                Assert.Contains("<errorCode>501</errorCode>", new StreamReader(fault.Response.GetResponseStream()).ReadToEnd());

                server.Close();
                // Drains announcements until a byebye arrives or 2 s pass with none; on timeout,
                // notice keeps the last one and the next assert fails.
                while (notices.TryTake(out notice, 2000) && notice["NTS"] != "ssdp:byebye")
                {
                }
                Assert.Equal("upnp:rootdevice ssdp:byebye", notice["NT"] + " " + notice["NTS"]);
            }
            // The library is disposed only after the servers in the using block have shut down.
            library.Dispose();
        }
    }
}
