using System.Linq;

namespace WLRemoting
{
    /// <summary>
    /// Event passed for when an event or IHV message is received
    /// </summary>
    /// <param name="pIHVData">Data from event or IHV with header and needed fields</param>
    /// <param name="eType">type of message</param>
    public delegate void IHVEventDelegate(WLRemoting.IHVData pIHVData , WLRemoting.IHV_EVENT_TYPE eType);
}
