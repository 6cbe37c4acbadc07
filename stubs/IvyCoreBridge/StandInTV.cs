// Stands in for the TV on the other end of the native remote-control module: the TVs it reports,
// what it was sent, and its keyboard request.
using System.Collections.Generic;

public static class StandInTV
{
    public static readonly List<IvyCoreBridge.TVInfo> TVs = new List<IvyCoreBridge.TVInfo>();
    public static readonly List<string> Received = new List<string>();

    public static void ShowKeyboard(string text)
    {
        Module1.ShowKeyboard(text);
    }
}
