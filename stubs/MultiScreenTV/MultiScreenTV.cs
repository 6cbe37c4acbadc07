// Stands in for the TV's multiscreen media app: it takes the media the program sends as JSON,
// fetches its source as the TV does before playing it, and answers its player state as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using HTTP;
using Newtonsoft.Json.Linq;
using SmartView2.Core;

/// <summary>
/// Each request is answered with the player state as JSON. A POST downloads the media's source
/// under the lock, then queues it and sets playing, or sets error on a WebException. DELETE clears
/// the queue, and Finish sets finished.
/// </summary>
public class MultiScreenTV : IHttpHandler, IDisposable
{
    private readonly HttpServer server = new HttpServer("127.0.0.1", 0);
    private readonly JArray queue = new JArray();
    private string status = "stopped";

    public MultiScreenTV()
    {
        this.server.AddHandler(this);
    }

    public string Url
    {
        get { return this.server.ServerUrl + this.Prefix; }
    }

    public string Prefix
    {
        get { return "/queue"; }
    }

    public List<byte[]> Fetched { get; } = new List<byte[]>();

    public void Finish()
    {
        lock (this.queue)
            this.status = "finished";
    }

    public IHttpResponse HandleRequest(IHttpRequest request)
    {
        lock (this.queue)
        {
            if (request.Method == "POST")
            {
                JObject media = JObject.Parse(request.Body);
                try
                {
                    using (var client = new WebClient())
                        this.Fetched.Add(client.DownloadData((string)media["source"]));
                    this.queue.Add(new JObject { ["index"] = this.queue.Count, ["media"] = media, ["id"] = media["id"] });
                    this.status = "playing";
                }
                catch (WebException)
                {
                    this.status = "error";
                }
            }
            else if (request.Method == "DELETE")
            {
                this.queue.Clear();
                this.status = "stopped";
            }
            var player = new JObject { ["status"] = this.status, ["mediaQueue"] = this.queue };
            return new HttpResponse(request, HttpCode.Ok, "application/json", new MemoryStream(Encoding.UTF8.GetBytes(player.ToString())), "");
        }
    }

    public void Dispose()
    {
        this.server.Dispose();
    }
}
