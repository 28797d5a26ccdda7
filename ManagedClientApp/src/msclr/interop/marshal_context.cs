/*
 * Provides disposable helpers that hand managed data to native code. marshal_context keeps a list
 * of cleanup objects and, on Dispose, disposes each one that implements IDisposable and skips the
 * rest. UnicodeStringMarshaler copies a string into unmanaged memory, writes the pointer into the
 * caller's variable and frees that memory when disposed; PointerHandleNode deletes its byte
 * pointer when disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base()
        {
        }

        /// <summary>
        /// Static flag, true from type load, shared by every node type that derives from this
        /// class.
        /// </summary>
        public static bool _Needs_Context = true;
    }

    internal class marshal_context : IDisposable
    {
        public class MarshalContextMarker
        {
            public MarshalContextMarker()
            {
            }
        }

        /// <summary>
        /// Cleanup disposes entries front to back and does not remove them from the list.
        /// </summary>
        internal readonly LinkedList<Object> _clean_up_list = new LinkedList<Object>();

        public marshal_context()
        {
        }

        private void Cleanup()
        {
            foreach (object obj in _clean_up_list)
            {
                IDisposable t = obj as IDisposable;
                if ( t != null)
                    t.Dispose();
            }
            return;
        }

        /// <summary>
        /// Only the disposing path releases anything; with false, the listed objects are left
        /// alone.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                this.Cleanup();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace msclr.interop
{
    internal class PointerHandleNode : context_node_base, IDisposable
    {
        unsafe sbyte* _ptr;

        unsafe void _context_node()
        {
            Module1.delete(_ptr);
        }

        unsafe void _context_node_still_dirty()
        {
            Module1.delete(_ptr);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Both branches delete _ptr; Dispose() passes true.
            if (disposing)
                Module1.delete(_ptr);
            else
            {
                _context_node_still_dirty();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace msclr.interop
{
    internal class UnicodeStringMarshaler : context_node_base, IDisposable
    {
        IntPtr _ip = IntPtr.Zero;

        /// <summary>
        /// _to_object must point to a writable char* variable; it receives a null-terminated UTF-16
        /// copy that stays valid until this object is disposed. A null string yields IntPtr.Zero,
        /// so the variable is set to null.
        /// </summary>
        unsafe public UnicodeStringMarshaler(char** _to_object, string _from_object)
        {
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        void _context_node()
        {
            _context_node_still_dirty();
        }

        /// <summary>
        /// The IntPtr.Zero check skips the free when the source string was null.
        /// </summary>
        void _context_node_still_dirty()
        {
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                _context_node_still_dirty();
            }
            else
            {
                _context_node_still_dirty();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
