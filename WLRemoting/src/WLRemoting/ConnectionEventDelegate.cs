namespace WLRemoting
{
    /// <summary>
    /// Event Handler Callback
    /// </summary>
    public delegate void ConnectionEventDelegate(string strID, ADAPTER_CONNECTION_EVENT_TYPE eType);

    /// <summary>
    /// Event Handler Callback
    /// </summary>
    public delegate void ConnectionMgrEventDelegate(string strID, CONNECTION_MANAGER_EVENT_TYPE eType);
}
