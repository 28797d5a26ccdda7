/*
 * Makes the library a lazily created process singleton. Instance builds it on the first call, and
 * the constructor runs the base Initialize and then creates the main frame that adapter frames
 * query for wireless link state.
 */
using commonlib;

namespace ManagedCongestionServerAppLib
{
	//The managed class equivalent of CCongestionServerAppLib
	//Implements the core functionality 
	//Managed Singleton
	public class CManagedCongestionServerAppLib:CManagedServerLibBase
	{  
    public CManagedMainFrame m_pMainFrame;
    private static CManagedCongestionServerAppLib m_CongestionLibInstance;

    #region Managed Singleton
    public CManagedCongestionServerAppLib()
    {
  
        try
        {
            m_pMainFrame = null;

            base.Initialize();

            m_pMainFrame = new CManagedMainFrame();

        }
        catch 
        {
            // A failure disposes the half-built object and rethrows, so Instance never stores it
            // and the next call tries to construct it again.
            base.Dispose(true);
            throw;
        }

    }

    protected override void ExitInstance()
    {
        WLog.LogWlDbg("ExitInstance start\n");

        WLog.LogWlDbg("ExitInstance done\n");
    }

    public void Initialize()
    {
        base.Initialize();
        // Each call replaces m_pMainFrame with a new CManagedMainFrame, dropping the one the
        // constructor made.
        m_pMainFrame = new CManagedMainFrame();

    }

    public static CManagedCongestionServerAppLib Instance()
    {
        if (m_CongestionLibInstance == null)
        {
            m_CongestionLibInstance = new CManagedCongestionServerAppLib();
        }
        return m_CongestionLibInstance;
    }

    #endregion

 
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                // ExitInstance runs before the base Dispose, which sits in finally so it runs even
                // if ExitInstance throws.
                ExitInstance();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            try
            {
                ExitInstance();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
 
 
    }
}
