/*
 * Declares server-side calls for reading and clearing logs, setting the active user, listing
 * adapters and toggling several settings; logs come back as strings, adapters as an untyped
 * ArrayList, flags as ints.
 */
using System.Collections;

namespace WLRemoting
{
    public interface IServerAppObject
    {
        string GetAppLogList();
        void ClearAppLogList();
        string GetDriverLogList();
        void ClearDriverLogList();
        void SetActiveUser(string pstrActiveUser);
        ArrayList GetAdapterObjects();
        int IsCurrentUserAnAdmin();
        int IsCurrentUserAdminSet();
        void MWNCPNamespace(int bAdd);
        int DoesMWNCPNamespaceExist();
        int SetTrayIconVisible(int bVisible);
        void RuleEditInProgress(int bIncrement);
        void InstallVirtualDrv();

    }
}
