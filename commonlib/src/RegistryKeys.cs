/*
 * Wraps one registry key handle held in m_hKey: it opens or creates subkeys through advapi32 and
 * reads, writes and enumerates their values. Every native call stores its status in LastErr, where
 * zero means success. Open and Create replace m_hKey with the new handle, or with IntPtr.Zero on
 * failure, so later reads act on whatever key the last open left. String reads go through
 * GetRawValue, which sizes its buffer with one query and fills it with a second.
 */
using System;
using System.Runtime.InteropServices;

namespace commonlib
{
    /// <summary>
    /// <para>Open, create, read, write and enumerate half of the registry wrapper</para>
    /// </summary>
    public unsafe partial class Registry
    {
        private const uint REG_SZ = 1;
        private const uint REG_DWORD = 4;
        /// <summary>
        /// Access mask the path form of GetStringValue uses to open the parent key of the value it
        /// reads.
        /// </summary>
        private const uint KEY_READ = 0x20019;

        public Registry(long hKey) : this(new IntPtr(hKey))
        {
        }

        public Registry(void* hKey) : this(new IntPtr(hKey))
        {
        }

        public Registry(void* hKey, string subKey, uint samDesired) : this(new IntPtr(hKey), subKey, samDesired)
        {
        }

        /// <summary>
        /// <para>Opens the subkey under the key this object holds; the object then holds the
        /// subkey</para>
        /// </summary>
        public void Open(string subKey, uint samDesired)
        {
            // The key held now is the parent, so calls go down one level each: Open("A") then
            // Open("B") ends up holding A\B.
            Open(m_hKey, subKey, samDesired);
        }

        public void Open(long hKey, string subKey, uint samDesired)
        {
            Open(new IntPtr(hKey), subKey, samDesired);
        }

        /// <summary>
        /// <para>Opens the subkey under the given key; on failure the object holds no key</para>
        /// </summary>
        public void Open(IntPtr hKey, string subKey, uint samDesired)
        {
            IntPtr hResult;
            LastErr = (uint)RegNativeMethods.RegOpenKeyExW(hKey, subKey, 0, samDesired | GetRegistryView(), out hResult);
            // On failure the parent handle is not kept, so LastErr should be checked before the
            // object is used again.
            m_hKey = (LastErr == 0) ? hResult : IntPtr.Zero;
        }

        public void Create(string subKey, uint samDesired)
        {
            Create(m_hKey, subKey, samDesired);
        }

        public void Create(long hKey, string subKey, uint samDesired)
        {
            Create(new IntPtr(hKey), subKey, samDesired);
        }

        /// <summary>
        /// <para>Opens the subkey under the given key, creating it if it is missing</para>
        /// </summary>
        public void Create(IntPtr hKey, string subKey, uint samDesired)
        {
            IntPtr hResult;
            uint dwDisposition;
            // The disposition is read but discarded, so callers cannot tell a newly created key
            // from one that already existed.
            LastErr = (uint)RegNativeMethods.RegCreateKeyExW(hKey, subKey, 0, null, 0, samDesired | GetRegistryView(), IntPtr.Zero, out hResult, out dwDisposition);
            m_hKey = (LastErr == 0) ? hResult : IntPtr.Zero;
        }

        /// <summary>
        /// <para>Deletes the named value, or the subkey of that name</para>
        /// </summary>
        public void Delete(string name)
        {
            fixed (char* vName = name)
            {
                DeleteHelper(m_hKey, vName);
            }
        }

        public uint GetDWORDValue(string name)
        {
            // Starts at zero, so a missing value reads as 0; only LastErr and m_ValueType tell
            // that apart from a stored zero.
            uint dwValue = 0;
            // The buffer is exactly four bytes, so a longer value makes the query fail rather than
            // write past dwValue.
            uint cbData = sizeof(uint);
            uint type;
            LastErr = (uint)RegNativeMethods.RegQueryValueExW(m_hKey, name, IntPtr.Zero, out type, (byte*)&dwValue, ref cbData);
            m_ValueType = type;
            return dwValue;
        }

        public void SetDWORDValue(string name, uint value)
        {
            fixed (char* vName = name)
            {
                LastErr = (uint)NativeMethods.RegSetValueExW(m_hKey, vName, 0, REG_DWORD, (byte*)&value, sizeof(uint));
            }
        }

        /// <summary>
        /// <para>Reads a string value; empty when it is missing</para>
        /// </summary>
        public string GetStringValue(string name)
        {
            byte[] data = GetRawValue(m_hKey, name);
            if (data == null)
            {
                return string.Empty;
            }
            // Registry strings are UTF-16 and may carry their terminator: the bytes of "ab\0"
            // become "ab".
            return System.Text.Encoding.Unicode.GetString(data).TrimEnd('\0');
        }

