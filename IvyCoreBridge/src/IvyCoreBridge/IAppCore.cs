/*
 * Wraps a native application-core object for managed callers. The constructor gets the native
 * pointer, builds four managed callbacks and hands their function pointers to the native
 * initializer. Native code then calls those handlers for connection, TV added, TV deleted and
 * keyboard notifications. Each handler turns its native arguments into an event-args object and
 * raises the matching public event. The other public methods pass discovery, disconnection, key
 * and character commands straight to the native object through the stored pointer. Disposal frees
 * the GC handles that keep the callback delegates alive.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace IvyCoreBridge
{
    public class IAppCore : IDisposable
    {
        /// <summary>
        /// Set once in the constructor from Module1.GetAppCore and passed unchanged to every
        /// Module1 call; nothing in this class frees it.
        /// </summary>
        private unsafe IAppCoreUnmanaged* m_impl;

        /// <summary>
        /// Normal GCHandles on the four callback delegates. While allocated, they keep the
        /// delegates reachable, so the function pointers held by native code stay valid.
        /// </summary>
        GCHandle delegateHandle_connection;
        GCHandle delegateHandle_added;
        GCHandle delegateHandle_deleted;
        GCHandle delegateHandle_keyboard;

        #region EventDelegate
        private delegate void ConnectionEventDelegate(NATIVEEVENTS e);
        private ConnectionEventDelegate nativeCallback_connection;
        /// <summary>
        /// The cast keeps the numeric value, so NATIVEEVENTS and ConnectionEventType must share the
        /// same numbering for events to map correctly.
        /// </summary>
        void connectionEventHandler(NATIVEEVENTS e)
        {
            raise_ConnectionEvent(this, new ConnectionEventArgs((ConnectionEventType)e));
        }

        private unsafe delegate void DiscoveryEventDelegate(global::TVInfo* tv);
        private DiscoveryEventDelegate nativeCallback_added;
        unsafe void addedEventHandler(global::TVInfo* tv)
        {
            // Fills the managed TVInfo from its marshalled layout first, then overwrites seven
            // members by reading the native structure at fixed byte offsets. The two flags are
            // single bytes taken as true when nonzero, and the other five are 32-bit integers.
            TVInfo _tv = (TVInfo)Marshal.PtrToStructure(new IntPtr(tv), typeof(TVInfo));

            _tv.DeviceType = *(Int32*)(((byte*)tv + 660));
            _tv.MHP = (*(byte*)(((byte*)tv + 649))) != 0;
            _tv.ModelYear = *(Int32*)(((byte*)tv + 656));
            _tv.Port = *(Int32*)(((byte*)tv + 640));
            _tv.SupportFunction = *(Int32*)(((byte*)tv + 652));
            _tv.TTX = (*(byte*)(((byte*)tv + 648))) != 0;
            _tv.Type = *(Int32*)(((byte*)tv + 644));
            raise_TVAddedEvent(this, new DiscoveryEventArgs(_tv));
        }

        private DiscoveryEventDelegate nativeCallback_deleted;
        unsafe void deletedEventHandler(global::TVInfo* tv)
        {
            // Same conversion as addedEventHandler; its offsets have to stay in step with that
            // method and with the native layout.
            TVInfo _tv = (TVInfo)Marshal.PtrToStructure(new IntPtr(tv), typeof(TVInfo));

            _tv.DeviceType = *(Int32*)(((byte*)tv + 660));
            _tv.MHP = (*(byte*)(((byte*)tv + 649))) != 0;
            _tv.ModelYear = *(Int32*)(((byte*)tv + 656));
            _tv.Port = *(Int32*)(((byte*)tv + 640));
            _tv.SupportFunction = *(Int32*)(((byte*)tv + 652));
            _tv.TTX = (*(byte*)(((byte*)tv + 648))) != 0;
            _tv.Type = *(Int32*)(((byte*)tv + 644));
            raise_TVDeletedEvent(this, new DiscoveryEventArgs(_tv));
        }

        private unsafe delegate void KeyboardEventDelegate(KEYBOARDEVENTS k, std.basic_string* m);
        private KeyboardEventDelegate nativeCallback_keyboard;
        unsafe void keyboardEventHandler(KEYBOARDEVENTS k, std.basic_string* m)
        {
            // The native string is converted through Interop.MarshalString before the event is
            // raised, and the key kind is cast by numeric value like the connection type.
            raise_KeyboardEvent(this, new KeyboardEventArgs((KeyboardEventType)k, Interop.MarshalString(m)));
        }
        #endregion 

        #region EventHandler
        public event ConnectionEventHandler ConnectionEvent;
        public delegate void ConnectionEventHandler(IAppCore sender, ConnectionEventArgs args);
        protected void raise_ConnectionEvent(IAppCore sender, ConnectionEventArgs args)
        {
            // Copying the delegate to a local means a subscriber removed on another thread between
            // the check and the call cannot lead to invoking null.
            ConnectionEventHandler handler = ConnectionEvent;
            if (handler != null)
                handler(sender, args);
        }
        /// <summary>
        /// When called through interop, the bool return is marshalled as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsInitialized()
        {
            return Module1.IsInitialized(this.m_impl);
        }

        public event DiscoveryEventHandler TVAddedEvent;
        /// <summary>
        /// Shared by TVAddedEvent and TVDeletedEvent, so handlers for either receive the same
        /// DiscoveryEventArgs shape.
        /// </summary>
        public delegate void DiscoveryEventHandler(IAppCore sender, DiscoveryEventArgs args);
        protected void raise_TVAddedEvent(IAppCore sender, DiscoveryEventArgs args)
        {
            DiscoveryEventHandler handler = TVAddedEvent;
            if (handler != null)
                handler(sender, args);
        }

        public event DiscoveryEventHandler TVDeletedEvent;
        protected void raise_TVDeletedEvent(IAppCore sender, DiscoveryEventArgs args)
        {
            DiscoveryEventHandler handler = TVDeletedEvent;
            if (handler != null)
                handler(sender, args);
        }

        public event KeyboardEventHandler KeyboardEvent;
        public delegate void KeyboardEventHandler(IAppCore sender, KeyboardEventArgs args);
        protected void raise_KeyboardEvent(IAppCore sender, KeyboardEventArgs args)
        {
            KeyboardEventHandler handler = KeyboardEvent;
            if (handler != null)
                handler(sender, args);
        }
        #endregion

        #region Constructor / Destructor
        public IAppCore()
        {
            unsafe
            {
                // The native object is fetched first because Initialize needs it along with the
                // callback pointers.
                this.m_impl = Module1.GetAppCore();
                nativeCallback_connection = new ConnectionEventDelegate(connectionEventHandler);
                nativeCallback_added = new DiscoveryEventDelegate(addedEventHandler);
                nativeCallback_deleted = new DiscoveryEventDelegate(deletedEventHandler);
                nativeCallback_keyboard = new KeyboardEventDelegate(keyboardEventHandler);
                // The handles are taken before any function pointer reaches native code, so no
                // delegate can be collected while native code might call it.
                delegateHandle_connection = GCHandle.Alloc(nativeCallback_connection);
                delegateHandle_added = GCHandle.Alloc(nativeCallback_added);
                delegateHandle_deleted = GCHandle.Alloc(nativeCallback_deleted);
                delegateHandle_keyboard = GCHandle.Alloc(nativeCallback_keyboard);
                // Pointers are passed in the order connection, added, deleted, keyboard.
                Module1.Initialize(this.m_impl, Marshal.GetFunctionPointerForDelegate(nativeCallback_connection), Marshal.GetFunctionPointerForDelegate(nativeCallback_added),
                    Marshal.GetFunctionPointerForDelegate(nativeCallback_deleted), Marshal.GetFunctionPointerForDelegate(nativeCallback_keyboard));
            }
        }

        void ReleaseManaged()
        {

        }

        void ReleaseHandles()
        {
            // Free on the field clears it, so the IsAllocated checks make a repeated release do
            // nothing.
            if (delegateHandle_connection.IsAllocated)
                delegateHandle_connection.Free();
            if (delegateHandle_added.IsAllocated)
                delegateHandle_added.Free();
            if (delegateHandle_deleted.IsAllocated)
                delegateHandle_deleted.Free();
            if (delegateHandle_keyboard.IsAllocated)
                delegateHandle_keyboard.Free();
        }
        #endregion
        public void StartDeviceDiscovery()
        {
            unsafe
            {
                Module1.StartDeviceDiscovery(this.m_impl);
            }
        }
        public void StopDeviceDiscovery()
        {
            unsafe
            {
                Module1.StopDeviceDiscovery(this.m_impl);
            }
        }
        public void RefreshUPnP()
        {
            unsafe
            {
                Module1.RefreshUPnP(this.m_impl);
            }
        }

        public void Disconnect()
        {
            unsafe
            {
                Module1.Disconnect(this.m_impl);
            }
        }
        /// <summary>
        /// The three key methods send the same code through Module1.SendRemoteKey and differ only
        /// in the REMOCON_TYPE value. The RemoteKey cast keeps the numeric value.
        /// </summary>
        public void SendRemoteKey(RemoteKey key)
        {
            unsafe
            {
                Module1.SendRemoteKey(this.m_impl, (REMOCONCODE)key, REMOCON_TYPE.REMOCON_TYPE_NORMAL);
            }
        }
        public void SendLongPressedKey(RemoteKey key)
        {
            unsafe
            {
                Module1.SendRemoteKey(this.m_impl, (REMOCONCODE)key, REMOCON_TYPE.REMOCON_TYPENORMAL_NEXTPUSHLONGPRESS);
            }
        }
        public void SendReleasedKey(RemoteKey key)
        {
            unsafe
            {
                Module1.SendRemoteKey(this.m_impl, (REMOCONCODE)key, REMOCON_TYPE.REMOCON_TYPE_RELEASED);
            }
        }

        /// <summary>
        /// Passes the signed byte straight through; ending the input is a separate call to
        /// SendKeyInputEnd.
        /// </summary>
        public void SendChar(SByte c)
        {
            unsafe
            {
                Module1.SendChar(this.m_impl, c);
            }
        }
        public void SendKeyInputEnd()
        {
            unsafe
            {
                Module1.SendKeyInputEnd(this.m_impl);
            }
        }
        /// <summary>
        /// Separate from disposal: neither Dispose path calls Module1.DeInitialize.
        /// </summary>
        public void DeInitialize()
        {
            unsafe
            {
                Module1.DeInitialize(this.m_impl);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Handles are freed on both paths; managed state is released only by Dispose().
            if (!disposing)
            {
                ReleaseHandles();
            }
            else
            {

                ReleaseManaged();
                ReleaseHandles();
            }
        }
        #region IDisposable Members
        public void Dispose()
        {
            // Passing true makes ReleaseManaged run as well as ReleaseHandles. SuppressFinalize
            // then tells the runtime that no finalizer call is needed for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
