namespace WLRemoting
{
    /// <summary>
    /// Event Handler Callback for Scan events.
    /// </summary>
    public delegate void ScanEventDelegate(SCAN_EVENT_TYPE eType);
}
