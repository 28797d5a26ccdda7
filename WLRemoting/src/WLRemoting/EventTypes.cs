using System;

namespace WLRemoting
{
    /// <summary>
    /// Event kinds carried by the RemoteEventMgr delegates; serializable so they cross the
    /// remoting channel by value.
    /// </summary>
    [Serializable]
    public enum ADAPTER_DEVICE_EVENT_TYPE
    {
    }

    [Serializable]
    public enum ADAPTER_CONNECTION_EVENT_TYPE
    {
    }

    [Serializable]
    public enum CONNECTION_MANAGER_EVENT_TYPE
    {
        H_EVENT_MGR_RULE_EDIT_STARTED = 0,
        H_EVENT_MGR_RULE_EDIT_ENDED
    }

    [Serializable]
    public enum ERROR_EVENT_TYPE
    {
    }

    [Serializable]
    public enum SCAN_EVENT_TYPE
    {
    }

    [Serializable]
    public enum INFORMATION_EVENT_TYPE
    {
    }

    [Serializable]
    public enum IHV_EVENT_TYPE
    {
    }
}
