/*
 * Stores one application's name, display name and priority as plain properties, alongside a native
 * handle and a native process-info block. Dispose() and the finalizer both go through
 * Dispose(bool), whose two branches both end in CleanupMemory.
 */
using System;
using System.Runtime.InteropServices;

using msclr.interop;
using commonlib;

namespace ManagedClientApp
{
    /// <summary>
    /// Wraps one running application for display, with native handle and process info pointers that
    /// must be freed exactly once, through Dispose or, for a list that is dropped, the finalizer.
    /// </summary>
    public partial class ProcessList : IDisposable
    {
        public AppParam m_AppParam;
     
        unsafe ATL.NativeHandle* mpstrHandle;
        unsafe _PROCESS_INFO* mpProcessInfo;
        string processName;
        string processDisplayName;
        int iPriority;

        /// <summary>
        /// Creates an AppParam from an empty string and leaves both native pointers null, so
        /// CleanupMemory has nothing to free for such an object.
        /// </summary>
        public ProcessList()
        {
           this.m_AppParam = new AppParam("");
        }

        private void _ProcessList()
        {
            CleanupMemory();
        }
        /// <summary>
        /// Releases the handle before deleting its storage, then deletes the process info; nulling
        /// each field after freeing makes a repeated call free nothing.
        /// </summary>
        unsafe void CleanupMemory()
        {
            ATL.NativeHandle* Pointer;

            if (this.mpstrHandle != null)
            {
                Pointer = this.mpstrHandle;
                ATL.NativeHandle.ReleaseHandle(Pointer);
                Module1.delete(Pointer);
                this.mpstrHandle = null; /*Reset handle to NULL*/
            }

            _PROCESS_INFO* Pointer_PROCESS_INFO = this.mpProcessInfo;
            if (Pointer_PROCESS_INFO != null)
            {
                Module1.delete(Pointer_PROCESS_INFO);
                this.mpProcessInfo = null; /*Reset handle to NULL*/
            }
        }

        /// <summary>
        /// Returns the owned pointer itself, so the caller must not free it or use it after Dispose
        /// deletes it.
        /// </summary>
        public unsafe _PROCESS_INFO* GetProcessInfo()
        {
            return this.mpProcessInfo;
        }
        public unsafe ATL.NativeHandle* GetHandle()
        {
            return this.mpstrHandle;
        }

        public string ProcessName
        {
            get { return processName; }
            set { processName = value; }
        }
        public string ProcessDisplayName
        {
            get { return processDisplayName; }
            set { processDisplayName = value; }
        }
        public int Priority
        {
            get { return iPriority; }
            set { iPriority = value; }
        }


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
                this._ProcessList();
            else
            {
                CleanupMemory();
            }
        }

        /// <summary>
        /// Runs only when Dispose() was not called first, since Dispose() suppresses finalization.
        /// </summary>
        ~ProcessList()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
