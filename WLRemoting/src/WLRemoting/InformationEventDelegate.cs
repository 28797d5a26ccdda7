namespace WLRemoting
{
    /// <summary>
    /// Event Handler Callback for Information events.
    /// </summary>
    public delegate void InformationEventDelegate(INFORMATION_EVENT_TYPE eType);
}
