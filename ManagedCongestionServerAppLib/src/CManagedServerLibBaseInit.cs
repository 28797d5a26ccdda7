using commonlib;

public partial class CManagedServerLibBase
{
    /// <summary>
    /// <para>Loads the application settings and the flags read from them, once</para>
    /// </summary>
    protected void Initialize()
    {
        if (m_bAlreadyCreated != 0)
        {
            return;
        }
        m_bAlreadyCreated = 1;

        m_Log = new WLog();
        // The server serves the application log list (GetAppLogList), so it keeps the lines.
        WLog.SetLogListRequired(1);
        m_bIsService = 0;
        m_pAppParam = new AppParam(AppParam.GetDefaultAppRegPath());
        m_bConnMgrAvailable = m_pAppParam.IsConnMgrAvailable();
        m_bConnMgrUIVisible = m_pAppParam.IsConnMgrUIVisible();
        InitializeDriverLogging();
        m_bInitSuccess = 1;
    }
}
