/*
 * Keeps one process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the single instance, whose
 * constructor attaches SingletonDomainUnload to both events. AddHandler prepares each delegate and
 * pushes it under a shared lock; SingletonDomainUnload takes that lock and calls every handler.
 * Both do their work inside a finally block after PrepareConstrainedRegions, so a thread abort
 * cannot cut that work short.
 */
using System;
using System.Collections;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;



namespace ModuleCleanup
{
    internal class ModuleUninitializer : Stack
    {
        static object @lock = new object();
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            }
            finally
            {
                bool lockTaken = false;
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                try
                {
                    // lockTaken becomes true only once the lock is held, so the finally below
                    // exits the monitor only when this call entered it.
                    Monitor.Enter(@lock, ref lockTaken);
                    // PrepareDelegate readies the handler's method ahead of time so it can be
                    // called in the constrained unload path.
                    RuntimeHelpers.PrepareDelegate(handler);
                    base.Push(handler);

                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(@lock);
                    }
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler eventhandler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += eventhandler;
            // The same handler is attached to both events, so each raise of either event runs the
            // whole stack.
            AppDomain.CurrentDomain.ProcessExit += eventhandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            }
            finally
            {
                bool lockTaken = false;
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                try
                {
                    Monitor.Enter(@lock, ref lockTaken);
                    // Stack enumeration goes from top to bottom, so the last handler added runs
                    // first; nothing is popped, and a handler that throws stops the ones below it
                    // from running.
                    IEnumerator enumerator = base.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            ((EventHandler)(enumerator.Current)).Invoke(source, arguments);
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(@lock);
                    }
                }
            }
        }
    }
}
