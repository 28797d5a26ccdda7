/*
 * Reads and copies an adapter's settings in the registry. The constructor opens two Registry
 * objects through OpenDriverRegKey, one with full access and one read-only. The getters read the
 * DriverDate and DriverVersion strings through the read-only one. Export walks the names listed
 * under Ndi\params and copies their current values into a caller's Registry. Import walks the
 * values under AdvTmp of a caller's Registry and hands each one to ImportAddAdvancedParam together
 * with the caller's dictionary. Dispose and the finalizer close both handles.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace commonlib
{
    public partial class AdapterParam : IDisposable
    {
        private static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(-2147483646L);
        private const uint KEY_ALL_ACCESS = 0xF003F;
        private const uint KEY_READ = 0x20019;

        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public AdapterParam(string strAdapterName)
        {
            m_strAdapterName = strAdapterName;

            // Both objects start at the local machine root and are passed to OpenDriverRegKey with
            // different access masks. GetRegAdapter and GetRegAdapterRead hand them out
            // separately.
            m_RegAdapter = new Registry(HKEY_LOCAL_MACHINE);
            m_rRegAdapter = new Registry(HKEY_LOCAL_MACHINE);

            OpenDriverRegKey(ref m_RegAdapter, KEY_ALL_ACCESS);
            OpenDriverRegKey(ref m_rRegAdapter, KEY_READ);
        }

        ~AdapterParam()
        {
            Dispose(false);
        }

        /// <summary>
        /// <para>Gets Driver Date</para>
        /// </summary>
        public uint GetDriverDate(ref string DriverDate)
        {
            string strDriverDate;
            strDriverDate = m_rRegAdapter.GetStringValue("DriverDate");
            DriverDate = strDriverDate;
            // Returns 1 for a non-empty value and 0 otherwise. DriverDate is overwritten either
            // way, so on 0 it holds null or an empty string.
            return (uint)(string.IsNullOrEmpty(strDriverDate) ? 0 : 1);
        }

        /// <summary>
        /// Gets Driver
        /// </summary>
        public uint GetDriverVersion(ref string strDriverVersion)
        {
            string szDriverVersion;
            szDriverVersion = m_rRegAdapter.GetStringValue("DriverVersion");
            strDriverVersion = szDriverVersion;
            // Follows the same rule as GetDriverDate: 1 only for a non-empty DriverVersion.
            return (uint)((string.IsNullOrEmpty(szDriverVersion)) ? 0 : 1);
        }

        /// <summary>
        /// <para>Exports all of the advanced parameters of this adapter</para>
        /// </summary>
        public int ExportAdvancedParams(ref Registry regTo)
        {

            Registry regFrom = null;

            uint nTmpIndex;
            int nSuccess=0;

            string strName;

            // regFrom is a second handle on the adapter key, so Open and Close here leave the
            // read-only adapter handle as it is.
            regFrom = new Registry(m_rRegAdapter);

            regFrom.Open("Ndi\\params", KEY_READ);
            if (0 == regFrom.LastErr)
            {

                nSuccess = 1;
                // Index 0 is read before the loop, so the loop continues from 1. nSuccess is
                // already 1 once Ndi\params opens, even if nothing gets exported.
                nTmpIndex = 1;

                //
                // enumerate the params
                //
                strName = regFrom.EnumKeys(0);

                // Each subkey name under Ndi\params names a parameter. Its value is read from the
                // adapter key itself, and the loop runs until an EnumKeys call leaves LastErr
                // nonzero.
                while (0 == regFrom.LastErr)
                {
                    string strValue = m_rRegAdapter.GetStringValue(strName);

                    // A name with no readable value on the adapter key is skipped, and enumeration
                    // moves on to the next name.
                    if (0 == m_rRegAdapter.LastErr)
                    {
                        //
                        // add the advanced param into the export file
                        //
                        ExportAddAdvancedParam(ref regTo, strName, strValue);
                    }

                    strName = regFrom.EnumKeys(nTmpIndex);

                    nTmpIndex++;
                }
            }

            // Closes the second handle only.
            regFrom.Close();

            return nSuccess;
        }

        /// <summary>
        /// <para>Imports all the advanced parameters in the given registry(profile)</para>
        /// </summary>
        public unsafe int ImportAdvancedParams(ref Registry regFrom, ref Dictionary<string,string> mapAdapterParam)
        {
            Registry regTo = null;
            uint nTmpIndex;
            int nSuccess=0;

            string strName;

            // regTo is the caller's own object, so the Open below and the Close at the end act on
            // the Registry passed in as regFrom.
            regTo = regFrom;

            regTo.Open("AdvTmp", KEY_READ);
            if (0 == regTo.LastErr)
            {

                nTmpIndex = 1;

                //
                // enumerate the params
                //
                strName = regTo.EnumValues(0, null);

                while (0 == regTo.LastErr)
                {
                    // A single successful import sets nSuccess to 1, so 1 means at least one value
                    // was imported, not all of them.
                    if (0 != ImportAddAdvancedParam(ref regTo, ref mapAdapterParam, ref strName))
                        nSuccess = 1;

                    strName = regTo.EnumValues(nTmpIndex, null);

                    nTmpIndex++;
                }
            }

            // Runs whether or not AdvTmp opened.
            regTo.Close();

            return nSuccess;
        }
        /// <summary>
        /// <para>Gets access to the adapter registry</para>
        /// </summary>
        public ref Registry GetRegAdapter()
        {
            // Returns a reference to the field itself, so assigning through it replaces this
            // object's full-access Registry.
            return  ref m_RegAdapter;
        }

        /// <summary>
        /// <para>Gets access to the adapter registry</para>
        /// </summary>
        public ref Registry GetRegAdapterRead()
        {
            // Works like GetRegAdapter, but for the read-only Registry.
            return ref m_rRegAdapter;
        }

        /// <summary>
        /// <para>Get the name of the associated adapter name</para>
        /// </summary>
        public string GetAdapterName()
        {
            return m_strAdapterName;
        }
        protected string m_strAdapterName;

        protected Registry m_RegAdapter;
        protected Registry m_rRegAdapter;
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in CloseRegistries, so explicit disposal and finalization release
            // the same handles.
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                CloseRegistries();
            }
        }
        private void DisposeManaged()
        {

            CloseRegistries();
        }
        private void CloseRegistries()
        {
            IDisposable disposable;
            // A Registry is closed only while it holds a nonzero handle. Close zeroes that handle,
            // so the Dispose after it has nothing left to close. Nulling the field makes a repeat
            // call skip it.
            if (m_RegAdapter != null && m_RegAdapter.GetHandle() != IntPtr.Zero)
            {
                m_RegAdapter.Close();
                disposable = m_RegAdapter;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                m_RegAdapter = null;
            }
            if (m_rRegAdapter != null && m_rRegAdapter.GetHandle() != IntPtr.Zero)
            {
                m_rRegAdapter.Close();
                disposable = m_rRegAdapter;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                m_rRegAdapter = null;
            }
        }
    }
}
