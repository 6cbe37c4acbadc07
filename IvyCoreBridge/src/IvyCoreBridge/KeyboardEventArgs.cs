/*
 * Defines three read-only event-argument types: a keyboard event with a message, a connection
 * event, and a discovery event carrying a TVInfo. Each stores its constructor arguments in private
 * fields exposed through getter-only properties.
 */
using System;

namespace IvyCoreBridge
{
    public class KeyboardEventArgs : EventArgs
    {
        private KeyboardEventType type;
        private string message;

        public KeyboardEventArgs(KeyboardEventType eventType, string eventMessage)
        {
            this.type = eventType;
            this.message = eventMessage;
        }

        public KeyboardEventType EventType
        {
            get { return this.type; }
        }
        
        public string Message
        {
            get { return this.message; }
        }
    }

    public class ConnectionEventArgs : EventArgs
    {
        private ConnectionEventType type;

        public ConnectionEventArgs(ConnectionEventType eventType)
        {
            this.type = eventType;
        }

        public ConnectionEventType EventType
        {
            get { return this.type; }
        }
    }

    public class DiscoveryEventArgs : EventArgs
    {
        /// <summary>
        /// TVInfo is a struct, so the constructor and the TV getter each hand out a copy, and
        /// changing the returned value does not change this object.
        /// </summary>
        private TVInfo tv;

        public DiscoveryEventArgs(TVInfo tv)
        {
            this.tv = tv;
        }

        public TVInfo TV
        {
            get { return this.tv; }
        }
    }
}
