namespace WLRemoting
{
    /// <summary>
    /// Event Handler Callback
    /// </summary>
    public delegate void ErrorEventDelegate(string strID, ERROR_EVENT_TYPE eType);

}
