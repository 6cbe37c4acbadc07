/*
 * Keeps one process-wide stack of cleanup handlers and runs them when the app domain unloads or
 * the process exits. The static constructor creates the lock before the single instance, whose
 * constructor subscribes to both events. AddHandler pushes handlers under the lock, and
 * SingletonDomainUnload walks the stack under the same lock, so handlers run newest first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace ModuleSupport
{
    class ModuleUninitializer : Stack
    {
        internal static ModuleUninitializer _ModuleUninitializer;
        static object @lock;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler ahead of time so it can run inside the constrained region
                // at unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                // Monitor.Enter sets lockTaken only when it acquires the lock, so Exit is skipped
                // if entering failed.
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        ModuleUninitializer()
        {
            EventHandler _SingletonDomainUnload = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += _SingletonDomainUnload;
            AppDomain.CurrentDomain.ProcessExit += _SingletonDomainUnload;
        }

        [SecurityCritical]
        [PrePrepareMethod]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }
    }

}
