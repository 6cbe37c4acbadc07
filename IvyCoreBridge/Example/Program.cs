/*
 * Example run: registers one TV in StandInTV.TVs, prints discovery and connection events from
 * IAppCore, sends a plain, a long-pressed and a released key, prints what StandInTV.Received
 * holds, then disconnects and deinitializes.
 */
using System;
using IvyCoreBridge;

namespace IvyCoreBridgeExample
{
    class Program
    {
        static void Main()
        {
            StandInTV.TVs.Add(new TVInfo { Name = "Living room TV", ModelName = "Stand-in", IP = "127.0.0.1", Port = 55000, ModelYear = 2013 });
            IAppCore core = new IAppCore();
            core.TVAddedEvent += (sender, args) => Console.WriteLine("Found {0} ({1}) at {2}:{3}, model year {4}", args.TV.Name, args.TV.ModelName, args.TV.IP, args.TV.Port, args.TV.ModelYear);
            core.ConnectionEvent += (sender, args) => Console.WriteLine("Connection: {0}", args.EventType);
            core.StartDeviceDiscovery();
            core.SendRemoteKey(RemoteKey.REMOCON_VOLUP);
            // A long press is followed by the release of the same key.
            core.SendLongPressedKey(RemoteKey.REMOCON_CHUP);
            core.SendReleasedKey(RemoteKey.REMOCON_CHUP);
            foreach (string received in StandInTV.Received)
                Console.WriteLine("TV received {0}", received);
            core.Disconnect();
            core.DeInitialize();
        }
    }
}
