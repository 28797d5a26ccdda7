using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace commonlib
{
    /// <summary>
    /// <para>Adapter base class</para>
    /// </summary>
    public abstract class AdapterBase : IDisposable
    {
        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The adapter name is the key for both the info record and the parameter object built
        /// here.
        /// </summary>
        public AdapterBase(string strAdapterName, IRTYPE eType)
        {
            m_dwLastError = 0;

            m_eType = eType;

            m_Info = new AdapterInfo();
            m_Info.strName = strAdapterName;

            m_pAdapterParam = null;

            // Opens the registry handles through AdapterParam; this class never disposes them
            // itself.
            m_pAdapterParam = new AdapterParam(strAdapterName);
        }

        /// <summary>
        /// <para>Gets the driver date</para>
        /// </summary>
        public 
            virtual uint GetDriverDate(ref string DriverDate)
        {
            return GetAdapterParam().GetDriverDate(ref DriverDate);
        }
        /// <summary>
        /// <para>Gets the driver path</para>
        /// </summary>
        public 
            virtual int GetDriverPath(ref string Driver)
        {
            return GetAdapterParam().GetDriverPath(ref Driver);
        }

        /// <summary>
        /// <para>Gets the driver version</para>
        /// </summary>
        public 
            virtual int GetDriverVersion(ref string strDriverVersion)
        {
            return (int)GetAdapterParam().GetDriverVersion(ref strDriverVersion);
        }

        /// <summary>
        /// <para>Gets the driver description</para>
        /// </summary>
        public virtual int GetBoardDescription(ref string Desc, ushort subvendor,
            ushort subdevice)
        {
            return GetAdapterParam().GetBoardDescription(ref Desc, subvendor,
                subdevice);
        }

        /// <summary>
        /// <para>Gets the adapter name</para>
        /// </summary>
        public AdapterInfo GetInfo()
        {
            return m_Info;
        }

        /// <summary>
        /// <para>Gets the type of adapter</para>
        /// </summary>
        public IRTYPE GetType()
        {
            return m_eType;
        }

        /// <summary>
        /// <para>gets the description of the adapter</para>
        /// </summary>
        public 
            string GetDescription()
        {
            return m_Info.strDescription;
        }

        public 
            string GetName()
        {
            return m_Info.strName;
        }

        /// <summary>
        /// <para>Gets the object that manages the adapter params</para>
        /// </summary>
        public AdapterParam GetAdapterParam()
        {
            return m_pAdapterParam;
        }

        /// <summary>
        /// Empty: m_pAdapterParam is not disposed here, so its handles close only on its own
        /// finalizer or explicit Dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        protected AdapterParam m_pAdapterParam;
        protected AdapterInfo m_Info;
        protected uint m_dwLastError;
        protected IRTYPE m_eType;

        /// <summary>
        /// <para>Virtual OID support</para>
        /// </summary>
        public abstract unsafe uint QueryOid(uint oid, uint* pResults);
        /// <summary>
        /// <para>Virtual OID support</para>
        /// </summary>
        public abstract unsafe uint QueryOid(uint Oid, sbyte* pResults, uint* nbytes);


        protected uint GetError()
        {
            return m_dwLastError;
        }

        protected  void SetError(uint dwErrCode)
        {
            m_dwLastError = dwErrCode;
        }

    }
}
