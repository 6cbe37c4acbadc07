// Stands in for the usage-log collection server that the log policy names by its URL: on loopback it
// accepts the posted batches, answers each with status text "OK" and keeps the bodies it received.
using HTTP;
using SmartView2.Core;
using System;
using System.Collections.Generic;
using System.IO;

public class StandInLogServer : IHttpHandler, IDisposable
{
    private readonly HttpServer server = new HttpServer("127.0.0.1", 0);

    public readonly List<string> Received = new List<string>();

    public StandInLogServer()
    {
        this.server.AddHandler(this);
    }

    public string Prefix
    {
        get { return "/log"; }
    }

    public string Url
    {
        get { return this.server.ServerUrl + this.Prefix; }
    }

    public IHttpResponse HandleRequest(IHttpRequest request)
    {
        lock (this.Received)
            this.Received.Add(request.Body);
        return new HttpResponse(request, HttpCode.Ok, "text/plain", new MemoryStream(), "");
    }

    public void Dispose()
    {
        this.server.Dispose();
    }
}
