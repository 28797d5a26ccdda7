using System;
using System.Collections.Generic;

using msclr.interop;


namespace ManagedClientApp
{
    /// <summary>
    /// Keyed map of running processes, where the key is the native process info read as a wide
    /// string.
    /// </summary>
    public class ProcessInfoList
    {           
        public Dictionary<string, ProcessList> mMapProcessInfo;        
        protected int mbAllowDuplicate;

        /// <summary>
        /// A zero value turns on duplicate rejection in AddProcessInfo; any other value lets a
        /// repeated key through, the newer entry taking its place.
        /// </summary>
        public ProcessInfoList(int bAllowDuplicate)
        {
           
            this.mMapProcessInfo = new Dictionary<string, ProcessList>();
          
            this.mbAllowDuplicate = bAllowDuplicate;
        }

        public ProcessInfoList()
        {
         
            this.mMapProcessInfo = new Dictionary<string, ProcessList>();
        }

        unsafe public void AddProcessInfo(_PROCESS_INFO* pProcessInfo, ref bool bAlreadyExists)
        {
            // The out flag is cleared first, so callers only see true when this call found an
            // existing key.
            bAlreadyExists = false;

            // With duplicates allowed, a repeated key is stored over the earlier entry.
            if(this.mbAllowDuplicate == 0)
            {
                Dictionary<string, ProcessList> m = mMapProcessInfo;
                if (m != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, ProcessList> pair in m)
                    {                
                        if( mMapProcessInfo.ContainsKey(new string((char *)pProcessInfo)) == true)
                        {
                            bAlreadyExists = true;
                            return;
                        }
                    }
                }
            }

            // The key is read as a null-terminated wide string from the start of the native
            // record.
            String processKey = new String((char *)pProcessInfo);
            ProcessList oNewProcessInfo = new ProcessList(pProcessInfo);
            mMapProcessInfo[processKey] = oNewProcessInfo;
        }

        public void SetAllowDuplicate(int bAllowDuplicate)
        {
            this.mbAllowDuplicate = bAllowDuplicate;
        }
    }

}