        /// <summary>
        /// <para>Reads a value by a path under this key: {0} in the path is replaced by arg, and the
        /// last part of the path names the value</para>
        /// </summary>
        public string GetStringValue(string pathFormat, string arg)
        {
            // For example, "Adapters\{0}\Name" with arg "3" opens Adapters\3 and reads the value
            // Name; the path must contain a backslash, or Substring(0, -1) throws.
            string path = pathFormat.Replace("{0}", arg);
            int iSep = path.LastIndexOf('\\');
            using (Registry reg = new Registry(m_hKey, path.Substring(0, iSep), KEY_READ))
            {
                string value = reg.GetStringValue(path.Substring(iSep + 1));
                // The temporary key's last status, which comes from its read, becomes this
                // object's status before the key is disposed.
                LastErr = reg.LastErr;
                return value;
            }
        }

        public void SetStringValue(string name, string value)
        {
            // The terminator is counted in the byte length, so "ab" writes six bytes; a null value
            // writes an empty string.
            string data = (value ?? string.Empty) + "\0";
            fixed (char* vName = name)
            fixed (char* pData = data)
            {
                LastErr = (uint)NativeMethods.RegSetValueExW(m_hKey, vName, 0, REG_SZ, (byte*)pData, (uint)(data.Length * sizeof(char)));
            }
        }

        /// <summary>
        /// <para>Reads a binary value holding a wide string</para>
        /// </summary>
        public string GetStringValueFromBinary(string name)
        {
            // GetRawValue does not check the value type, so a binary value holding UTF-16 text
            // decodes the same way as a string value.
            return GetStringValue(name);
        }

        public string EnumKeys(IntPtr hKey, uint index)
        {
            // 256 characters hold the longest key name, 255, plus its terminator.
            char* szName = stackalloc char[256];
            uint cchName = 256;
            LastErr = (uint)RegNativeMethods.RegEnumKeyExW(hKey, index, szName, ref cchName, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            // On return cchName excludes the terminator; past the last subkey the call fails and
            // an empty string is returned, so callers step the index until LastErr is nonzero.
            return (LastErr == 0) ? new string(szName, 0, (int)cchName) : string.Empty;
        }

        public string EnumValues(IntPtr hKey, uint index, uint* type)
        {
            // 16384 characters, 32 KB of stack, hold the longest value name plus its terminator.
            char* szName = stackalloc char[16384];
            uint cchName = 16384;
            uint dwType;
            LastErr = (uint)RegNativeMethods.RegEnumValueW(hKey, index, szName, ref cchName, IntPtr.Zero, out dwType, null, IntPtr.Zero);
            // The type is copied even when the call failed.
            if (type != null)
            {
                *type = dwType;
            }
            return (LastErr == 0) ? new string(szName, 0, (int)cchName) : string.Empty;
        }

        /// <summary>
        /// Reads any value as raw bytes, sizing the buffer from a first query; null on failure.
        /// </summary>
        private byte[] GetRawValue(IntPtr hKey, string name)
        {
            uint type;
            uint cbData = 0;
            // With no buffer, the call reports the needed size in cbData; a missing value fails
            // here and yields null.
            LastErr = (uint)RegNativeMethods.RegQueryValueExW(hKey, name, IntPtr.Zero, out type, null, ref cbData);
            m_ValueType = type;
            if (LastErr != 0)
            {
                return null;
            }
            byte[] data = new byte[cbData];
            fixed (byte* pData = data)
            {
                // If the value grew between the two queries, this call fails and null is returned
                // instead of truncated data.
                LastErr = (uint)RegNativeMethods.RegQueryValueExW(hKey, name, IntPtr.Zero, out type, cbData == 0 ? null : pData, ref cbData);
            }
            return (LastErr == 0) ? data : null;
        }

        private static class RegNativeMethods
        {
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            public static extern int RegOpenKeyExW(IntPtr hKey, string lpSubKey, uint ulOptions, uint samDesired, out IntPtr phkResult);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            public static extern int RegCreateKeyExW(IntPtr hKey, string lpSubKey, uint reserved, string lpClass, uint dwOptions, uint samDesired, IntPtr lpSecurityAttributes, out IntPtr phkResult, out uint lpdwDisposition);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            public static extern int RegQueryValueExW(IntPtr hKey, string lpValueName, IntPtr lpReserved, out uint lpType, byte* lpData, ref uint lpcbData);

            [DllImport("advapi32.dll")]
            public static extern int RegEnumKeyExW(IntPtr hKey, uint dwIndex, char* lpName, ref uint lpcchName, IntPtr lpReserved, IntPtr lpClass, IntPtr lpcchClass, IntPtr lpftLastWriteTime);

            [DllImport("advapi32.dll")]
            public static extern int RegEnumValueW(IntPtr hKey, uint dwIndex, char* lpValueName, ref uint lpcchValueName, IntPtr lpReserved, out uint lpType, byte* lpData, IntPtr lpcbData);
        }
    }
}
