using System;
using System.Runtime.InteropServices;

namespace commonlib
{
    public class CWlNet:IDisposable
    {
        public CWlNet(CWlNet other)
        {
            m_mode = other.m_mode;
            m_ssid = other.m_ssid;
        }

        public CWlNet()
        {
            m_mode = E_MODE.MODE_INFRASTRUCTURE;
            m_ssid = (string.Empty);
        }

        public CWlNet Assign(CWlNet other)
        {
            if (this != other)
            {
                m_mode = other.m_mode;
                m_ssid = other.m_ssid;
            }
            return this;
        }

        public int IsEqual(CWlNet rhs)
        {
            int iResult;

            // Ordinal, case-sensitive SSID compare; both must also share the mode.
            if (m_mode == rhs.m_mode
                && 0 == string.Compare(m_ssid, rhs.m_ssid))
            {
                iResult = 1;
            }
            else
            {
                iResult = 0;
            }

            return iResult;

        }

        public int IsNotEqual(CWlNet rhs)
        {
            // Returns 1 when not equal, 0 when equal.
            return ( 0 == IsEqual(rhs) )? 1 : 0;
        }

        /// <summary>
        /// <para>this is an ad-hoc network, not an AP</para>
        /// </summary>
        public int IsIBSS()
        {
            return ( m_mode == E_MODE.MODE_ADHOC ) ? 1 : 0;
        }

        /// <summary>
        /// <para>Gets the ssid</para>
        /// </summary>
        public string GetSsid()
        {
            return m_ssid;
        }

        /// <summary>
        /// <para>Are the wireless network modes equal</para>
        /// </summary>
        public int EqualMode(CWlNet other)
        {
            return 	( m_mode == other.m_mode )? 1 : 0;
        }

        /// <summary>
        /// <para>Are the wireless network ssids equal</para>
        /// </summary>
        public int EqualSSID(CWlNet other)
        {
            return ( 0 == string.CompareOrdinal(m_ssid,other.m_ssid) ) ? 1 : 0;
        }

        /// <summary>
        /// <para>Sets the wireless network ssid</para>
        /// </summary>
        public void SetSSID(string ssid)
        {
            m_ssid = ssid;
        }

        /// <summary>
        /// <para>Sets the wireless network wireless mode</para>
        /// </summary>
        public void SetMode(E_MODE mode)
        {
            m_mode = mode;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public E_MODE m_mode;
        public string m_ssid;
    }
}
