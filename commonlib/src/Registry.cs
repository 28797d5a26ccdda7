/*
 * Wraps one native registry key handle with the advapi32 calls the library uses. Each call's
 * result is recorded in LastErr instead of being thrown, and callers check LastErr after each
 * operation, as the enumeration loops in AdapterParam do. A Registry can also watch its key:
 * NotifyChangeKeyValue creates and registers an event, and Notified polls it and re-arms it. A
 * static registry view applies to every instance unless a local one is set. Close, Dispose and the
 * finalizer release the handles.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace commonlib
{
    /// <summary>
    /// <para>Wrapper around a registry key handle</para>
    /// </summary>
    public unsafe partial class Registry : IDisposable
    {
        private static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(-2147483646L);
        private const uint KEY_ALL_ACCESS = 0xF003F;
        /// <summary>
        /// These are the view flags returned by Use64BitRegistryView and Use32BitRegistryView.
        /// </summary>
        private const uint KEY_WOW64_64KEY = 0x0100;
        private const uint KEY_WOW64_32KEY = 0x0200;
        private const uint REG_BINARY = 3;
        private const uint REG_NOTIFY_CHANGE_NAME_AND_LAST_SET = 5;
        private const uint WAIT_OBJECT_0 = 0;

        /// <summary>
        /// Win32 result of the last call that set it, where 0 means success.
        /// </summary>
        public uint LastErr;
        protected IntPtr m_hKey;
        protected IntPtr m_hEvent;
        protected uint m_ValueType;
        protected uint m_LocalRegistryView;
        /// <summary>
        /// Shared by every instance. SetGlobalRegistryView changes it for all objects that have no
        /// local view.
        /// </summary>
        protected static uint m_GlobalRegistryView = 0;

        /// <summary>
        /// Opens through reg's current handle with a null subkey and full access. The local view
        /// starts at 0 instead of copying reg's.
        /// </summary>
        public Registry(Registry reg)
        {
            m_hKey = IntPtr.Zero;
            m_hEvent = IntPtr.Zero;
            m_LocalRegistryView = 0;
            Open(reg.m_hKey, null, KEY_ALL_ACCESS);
        }

        public Registry(Registry reg, string subKey, uint samDesired)
        {
            m_hKey = IntPtr.Zero;
            m_hEvent = IntPtr.Zero;
            m_LocalRegistryView = 0;
            Open(reg.m_hKey, subKey, samDesired);
        }

        public Registry(string subKey, uint samDesired)
        {
            m_hKey = HKEY_LOCAL_MACHINE;
            m_hEvent = IntPtr.Zero;
            m_LocalRegistryView = 0;
            Open(subKey, samDesired);
        }

        public Registry(IntPtr hKey, string subKey, uint samDesired)
        {
            m_hKey = hKey;
            m_hEvent = IntPtr.Zero;
            m_LocalRegistryView = 0;
            Open(subKey, samDesired);
        }

        /// <summary>
        /// Stores hKey without opening anything. Close and Dispose on this object still pass it to
        /// RegCloseKey while it is nonzero.
        /// </summary>
        public Registry(IntPtr hKey)
        {
            m_hKey = hKey;
            m_hEvent = IntPtr.Zero;
            LastErr = 0;
            m_LocalRegistryView = 0;
        }

        ~Registry()
        {
            Dispose(false);
        }

        /// <summary>
        /// <para>Gets the 32 bit registry view flag, if the system needs one</para>
        /// </summary>
        public static uint Use32BitRegistryView()
        {
            uint view;
            // The flag is returned only when CUtils.IsVista and CUtils.Is2K both return 0.
            // Otherwise the result is 0, which means no view flag.
            if (CUtils.IsVista() == 0 && CUtils.Is2K() == 0)
            {
                view = KEY_WOW64_32KEY;
            }
            else
            {
                view = 0;
            }
            return view;
        }

        /// <summary>
        /// <para>Gets the 64 bit registry view flag, if the system needs one</para>
        /// </summary>
        public static uint Use64BitRegistryView()
        {
            uint view;
            // Uses the same condition as Use32BitRegistryView, with the 64 bit flag.
            if (CUtils.IsVista() == 0 && CUtils.Is2K() == 0)
            {
                view = KEY_WOW64_64KEY;
            }
            else
            {
                view = 0;
            }
            return view;
        }

        public static void SetGlobalRegistryView(uint view)
        {
            m_GlobalRegistryView = view;
        }

        public void SetLocalRegistryView(uint view)
        {
            m_LocalRegistryView = view;
        }

        /// <summary>
        /// <para>Gets the local registry view, or the global one if none is set</para>
        /// </summary>
        public uint GetRegistryView()
        {
            uint view;
            // A local view of 0 counts as unset, so it cannot override a nonzero global view. For
            // example, global 0x100 with local 0 gives 0x100, while local 0x200 gives 0x200.
            if (m_LocalRegistryView != 0)
            {
                view = m_LocalRegistryView;
            }
            else
            {
                view = m_GlobalRegistryView;
            }
            return view;
        }

        /// <summary>
        /// <para>Closes the notification event and the key</para>
        /// </summary>
        public void Close()
        {
            if (m_hEvent != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(m_hEvent);
                m_hEvent = IntPtr.Zero;
            }

            if (m_hKey != IntPtr.Zero)
            {
                // LastErr takes RegCloseKey's result, but m_hKey is zeroed even if that call
                // fails. Later Close or Dispose calls therefore never close the same handle again.
                LastErr = (uint)NativeMethods.RegCloseKey(m_hKey);
            }
            m_hKey = IntPtr.Zero;
        }

        protected void SetBinaryValue(IntPtr hKey, char* vName, byte* pData, uint dwDataLen)
        {
            // Writes dwDataLen bytes from pData as a REG_BINARY value on the given handle, which
            // need not be this object's key.
            LastErr = (uint)NativeMethods.RegSetValueExW(hKey, vName, 0, REG_BINARY, pData, dwDataLen);
        }

        public uint GetValueType()
        {
            return m_ValueType;
        }

        public string EnumValues(uint index, uint* type)
        {
            return EnumValues(m_hKey, index, type);
        }

        public string EnumKeys(uint index)
        {
            return EnumKeys(m_hKey, index);
        }

        /// <summary>
        /// <para>Starts watching the key for changes</para>
        /// </summary>
        public void NotifyChangeKeyValue()
        {
            // Creates an auto-reset event (bManualReset is 0) that starts signaled. The
            // registration below watches the whole subtree for name and value changes and returns
            // at once because it is asynchronous.
            m_hEvent = NativeMethods.CreateEventW(IntPtr.Zero, 0, 1, null);
            if (m_hEvent != IntPtr.Zero)
            {
                int result = NativeMethods.RegNotifyChangeKeyValue(m_hKey, 1, REG_NOTIFY_CHANGE_NAME_AND_LAST_SET, m_hEvent, 1);
                LastErr = (uint)result;
                // On failure the event is closed and cleared, so Notified reports nothing. On
                // success SetEvent signals it, so the first Notified call after arming returns 1
                // even without a change.
                if (result != 0)
                {
                    NativeMethods.CloseHandle(m_hEvent);
                    m_hEvent = IntPtr.Zero;
                }
                else
                {
                    NativeMethods.SetEvent(m_hEvent);
                }
            }
            else
            {
                // A null event leaves m_hEvent zero, and the failure is taken from
                // GetLastWin32Error.
                LastErr = (uint)Marshal.GetLastWin32Error();
            }
        }

        public IntPtr NotifyEvent()
        {
            return m_hEvent;
        }

        /// <summary>
        /// <para>Has the key changed since the last call; re-arms the notification if so</para>
        /// </summary>
        public int Notified()
        {
            int bNotified = 0;
            // A zero timeout makes this a poll. A successful wait resets the auto-reset event, so
            // each signal is reported once. The registration is renewed because a registry
            // notification fires only once.
            if (m_hEvent != IntPtr.Zero && NativeMethods.WaitForSingleObject(m_hEvent, 0) == WAIT_OBJECT_0)
            {
                bNotified = 1;
                LastErr = (uint)NativeMethods.RegNotifyChangeKeyValue(m_hKey, 1, REG_NOTIFY_CHANGE_NAME_AND_LAST_SET, m_hEvent, 1);
            }
            return bNotified;
        }

        public uint GetInfoKey(char* lpClass, uint* lpcClass, uint* lpcSubKeys, uint* lpcMaxSubKeyLen, uint* lpcMaxClassLen, uint* lpcValues, uint* lpcMaxValueNameLen, uint* lpcMaxValueLen, uint* lpcbSecurityDescriptor, System.Runtime.InteropServices.ComTypes.FILETIME* lpftLastWriteTime)
        {
            // Returns the raw result without touching LastErr. The reserved argument is passed as
            // zero.
            return (uint)NativeMethods.RegQueryInfoKeyW(m_hKey, lpClass, lpcClass, IntPtr.Zero, lpcSubKeys, lpcMaxSubKeyLen, lpcMaxClassLen, lpcValues, lpcMaxValueNameLen, lpcMaxValueLen, lpcbSecurityDescriptor, lpftLastWriteTime);
        }

        public IntPtr GetHandle()
        {
            return m_hKey;
        }

        protected void DeleteHelper(IntPtr hKey, char* vName)
        {
            // vName is first tried as a value name. If that fails it is tried as a subkey name,
            // and LastErr then holds the second result.
            int result = NativeMethods.RegDeleteValueW(hKey, vName);
            LastErr = (uint)result;
            if (result != 0)
            {
                LastErr = (uint)NativeMethods.RegDeleteKeyW(hKey, vName);
            }
        }

        protected void RegCheckError(string args, params object[] varargs)
        {
            // Logs through WLog only when the previous recorded call failed, passing the message
            // and arguments through unchanged.
            if (LastErr != 0)
            {
                WLog.LogWlErr(args, varargs);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths end in ReleaseHandles, which calls Close only while a key handle is held.
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                ReleaseHandles();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeManaged()
        {
            ReleaseHandles();
        }

        private void ReleaseHandles()
        {
            if (m_hKey != IntPtr.Zero)
            {
                Close();
            }
        }

        private static class NativeMethods
        {
            [DllImport("advapi32.dll")]
            public static extern int RegCloseKey(IntPtr hKey);

            [DllImport("advapi32.dll")]
            public static extern int RegSetValueExW(IntPtr hKey, char* lpValueName, uint reserved, uint dwType, byte* lpData, uint cbData);

            [DllImport("advapi32.dll")]
            public static extern int RegDeleteValueW(IntPtr hKey, char* lpValueName);

            [DllImport("advapi32.dll")]
            public static extern int RegDeleteKeyW(IntPtr hKey, char* lpSubKey);

            [DllImport("advapi32.dll")]
            public static extern int RegNotifyChangeKeyValue(IntPtr hKey, int bWatchSubtree, uint dwNotifyFilter, IntPtr hEvent, int fAsynchronous);

            [DllImport("advapi32.dll")]
            public static extern int RegQueryInfoKeyW(IntPtr hKey, char* lpClass, uint* lpcClass, IntPtr lpReserved, uint* lpcSubKeys, uint* lpcMaxSubKeyLen, uint* lpcMaxClassLen, uint* lpcValues, uint* lpcMaxValueNameLen, uint* lpcMaxValueLen, uint* lpcbSecurityDescriptor, System.Runtime.InteropServices.ComTypes.FILETIME* lpftLastWriteTime);

            /// <summary>
            /// Only this import sets SetLastError, so GetLastWin32Error is meaningful only after
            /// CreateEventW. The Reg functions return their error codes directly.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern IntPtr CreateEventW(IntPtr lpEventAttributes, int bManualReset, int bInitialState, string lpName);

            [DllImport("kernel32.dll")]
            public static extern int SetEvent(IntPtr hEvent);

            [DllImport("kernel32.dll")]
            public static extern int CloseHandle(IntPtr hObject);

            /// <summary>
            /// Returns WAIT_OBJECT_0, which is 0, when the handle is signaled, and Notified
            /// compares its result against that.
            /// </summary>
            [DllImport("kernel32.dll")]
            public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);
        }
    }
}
