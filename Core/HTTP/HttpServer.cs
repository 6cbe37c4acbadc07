/*
 * A minimal HTTP/1.1 server on a TcpListener. The constructor starts listening and a background
 * accept loop. Each accepted connection is served on its own task, which reads one request, picks
 * a handler, writes the response with Connection: close and disposes the connection. Handlers can
 * be added at any time, because the list is locked both for adding and for matching. Dispose stops
 * the listener, which ends the accept loop.
 */
using SmartView2.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace HTTP
{
    /// <summary>
    /// Answers each connection with one response and closes it. A request goes to the handler
    /// whose Prefix equals its path, or whose Prefix ending in "*" starts it.
    /// </summary>
    public class HttpServer : IHttpServer, IDisposable
    {
        /// <summary>
        /// Value of the Server header: OS platform and major.minor version, followed by the UPnP
        /// and DLNA tokens.
        /// </summary>
        public static readonly string Signature = String.Format("{0}/{1} UPnP/1.0 DLNADOC/1.50 MediaServer/1.0", Environment.OSVersion.Platform, Environment.OSVersion.Version.ToString(2));

        private readonly List<IHttpHandler> handlers = new List<IHttpHandler>();
        private readonly TcpListener listener;

        public HttpServer(string host, int port)
        {
            this.listener = new TcpListener(IPAddress.Parse(host), port);
            this.listener.Start();
            // The port is read back from the bound endpoint because the requested port may be 0.
            this.ServerUrl = String.Format("http://{0}:{1}", host, ((IPEndPoint)this.listener.LocalEndpoint).Port);
            Task.Run(this.Accept);
        }

        public string ServerUrl { get; private set; }

        public void AddHandler(IHttpHandler handler)
        {
            lock (this.handlers)
                this.handlers.Add(handler);
        }

        public void Dispose()
        {
            this.listener.Stop();
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await this.listener.AcceptTcpClientAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }
                // Not awaited, so the next accept starts at once.
                _ = Task.Run(() => this.Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                HttpMessage request = this.Read(stream, (IPEndPoint)client.Client.RemoteEndPoint);
                // Null means the client closed before a full request arrived; nothing is written
                // back.
                if (request == null)
                    return;

                IHttpResponse response;
                IHttpHandler handler;
                lock (this.handlers)
                    handler = this.handlers.FirstOrDefault(i => i.Prefix == request.Path || (i.Prefix.EndsWith("*") && request.Path.StartsWith(i.Prefix.TrimEnd('*'), StringComparison.Ordinal)));
                try
                {
                    // A path that matches no handler gets a 404 with an empty body.
                    response = handler == null
                        ? new HttpResponse(request, HttpCode.NotFound, "text/plain", new MemoryStream(), "")
                        : handler.HandleRequest(request);
                }
                catch (Exception)
                {
                    // Any exception from a handler becomes a 500 with an empty body.
                    response = new HttpResponse(request, HttpCode.InternalServerError, "text/plain", new MemoryStream(), "");
                }
                this.Write(stream, response);
            }
        }

        private HttpMessage Read(NetworkStream stream, IPEndPoint remote)
        {
            var data = new MemoryStream();
            var buffer = new byte[8192];
            int headerEnd = -1;
            int length = 0;
            // Keeps reading until the headers are complete and then until Content-Length body
            // bytes follow them. A missing or invalid Content-Length leaves length at 0.
            while (headerEnd < 0 || data.Length < headerEnd + length)
            {
                int count = stream.Read(buffer, 0, buffer.Length);
                if (count == 0)
                    return null;
                data.Write(buffer, 0, count);
                if (headerEnd < 0)
                {
                    // The whole buffer is decoded again after each read until the blank line
                    // appears. ASCII gives one char per byte, so headerEnd is also a byte offset
                    // into data.
                    string text = Encoding.ASCII.GetString(data.GetBuffer(), 0, (int)data.Length);
                    int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        headerEnd = end + 4;
                        HttpMessage head = HttpMessage.Parse(null, text.Substring(0, headerEnd));
                        Int32.TryParse(head["Content-Length"], out length);
                    }
                }
            }
            // Everything read is decoded as UTF-8, and the client's endpoint becomes the message's
            // RemoteAddress.
            return HttpMessage.Parse(new Uri(String.Format("http://{0}:{1}", remote.Address, remote.Port)), Encoding.UTF8.GetString(data.GetBuffer(), 0, (int)data.Length));
        }

        private void Write(NetworkStream stream, IHttpResponse response)
        {
            // A null body is sent as empty, and the body stream is disposed once it has been sent.
            using (Stream body = response.Body ?? new MemoryStream())
            {
                var head = new StringBuilder();
                head.AppendFormat("HTTP/1.1 {0} {1}\r\n", (int)response.Code, StatusText(response.Code));
                head.AppendFormat("Content-Type: {0}\r\n", response.ContentType);
                // Reading Length needs a stream that supports seeking.
                head.AppendFormat("Content-Length: {0}\r\n", body.Length);
                head.AppendFormat("Server: {0}\r\n", Signature);
                head.Append("Connection: close\r\n");
                if (!String.IsNullOrEmpty(response.Headers))
                    head.Append(response.Headers.TrimEnd('\r', '\n')).Append("\r\n");
                head.Append("\r\n");

                byte[] bytes = Encoding.UTF8.GetBytes(head.ToString());
                stream.Write(bytes, 0, bytes.Length);
                body.Position = 0;
                body.CopyTo(stream);
            }
        }

        private static string StatusText(HttpCode code)
        {
            switch (code)
            {
                case HttpCode.Ok:
                    return "OK";
                case HttpCode.NotFound:
                    return "Not Found";
                // Every code other than 200 and 404 gets this phrase.
                default:
                    return "Internal Server Error";
            }
        }
    }
}
