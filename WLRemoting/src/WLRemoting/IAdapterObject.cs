/*
 * Declares queries for one adapter's identity, address, type and link state, with link states
 * returned as int.
 */
namespace WLRemoting
{
    public interface IAdapterObject
    {
        string GetID();
        string GetDescription();
        Hover GetHover();
        string GetClientIPAddress();
        int GetAdapterType();
        string GetInterfaceName();
        int IsLinkUp();
        int IsWirelessLinkUp();
    }
}
