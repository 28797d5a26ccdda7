/*
 * Init returns 1 on every path shown: bSuccess starts at 1 and the WMI branch only sets it to 1
 * again. When bUseIR is nonzero, CIRNetAdapter.Init runs before the choice is stored.
 */
using System;
using System.Runtime.InteropServices;

namespace commonlib
{
    /// <summary>
    /// <para>Adapter enum class</para>
    /// </summary>
    public class AdapterEnum:IDisposable
    {
        public AdapterEnum()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
		
        /// <summary>
        /// <para>Initializes the enumeration library</para>
        /// </summary>
        public static int Init(int bUseIR=0)
        {
            int bSuccess = 1;

            //
            // init the wmi adapters
            //
            if (0 !=m_bUseWMI)
            {
                bSuccess = 1;
            }

            //
            // init the IR adapters
            //
            if(0!=bUseIR)
            {
                CIRNetAdapter.Init();
            }

            m_bUseIR = bUseIR;

            return bSuccess;
        }

        private static int m_bUseWMI = 0 ;
        /// <summary>
        /// Holds 1 until Init runs. Init then overwrites it with its argument, which defaults to 0.
        /// </summary>
        private static int m_bUseIR = 1 ;
    }
}
