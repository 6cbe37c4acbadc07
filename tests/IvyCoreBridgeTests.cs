using System.Collections.Generic;
using IvyCoreBridge;
using Xunit;

namespace Tests
{
    public class IvyCoreBridgeTests
    {
        [Fact]
        public void DiscoveryRaisesTheTVWithTheFieldsReadAtFixedOffsetsAndRefreshRaisesItsRemoval()
        {
            StandInTV.TVs.Clear();
            // TTX is left unset here so that it must read back false.
            StandInTV.TVs.Add(new TVInfo { Name = "Kitchen", IP = "127.0.0.2", Port = 55000, Type = 3, MHP = true, SupportFunction = 5, ModelYear = 2013, DeviceType = 7 });
            var core = new IAppCore();
            var added = new List<TVInfo>();
            var deleted = new List<TVInfo>();
            core.TVAddedEvent += (sender, args) => added.Add(args.TV);
            core.TVDeletedEvent += (sender, args) => deleted.Add(args.TV);

            // Starting discovery refreshes at once, so this TV is raised as added; after the list
            // is cleared, the next refresh finds its IP gone and raises it as deleted.
            core.StartDeviceDiscovery();
            StandInTV.TVs.Clear();
            core.RefreshUPnP();

            var tv = Assert.Single(added);
            Assert.Equal("Kitchen", tv.Name);
            Assert.Equal("127.0.0.2", tv.IP);
            Assert.Equal(55000, tv.Port);
            Assert.Equal(3, tv.Type);
            Assert.False(tv.TTX);
            Assert.True(tv.MHP);
            Assert.Equal(5, tv.SupportFunction);
            Assert.Equal(2013, tv.ModelYear);
            Assert.Equal(7, tv.DeviceType);
            // The deleted TV must equal the added one field by field.
            Assert.Equal(tv, Assert.Single(deleted));
        }

        [Fact]
        public void RemoteKeysReachTheModuleWithTheirNumberAndPressType()
        {
            var core = new IAppCore();
            StandInTV.Received.Clear();

            core.SendRemoteKey(RemoteKey.REMOCON_VOLUP);
            core.SendLongPressedKey(RemoteKey.REMOCON_CHUP);
            core.SendReleasedKey(RemoteKey.REMOCON_CHUP);

            Assert.Equal(new[] { "key 14 REMOCON_TYPE_NORMAL", "key 12 REMOCON_TYPENORMAL_NEXTPUSHLONGPRESS", "key 12 REMOCON_TYPE_RELEASED" }, StandInTV.Received);
        }

        [Fact]
        public void KeyboardRequestFromTheTVRaisesKeyboardEventWithItsText()
        {
            var core = new IAppCore();
            KeyboardEventArgs received = null;
            core.KeyboardEvent += (sender, args) => received = args;

            StandInTV.ShowKeyboard("Grüße");

            Assert.Equal(KeyboardEventType.SHOW, received.EventType);
            Assert.Equal("Grüße", received.Message);
        }

        [Fact]
        public void DisconnectRaisesTheDisconnectConnectionEvent()
        {
            var core = new IAppCore();
            var events = new List<ConnectionEventType>();
            core.ConnectionEvent += (sender, args) => events.Add(args.EventType);

            core.Disconnect();

            Assert.Equal(ConnectionEventType.DISCONNECT, Assert.Single(events));
        }
    }
}
