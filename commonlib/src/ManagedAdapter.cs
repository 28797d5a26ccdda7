/*
 * Holds one adapter's description in fixed-size unmanaged buffers, which the constructor allocates
 * and callers fill through the public pointers. Disposal and the finalizer both free every buffer
 * and null its pointer, so the pointers must not be used after Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace commonlib
{
    /// <summary>
    /// <para>Adapter description held in native buffers</para>
    /// </summary>
    public unsafe class ManagedAdapter : IDisposable
    {
        public char* regkey;
        public char* shortname;
        public char* adaptername;
        public char* name;
        public char* wminame;
        public byte* macaddr;
        public char* description;
        public char* componentId;
        public char* brand;
        public uint instance;
        public IRTYPE type;
        public int valid;
        public int bvirtual;

        public ManagedAdapter()
        {
            // Sizes are in bytes and a char is two bytes. So 20 bytes hold 10 UTF-16 characters
            // and 160 bytes hold 80, counting any terminator. AllocHGlobal leaves the contents
            // uninitialized.
            regkey = (char*)Marshal.AllocHGlobal(20).ToPointer();
            shortname = (char*)Marshal.AllocHGlobal(20).ToPointer();
            adaptername = (char*)Marshal.AllocHGlobal(160).ToPointer();
            name = (char*)Marshal.AllocHGlobal(160).ToPointer();
            wminame = (char*)Marshal.AllocHGlobal(512).ToPointer();
            // Raw bytes, six in all, with no character sizing.
            macaddr = (byte*)Marshal.AllocHGlobal(6).ToPointer();
            description = (char*)Marshal.AllocHGlobal(160).ToPointer();
            componentId = (char*)Marshal.AllocHGlobal(128).ToPointer();
            brand = (char*)Marshal.AllocHGlobal(20).ToPointer();
        }

        ~ManagedAdapter()
        {
            Dispose(false);
        }

        private void ReleaseBuffers()
        {
            // Each pointer is nulled right after it is freed, and FreeBuffer skips null, so a
            // second Dispose frees nothing twice.
            FreeBuffer(regkey);
            regkey = null;
            FreeBuffer(shortname);
            shortname = null;
            FreeBuffer(adaptername);
            adaptername = null;
            FreeBuffer(name);
            name = null;
            FreeBuffer(wminame);
            wminame = null;
            FreeBuffer(macaddr);
            macaddr = null;
            FreeBuffer(description);
            description = null;
            FreeBuffer(componentId);
            componentId = null;
            FreeBuffer(brand);
            brand = null;
        }

        private static void FreeBuffer(void* buffer)
        {
            if (buffer != null)
            {
                Marshal.FreeHGlobal((IntPtr)buffer);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Unmanaged memory is not reclaimed by the garbage collector, so it is released on
            // both the disposing and the finalizer path.
            ReleaseBuffers();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
