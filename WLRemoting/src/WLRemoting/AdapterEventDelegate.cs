namespace WLRemoting
{
    /// <summary>
    /// Event passed for adapter Events to be handled
    /// </summary>
    /// <param name="strID">string adapter ID</param>
    /// <param name="eType">Event type</param>
    public delegate void AdapterEventDelegate(string strID, ADAPTER_DEVICE_EVENT_TYPE eType);
}
