/*
 * Rebuilds a process-wide list of network adapters from the driver keys that
 * AdapterParam.EnumDriverKeys yields, and hands out copies of it. Init disposes the previous
 * entries, then makes one ManagedAdapter for each key that has a NetCfgInstanceId. It copies the
 * key's strings into the adapter's fixed native character buffers through Copy and classes the
 * adapter as wireless or wired by its physical medium. Both public methods lock the same list, so
 * GetAdapters never sees it half built.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace commonlib
{
    /// <summary>
    /// <para>Network adapters found under the adapter class key</para>
    /// </summary>
    public class CIRNetAdapter
    {
        /// <summary>
        /// Medium 9 marks a wireless adapter; every other value is taken as Ethernet.
        /// </summary>
        private const uint NdisPhysicalMediumNative802_11 = 9;
        private static readonly List<ManagedAdapter> m_Adapters = new List<ManagedAdapter>();

        /// <summary>
        /// <para>Enumerates the adapters again; returns how many were found</para>
        /// </summary>
        public static unsafe int Init()
        {
            lock (m_Adapters)
            {
                foreach (ManagedAdapter old in m_Adapters)
                {
                    // Lists returned earlier by GetAdapters still refer to these disposed objects.
                    old.Dispose();
                }
                m_Adapters.Clear();

                // nIndex counts every key, skipped ones included, so instance is the key's
                // position. If the first key has no id, the first adapter added gets instance 1.
                uint nIndex = 0;
                foreach (KeyValuePair<string, Registry> driverKey in AdapterParam.EnumDriverKeys())
                {
                    Registry regSub = driverKey.Value;
                    string strName = regSub.GetStringValue("NetCfgInstanceId");
                    // Keys with an empty NetCfgInstanceId are skipped.
                    if (strName.Length != 0)
                    {
                        uint dwMedium = regSub.GetDWORDValue("*PhysicalMediaType");
                        ManagedAdapter adapter = new ManagedAdapter();
                        // The numbers are the capacities of the native buffers in characters; Copy
                        // truncates longer strings to fit.
                        Copy(adapter.regkey, 10, driverKey.Key);
                        Copy(adapter.adaptername, 80, strName);
                        Copy(adapter.name, 80, strName);
                        Copy(adapter.description, 80, regSub.GetStringValue("DriverDesc"));
                        Copy(adapter.componentId, 64, regSub.GetStringValue("ComponentId"));
                        adapter.instance = nIndex;
                        adapter.type = (dwMedium == NdisPhysicalMediumNative802_11) ? IRTYPE.IRTYPE_WIRELESS : IRTYPE.IRTYPE_ETHERNET;
                        adapter.valid = 1;
                        m_Adapters.Add(adapter);
                    }
                    ++nIndex;
                }
                return m_Adapters.Count;
            }
        }

        /// <summary>
        /// <para>The adapters found by the last Init</para>
        /// </summary>
        public static List<ManagedAdapter> GetAdapters()
        {
            lock (m_Adapters)
            {
                return new List<ManagedAdapter>(m_Adapters);
            }
        }

        /// <summary>
        /// Copies at most cchMax - 1 chars and the terminator into the native buffer.
        /// </summary>
        private static unsafe void Copy(char* dest, int cchMax, string src)
        {
            // Truncates to leave room for the terminator. With cchMax 10 and a 12-character
            // source, 9 characters go to dest[0..8] and the null goes to dest[9]. cchMax must be
            // at least 1 and no larger than the buffer.
            int n = Math.Min(src.Length, cchMax - 1);
            for (int i = 0; i < n; ++i)
            {
                dest[i] = src[i];
            }
            dest[n] = '\0';
        }
    }
}
