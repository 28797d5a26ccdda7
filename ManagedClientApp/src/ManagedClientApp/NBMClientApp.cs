/*
 * Gives the client its bandwidth-management entry points: a lazily created NBMClientApp singleton
 * connects to a server app, walks its adapter objects and hands out NBMProcessDetails,
 * NBMConfiguration and NBMOptions objects built from its adapter name and, for the first two, its
 * frame pointer. NBMConfiguration and NBMOptions own natively allocated memory that Dispose
 * releases, while the singleton keeps several zero-allocated native blocks and a timer that calls
 * SetTrfMgmtConfig through Instance() every 30 seconds. Small helpers turn native protocol numbers
 * and priority classes into managed enum values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

using msclr.interop;
using commonlib;
using WLRemoting;

namespace ManagedClientApp
{
    public class NBMProcessDetails
    {
        unsafe CWlTrayFrame* m_pVirtualFrame;
        string m_strAdaptor;

        public unsafe NBMProcessDetails(CWlTrayFrame* pVirtualFrame, string strAdapter)
        {
            m_pVirtualFrame = pVirtualFrame;
            m_strAdaptor = strAdapter;
        }

        /// <summary>
        /// Builds SOFTWARE\key\subkey from two strings loaded by resource name; if they loaded as A
        /// and B, the result would be SOFTWARE\A\B. NBMConfiguration, NBMOptions and NBMClientApp
        /// build the same path the same way.
        /// </summary>
        public string GetAppRegPath()
        {
            string appRegPath = string.Empty;
            appRegPath += "SOFTWARE\\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_KEY", new object[0]) + @"\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_SUBKEY", new object[0]);
            return appRegPath;
        }

        /// <summary>
        /// Appends and never clears: each key of the freshly filled map becomes one new entry with
        /// the key as both display name and process name and a fixed priority of 3, so entries
        /// already in lstProcesses stay and calling twice lists each process twice.
        /// </summary>
        public void UpdateProcessList([MarshalAs(UnmanagedType.U1)]bool bShowConnectedAppOnly,ref List<ProcessList> lstProcesses)
        {
            ProcessInfoList _ProcessInfoList = null;

            // A zero argument makes AddProcessInfo report a repeated name through bAlreadyExists
            // instead of storing it again.
            _ProcessInfoList = new ProcessInfoList(0);

            ProcessList m_Process = new ProcessList();
            m_Process.GetProcessName(ref _ProcessInfoList, bShowConnectedAppOnly);

            // Entries come out in Dictionary enumeration order, which is unspecified, so the
            // resulting list is not sorted.
            foreach (KeyValuePair<string, ProcessList> pair in _ProcessInfoList.mMapProcessInfo)
            {
                ProcessList oProcessList = new ProcessList();
                oProcessList.ProcessDisplayName = pair.Key;
                oProcessList.ProcessName = pair.Key;
                oProcessList.Priority = 3;
                lstProcesses.Add(oProcessList);
            }
        }
    }

    public partial class NBMConfiguration : IDisposable
    {
        ArrayList m_pAdapterList;
        unsafe CWlTrayFrame* m_pVirtualFrame;
        unsafe std.vector* mProcessItemList;
        string m_strAdaptor;


        void _NBMConfiguration_NoDestructor()
        {
            CleanupMemory();

        }
        /// <summary>
        /// Runs the vector's destroy step before deleting its storage, then nulls the field, so a
        /// second call sees null and frees nothing.
        /// </summary>
        unsafe void CleanupMemory()
        {
            std.vector* Pointer;

            if (this.mProcessItemList != null)
            {
                Pointer = this.mProcessItemList;
                std.vector.Destroy(Pointer);
                Module1.delete(Pointer);
                this.mProcessItemList = null; /*Reset handle to NULL*/
            }

        }

        public string GetAppRegPath()
        {
            string appRegPath = string.Empty;
            appRegPath += "SOFTWARE\\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_KEY", new object[0]) + @"\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_SUBKEY", new object[0]);
            return appRegPath;
        }


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // Dispose() passes true; either value ends in CleanupMemory, so the same memory is
            // freed both ways.
            if (A_0)
                this._NBMConfiguration_NoDestructor();
            else
            {
                CleanupMemory();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class NBMOptions : IDisposable
    {
        string m_strAdaptor;
        AppParam mpAppParam;
        unsafe trf_mgmt_config* mTrfMgmtConfig;

        static NBMOptions m_NBMOptions = null;

        string GetAppRegPath()
        {
            string appRegPath = string.Empty;
            appRegPath += "SOFTWARE\\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_KEY", new object[0]) + @"\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_SUBKEY", new object[0]);
            return appRegPath;
        }

        /// <summary>
        /// Allocates a trf_mgmt_config block that this object owns until Dispose, and builds an
        /// AppParam from the shared registry path, the adapter name and 0.
        /// </summary>
        public unsafe NBMOptions(string strAdapter)
        {
            mTrfMgmtConfig = (trf_mgmt_config*)Module1.AllocZeroed((ulong)sizeof(trf_mgmt_config));
            m_strAdaptor = strAdapter;

            mpAppParam = new AppParam(GetAppRegPath(), strAdapter, 0);
        }

        void _NBMOptions()
        {
            CleanupMemory();
        }

        unsafe void CleanupMemory()
        {
            trf_mgmt_config* Pointer;

            Pointer = this.mTrfMgmtConfig;
            if (this.mTrfMgmtConfig != null)
            {
                Module1.delete(Pointer);
                this.mTrfMgmtConfig = null; /*Reset handle to NULL*/
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
                _NBMOptions();
            else
            {
                CleanupMemory();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class NBMClientApp
    {
        ArrayList m_pAdapterList;
        unsafe std.vector* mProcessItemList;
        AppParam mpAppParam;

        unsafe trf_mgmt_config* mTrfMgmtConfig;
        unsafe trf_mgmt_config* mTrfMgmtConfigSetting;

        unsafe CWlTrayFrame* m_pVirtualFrame;

        unsafe trf_mgmt_filter* mFilters;
        System.UInt32 mFiltersCount;

        IWlAdapterObject m_pWlAdapter;
        IServerAppObject m_pServerApp;

        unsafe trf_mgmt_filter_list* mTrfMgmtFilterList;

        System.Threading.Timer m_ProcUpdateTimer;
        static NBMClientApp m_NBMClientAppInstance = null;

        string m_strAdaptor;

        /// <summary>
        /// Private, so Instance() is the only caller; it allocates both config blocks, connects to
        /// the server app, calls GetTrayFrame for each adapter in list order, allocates the filter
        /// blocks, starts the timer, then calls SetTrfMgmtFilters with a null list and a count of
        /// 0.
        /// </summary>
        unsafe private NBMClientApp()
        {
            mTrfMgmtConfig = (trf_mgmt_config*)Module1.AllocZeroed((ulong)sizeof(trf_mgmt_config));
            mTrfMgmtConfigSetting = (trf_mgmt_config*)Module1.AllocZeroed((ulong)sizeof(trf_mgmt_config));

            m_pServerApp = MGMTServer.connectToServerApp();
            m_pAdapterList = m_pServerApp.GetAdapterObjects();

            int index = 0;
            // The count check keeps the do-while from reading index 0 of an empty list; with two
            // adapters the body runs for index 0, then 1, then stops.
            if (0 < m_pAdapterList.Count)
            {
                do
                {
                    IAdapterObject pDisplayAdapter = (IAdapterObject) (m_pAdapterList[index]);

                    GetTrayFrame(pDisplayAdapter);

                    ++index;
                } while (index < m_pAdapterList.Count);
            }

            // Room for one filter only; mFiltersCount is not set here, so it starts at 0.
            mFilters = (trf_mgmt_filter*)Module1.AllocZeroed((ulong)sizeof(trf_mgmt_filter));

            mTrfMgmtFilterList = (trf_mgmt_filter_list*)Module1.AllocZeroed((ulong)sizeof(trf_mgmt_filter_list));

            // The first callback comes 30000 ms after construction and then every 30000 ms; the
            // state argument is this, but OnProcUpdateTimer ignores it and goes through
            // Instance().
            m_ProcUpdateTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnProcUpdateTimer), this, 30000, 30000);
            SetTrfMgmtFilters(null, 0);
        }

        public static NBMClientApp Instance()
        {
            if (m_NBMClientAppInstance == null)
            {
                m_NBMClientAppInstance = new NBMClientApp();
            }
            return m_NBMClientAppInstance;
        }

        public static string GetAppRegPath()
        {
            string appRegPath = string.Empty;
            appRegPath += "SOFTWARE\\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_KEY", new object[0]) + @"\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_SUBKEY", new object[0]);
            return appRegPath;
        }


        unsafe public NBMProcessDetails GetNBMProcessDetails()
        {
            return new NBMProcessDetails(m_pVirtualFrame, m_strAdaptor);
        }

        /// <summary>
        /// Each call returns a new object, and since NBMConfiguration frees native memory in
        /// Dispose, each returned object needs disposing.
        /// </summary>
        unsafe public NBMConfiguration GetNBMConfiguration()
        {
            return new NBMConfiguration(m_pVirtualFrame, m_strAdaptor);
        }

        public NBMOptions GetNBMOptions()
        {
            return new NBMOptions(m_strAdaptor);
        }

        /// <summary>
        /// System.Threading.Timer runs this on a thread-pool thread, so SetTrfMgmtConfig can run at
        /// the same time as calls made from other threads.
        /// </summary>
        public static void OnProcUpdateTimer(Object source)
        {            
            NBMClientApp.Instance().SetTrfMgmtConfig();            
        }

        /// <summary>
        /// Maps IP protocol numbers: 6 gives TCP, 17 gives UDP, and any other value, such as 1,
        /// also gives TCP.
        /// </summary>
        NMMgmtProtocol FromUnManagedMgmtProtocol(ushort proto)
        {
            switch(proto)
            {
                case 6:
                    return NMMgmtProtocol.NM_MGMT_PROTOCOL_TCP;

                case 17:
                    return NMMgmtProtocol.NM_MGMT_PROTOCOL_UDP;

                default:
                    return NMMgmtProtocol.NM_MGMT_PROTOCOL_TCP;
           }
        }

        /// <summary>
        /// Priorities outside high, medium and low map to the no-change value.
        /// </summary>
        NMMgmtPriority FromUnManagedMgmtPriority(trf_mgmt_priority_class priority)
        {
            switch (priority)
            {
                case trf_mgmt_priority_class.TRF_MGMT_PRIORITY_HIGH:
                    return NMMgmtPriority.NM_MGMT_PRIORITY_HIGH;

                case trf_mgmt_priority_class.TRF_MGMT_PRIORITY_MEDIUM:
                    return NMMgmtPriority.NM_MGMT_PRIORITY_MEDIUM;

                case trf_mgmt_priority_class.TRF_MGMT_PRIORITY_LOW:
                    return NMMgmtPriority.NM_MGMT_PRIORITY_LOW;

                default:
                    return NMMgmtPriority.NM_MGMT_PRIORITY_NOCHANGE;
            }
        }
    }    
}
