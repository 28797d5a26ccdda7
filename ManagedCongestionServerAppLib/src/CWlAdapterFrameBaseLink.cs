using commonlib;

public partial class CWlAdapterFrameBase
{
    public override int IsLinkUp()
    {
        return m_pWlAdapter.IsLinkUp();
    }

    protected override void GetHover(WLRemoting.Hover pHover)
    {
        int bLinkUp = IsLinkUp();
        pHover.strSSID = GetSSID();
        pHover.strInterfaceName = GetInterfaceName();
        pHover.lLinkSpeed = (bLinkUp != 0) ? LinkSpeed() : 0;
        pHover.iSignalStrength = GetSignalStrength();
        pHover.strState = (bLinkUp != 0) ? "Connected" : "Disconnected";
        pHover.strIPAddress = GetClientIPAddress();
    }

    /// <summary>
    /// Signal quality in percent while the link is up, else 0.
    /// </summary>
    public int GetSignalStrength()
    {
        return (IsLinkUp() != 0) ? WlAdapterBase.SignalPercent(m_pWlAdapter.GetRSSI()) : 0;
    }

    //Sets the country code of the system's region in the driver
    protected void SetCountryOrg()
    {
        WLog.LogWlUsr("Setting country code\n");
        if (m_pWlAdapter.SetEnhancedCountryCode() != 0)
        {
            WLog.LogWlErr("Unable to set country code\n");
        }
    }
}
