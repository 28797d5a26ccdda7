using System;


namespace commonlib
{
	/// <summary>
	/// Wraps the application's registry settings through five commonlib.Registry objects: the
	/// machine key read-write and read-only, the user key, and per-adapter subkeys under each.
	/// Getters take LastErr right after the call and substitute a default when it is nonzero.
	/// Setters return 1 on success and 0 on failure. Nothing may use the same Registry object
	/// between a call and its LastErr check.
	/// </summary>
	public class AppParam : System.IDisposable
	{
		// Registry root keys and access rights
		private const long HKeyLocalMachine = -2147483646L;
		/// <summary>
		/// Like HKeyLocalMachine above, this is a predefined root handle read as a signed 32-bit
		/// value: -2147483647 is 0x80000001 (HKEY_CURRENT_USER) and -2147483646 is 0x80000002
		/// (HKEY_LOCAL_MACHINE).
		/// </summary>
		private const long HKeyCurrentUser = -2147483647L;
		/// <summary>
		/// 983103 is 0xF003F, KEY_ALL_ACCESS.
		/// </summary>
		private const uint KeyAllAccess = 983103u;
		/// <summary>
		/// 131097 is 0x20019, KEY_READ.
		/// </summary>
		private const uint KeyRead = 131097u;

		// String Value Declarations
		protected string m_strAppPath;
		protected string m_strAdapter;
		// Enhanced Registry Object for the Application
		protected commonlib.Registry m_RegApp = null;
		// Enhanced Registry Object for the Application with Read Only attributes
		protected commonlib.Registry m_rRegApp = null;
		// Enhanced Registry Object for the User Application
		protected commonlib.Registry m_UserRegApp = null;
		// Enhanced Registry Object on User Settings for selected application 
		// and adapter
		protected commonlib.Registry m_UserRegAdapterApp = null;
		// Enhanced Registry Object on User Settings for selected application 
		// and adapter
		protected commonlib.Registry m_RegAdapterApp = null;
		// Boolean flag on Adapter settings User/Local
		protected int m_bUserAdapter;
		// Boolean flag on Adapter settings User/Local
		protected int m_bLocalAdapter;

    // Constructor for the parameter class
    public AppParam(string strAppPath, string strAdapter, int bLocalAdapter)
    {
      // A nonzero bLocalAdapter also opens the machine-wide adapter subkey. The per-user adapter
      // subkey is always opened here, so m_bUserAdapter is fixed at 1.
      m_strAppPath = strAppPath;
      m_strAdapter = strAdapter;
      m_bLocalAdapter = bLocalAdapter;
      // Tells ReleaseRegistries that m_UserRegAdapterApp was opened and must be closed before it
      // is disposed.
      m_bUserAdapter = 1;
      // initialize all open registries
      m_RegApp = new commonlib.Registry(HKeyLocalMachine);
      m_rRegApp = new commonlib.Registry(HKeyLocalMachine);
      m_UserRegApp = new commonlib.Registry(HKeyLocalMachine);
      m_UserRegAdapterApp = new commonlib.Registry(HKeyLocalMachine);
      m_RegAdapterApp = new commonlib.Registry(HKeyLocalMachine);
      // All five objects exist before any Open, so ReleaseRegistries can dispose each one
      // whichever opens happened. The same path is opened twice: reads use the KeyRead object and
      // writes use the KeyAllAccess one.
      m_RegApp.Open(HKeyLocalMachine,
                        m_strAppPath,
                        KeyAllAccess);
      m_rRegApp.Open(HKeyLocalMachine,
                        m_strAppPath,
                        KeyRead);
      // Open Application/Adapter Key Registry if it is local
      if (m_bLocalAdapter != 0)
      {
        OpenAppAdapterRegKey(ref m_RegAdapterApp,
          KeyAllAccess);
      }
      // Same path under the current user's hive. Per-user values such as the NMT display settings
      // and the user copy of VirtualTrayIconVisible are kept here.
      m_UserRegApp.Open(HKeyCurrentUser,
                        m_strAppPath,
                        KeyAllAccess);
      // Open Application/Adapter Registry on the user's profile
      OpenUserAppAdapterRegKey(ref m_UserRegAdapterApp,
        KeyAllAccess);
   }

    /// <summary>
    /// Opens only the machine and user application keys. m_strAdapter stays null and both adapter
    /// flags are 0, so the per-adapter methods (DHCP, HideCharactersAsIType, NBM) must not be used
    /// on an instance built this way.
    /// </summary>
    public AppParam(string strAppPath)
    {
      m_strAppPath = strAppPath;
      // Both flags 0 mean ReleaseRegistries disposes the adapter objects without closing them,
      // matching the fact that they were never opened.
      m_bUserAdapter = 0;
      m_bLocalAdapter = 0;
      // initialize all open registries
      m_RegApp = new commonlib.Registry(HKeyLocalMachine);
      m_rRegApp = new commonlib.Registry(HKeyLocalMachine);
      m_UserRegApp = new commonlib.Registry(HKeyLocalMachine);
      m_UserRegAdapterApp = new commonlib.Registry(HKeyLocalMachine);
      m_RegAdapterApp = new commonlib.Registry(HKeyLocalMachine);
      m_RegApp.Open(HKeyLocalMachine,
                        m_strAppPath,
                        KeyAllAccess);
      m_rRegApp.Open(HKeyLocalMachine,
                        m_strAppPath,
                        KeyRead);
      m_UserRegApp.Open(HKeyCurrentUser,
                        m_strAppPath,
                        KeyAllAccess);
   }

    private void Destroy()
    {
      ReleaseRegistries();
    }

    private void ReleaseRegistries()
    {
      // Each object is closed, disposed and set to null. This makes a second call, through Dispose
      // or Destroy, skip it.
      if (m_RegApp != null)
      {
        m_RegApp.Close();
        m_RegApp.Dispose();
        m_RegApp = null;
      }

      if (m_rRegApp != null)
      {
        m_rRegApp.Close();
        m_rRegApp.Dispose();
        m_rRegApp = null;
      }

      if (m_UserRegApp != null)
      {
        m_UserRegApp.Close();
        m_UserRegApp.Dispose();
        m_UserRegApp = null;
      }

      if (m_UserRegAdapterApp != null)
      {
        // Close only what the constructor opened. The flag is the only record of that.
        if (m_bUserAdapter != 0)
        {
          m_UserRegAdapterApp.Close();
        }
        m_UserRegAdapterApp.Dispose();
        m_UserRegAdapterApp = null;
      }

      if (m_RegAdapterApp != null)
      {
        // m_bLocalAdapter both decided whether this key was opened and decides here whether it is
        // closed, so it must not change after construction.
        if (m_bLocalAdapter != 0)
        {
          m_RegAdapterApp.Close();
        }
        m_RegAdapterApp.Dispose();
        m_RegAdapterApp = null;
      }
    }

    // Function to return the register key installed
    public ref commonlib.Registry GetRegApp()
    {
      // Returns a reference to the field itself. Assigning through it replaces the object this
      // class uses for every write and later closes and disposes.
      return ref m_RegApp;
    }

    // Function to return the register key installed for read operation
    public ref commonlib.Registry GetRegAppRead()
    {
      // Same ref semantics as GetRegApp, for the read-only object behind every read that has a
      // fallback.
      return ref m_rRegApp;
    }

    // Function to return the the registry path
    public string GetAppRegPath()
    {
      return m_strAppPath;
    }

    // The application's registry path: SOFTWARE\<key>\<subkey> from the resource strings
    public static string GetDefaultAppRegPath()
    {
      return "SOFTWARE\\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_KEY") + "\\" + CStrUtils.LoadCString("STR_OEM_REGISTRY_SUBKEY");
    }

    // Function to retrieve RadioUIVisible
    public int IsRadioUIVisible()
    {
      uint nDWord;

		  nDWord = m_rRegApp.GetDWORDValue("RadioUIVisible");
		  // A missing or unreadable value counts as visible (1). A stored value goes through an
		  // unchecked cast, so 4294967295 would come back as -1.
		  return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to retrieve the Authentication Version
    public uint GetAuthVersion()
    {
      // No fallback: the raw result is returned whatever LastErr holds. To tell a missing value
      // from 0, check GetRegAppRead().LastErr.
      return m_rRegApp.GetDWORDValue("AuthVer");
    }

    // Function to retrieve the Authentication User
    public string GetAuthUser()
    {
      // The value is kept as binary data and returned as a string.
      return m_rRegApp.GetStringValueFromBinary("AuthUser");
    }

    // Function to retrieve LogUIVisible
    public int IsLogUIVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("LogUIVisible");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to set TrayIconVisible
    public int SetTrayIconVisible(int bVisib)
    {
      // The int is cast unchecked, so -1 is stored as 4294967295.
      m_RegApp.SetDWORDValue("TrayIconVisible", (uint)bVisib);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }

    // Function to retrieve TrayIconVisible
    public int IsTrayIconVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("TrayIconVisible");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // To check whether set country is supported or not
    public int IsSetCountryEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("SetLocale");
      // Unlike the UI visibility flags, this feature defaults to off (0) when the value is absent.
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // To check whether set country is supported or not
    public int IsSetCountryEnhancedEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("SetCountryEnhanced");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to get the enhanced country list
    public string GetCountryEnhancedList()
    {
      // String getters apply no default. What comes back for a missing value is whatever
      // GetStringValue gives.
      return m_rRegApp.GetStringValue("CountryEnhancedList");
    }


    // Function to retrieve Auto import supported or not
    public int IsAutoImportSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AutoImport");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to check whether reinit adapter is supported
    public int IsReinitializeAdapterRequired()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AutoImportReinitAdapter");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Get AutoImport Timer
    public uint GetAutoImportTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("AutoImportTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      // The stored value and the fallback are both taken as minutes and returned as milliseconds,
      // so 5 gives 300000. Above 71582 minutes the uint product wraps, since 71583 * 60000 exceeds
      // 4294967295.
      return (nRetVal * 60000);
    }


    // Function to set PropTerminationInit flag
    public int SetProperTerminationInitFlag()
    {
      m_RegApp.SetDWORDValue("BCMTerminationInitialized", 1);
      return ((m_RegApp.LastErr == 0) ? 1 : 0);
    }


    // Function to check whether the application was properly terminated
    // in the previous session
    public int WasProperlyTerminated()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("BCMTermination");
      // Only tests that the value can be read; its data is ignored, so a stored 0 still counts as
      // a proper termination.
      return ((m_rRegApp.LastErr == 0U) ? 1 : 0);
    }

    // Function to check whether Termination Flag is initialized or not
    public int IsTerminationInitialized()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("BCMTerminationInitialized");
      // Presence test only. Any readable value, including 0, reports the flag as initialized.
      return ((m_rRegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to delete termination flag
    public int DeleteTerminationFlag()
    {
      // Removes "BCMTermination". The value written by SetProperTerminationInitFlag is
      // "BCMTerminationInitialized", which is left in place.
      m_RegApp.Delete("BCMTermination");
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to check whether Windows User Authentication is set
    public int IsWinAuthenticationSet()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AuthSet");
      // Presence test only. A stored 0 still reports that Windows authentication is set.
      return ((m_rRegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to detele windows authentication set
    public int DeleteWinAuthenticationSet()
    {
      m_RegApp.Delete("AuthSet");
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }

    // Function to check whether the application is just installed
    public int IsJustInstalled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsJustInstalled");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to Set IsJustInstalled
    public int SetIsJustInstalled()
    {
      m_RegApp.SetDWORDValue("IsJustInstalled", 1);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to remove IsJustInstalled
    public int DeleteJustInstalled()
    {
      m_RegApp.Delete("IsJustInstalled");
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }

    // Function to check whether support for other adapters are enabled
    public int SupportOtherAdapters()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("SupportOtherAdapters");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to check whether hotkeys are allowed or not
    public int IsHotkeyAllowed()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AllowHotKeys");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to get logon user attempts
    public uint GetLogonUserAttempts()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("LogonUserAttempts");
      // Fallback is a single attempt.
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 1U : nDWord);
      return nRetVal;
    }


    // Function to check whether LogonUser should be used
    // 1 - yes, 0 - no
    public int UseLogonUser(int bVista)
    {
      uint nDWord;
      int nDefault;
      int nRetVal;

      // The default depends on the caller: bVista 0 gives 1, any other value gives 0. A stored
      // UseLU overrides both.
      nDefault = ((bVista == 0) ? 1 : 0);
      nDWord = m_rRegApp.GetDWORDValue("UseLU");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? nDefault : (int)nDWord);
      return nRetVal;
    }


    // Function to get shelltoken attempt
    public uint GetShellTokenAttempts()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("ShellTokenAttempts");
      // Fallback 1000 when the value is absent.
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 1000U : nDWord);
      return nRetVal;
    }


    // Function to determine Show Balloon on Error
    public int ShowBalloonOnError()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ShowBalloonOnError");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to determine Error Notification Timer
    public uint GetErrorNotifyTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("ErrorNotifyTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }

    // Function to determine Admin user attempts
    public uint GetAdminUserAttempts()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("AdminUserAttempts");
      // Fallback 400 when the value is absent.
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 400U : nDWord);
      return nRetVal;
    }

    // Function to check whether Alert On Radio Disabled is set or not
    public int AlertOnRadioDisabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AlertOnRadioDisabled");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to check whether AlertOnRadioLOM is set or not
    public int AlertOnRadioLOM()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AlertOnRadioLOM");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to get Radio Interference BSSH threshold
    public uint GetRFIBSSHiThreshold(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFIBSSHiThreshold");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }

    // Function to get Radio Interference BSSM threshold
    public uint GetRFIBSSMedThreshold(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFIBSSMedThreshold");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }

    // Function to get Radio OBSS High Threshold
    public uint GetRFOBSSHiThreshold(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFOBSSHiThreshold");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to get Radio OBSS Med Threshold
    public uint GetRFOBSSMedThreshold(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFOBSSMedThreshold");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to get Radio Interference High Threshold
    public uint GetRFInterferenceHiThreshold(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFInterferenceHiThreshold");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to get Radio Interference Med Threshold
    public uint GetRFInterferenceMedThreshold(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFInterferenceMedThreshold");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to get RFUpdateTimer
    public uint GetRFUpdateTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFUpdateTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }


    // Function to get number os secs to determine in SIR calculation
    public uint GetRFNumSecs(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFNumSecs");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }

    // Function to get RFScanTimer
    public uint GetRFScanTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFScanTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }

    // Function to get RFRestartScanTimer
    public uint GetRFRestartScanTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFRestartScanTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }

    // Function to get RFRetryChannelChangeTimer
    public uint GetRFRetryChannelChangeTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFRetryChannelChangeTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }

    // Function to get RFRetryChannelChangeCount
    public uint GetRFRetryChannelChangeCount(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFRetryChannelChangeCount");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }

    // Function to get whther channel change supported or not
    public int IsRFChannelChangeSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsRFChannelChangeSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to get whether RFID Supported or not
    public int IsRFIDSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsRFIDSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to get whether RFID Auto I Enabled
    public int GetRFIDAutoInt()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("RFIDAutoInt");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to set whether RFID Auto is Enabled
    public int SetRFIDAutoInt(int bAuto)
    {
      m_RegApp.SetDWORDValue("RFIDAutoInt", (uint)bAuto);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }

    // Function to get RFIDScanTimer
    public uint GetRFIDScanTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFIDScanTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }

    // Function to get RFID Threshold AP
    public unsafe int GetRFIDThresAP(uint* dwThresAP)
    {
      *dwThresAP = m_rRegApp.GetDWORDValue("RFIDThresAP");
      // The target was written before this check, even when the read failed. Callers must test the
      // 1/0 result before using it, and the pointer must refer to writable memory.
      return ((m_rRegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to get whether RFID Auto Mode Supported or not
    public int IsRFIDAutoSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsRFIDAutoSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to get RFID Auto display timer
    public uint GetRFIDAutoDisplayTimer(uint dwDefaultWait)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("RFIDAutoDispTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefaultWait : nDWord);
      return nRetVal;
    }

    // Function to get whther recommended channel supported or not
    public int IsRFRecommendedChannelSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsRFRecommendedChannelSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to determine whether driver logging is enabled
    // or disbaled
    public int IsDriverLoggingEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("EnableDriverLog");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to determine DriverUserLogCount
    public uint GetDriverUserLogCount(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("DriverUserLogCount");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to determine DriverAllLogCount
    public uint GetDriverAllLogCount(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("DriverAllLogCount");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to determine DriverLogUpdateTimer
    public uint GetDriverLogUpdateTimer()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("DriverLogUpdateTimer");
      // Fallback 1000 when the value is absent.
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 1000U : nDWord);
      return nRetVal;
    }

    // Function to determine whether enhanced driver logging is enabled
    // or disbaled
    public int IsDriverEnhancedLoggingEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("EnhancedDriverLog");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to determine whether ConnMgr is Available? or Not?
    public int IsConnMgrAvailable()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsConnMgrAvailable");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to determine whether ConnMgr UI is Visible? or Not?
    public int IsConnMgrUIVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsConnMgrUIVisible");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to determiine whether ethernet is supported or not
    public int IsEthernetSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsEthernetSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to determiine whether WWan is supported or not
    public int IsWWanSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsWWanSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to get NonWlAdapter List
    public string GetNonWlAdapterList()
    {
      return m_rRegApp.GetStringValue("NonWlAdapterList");
    }

    // Function to set NonWlAdapter List
    public void SetNonWlAdapterList(string strList)
    {
      m_RegApp.SetStringValue("NonWlAdapterList", strList);
    }

    // Function to get the Cisco connection banner
    public string GetCMCiscoConnectionBanner()
    {
      return m_rRegApp.GetStringValue("CiscoConnectionBanner");
    }

    // Function to determine whether LeaveNetworkOn is set
    public int IsCMLeaveNetworkOn()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("LeaveNetworkOn");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to determine whether CM Console visible or not ?
    public int IsCMConsoleVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsConsoleVisible");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to get PingOverrideList
    public string GetPingOverrideList()
    {
      return m_rRegApp.GetStringValue("PingOverrideList");
    }

    // Function to determine whether show non wireless adapter icon or 
    // disconnect status when a connection can not be established
    public int AlwaysShowNonWlIcon()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AlwaysShowNonWlIcon");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to set whether to show non wireless adapter icon 
    // disconnect status when a connection can not be established
    public int SetAlwaysShowNonWlIcon(int bShow)
    {
      m_RegApp.SetDWORDValue("AlwaysShowNonWlIcon", (uint)bShow);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }

    // Function to determine whether NonEthernetRuleRun or not when
    // ethernet present
    public int NonEthernetRuleRun()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("NonEthernetRuleRun");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to set whether NonEthernetRuleRun or not when
    // ethernet present
    public int SetNonEthernetRuleRun(int bRun)
    {
      m_RegApp.SetDWORDValue("NonEthernetRuleRun", (uint)bRun);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Get CM ExtendedRuleRunTimer
    public uint GetCMExtendedTimer(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("CMExtendedRuleRunTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }

    // Function to determine whether new Console will be created or 
    // show existing console
    public int AlwaysCreateConsole()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AlwaysCreateConsole");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to determine whether wizard is the default in the
    // Console
    public int IsCMWizardDefault()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("CMWizardDefault");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to set whether wizard is the default in the
    // Console
    public int SetCMWizardDefault(int bDefault)
    {
      m_RegApp.SetDWORDValue("CMWizardDefault", (uint)bDefault);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to determine whether CM Wizard tool tip
    // visible or not?
    public int IsCMWizardTooltipVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("CMWizardTooltipVisible");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to determine whether CM Wizard multi tool tip
    // visible or not?
    public int IsCMWizardTooltipMultiVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("CMWizardTooltipMultiVisible");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }



    // Function to determine whether Status UI is visible or not?
    public int IsStatusUIVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("StatusUIVisible");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to determine quick status is supported or not?
    public int IsQuickLinkStatus()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("QuickLinkStatus");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to determine the OpenWizardOnBalloonCloseInterval
    public uint GetOpenWizardOnBalloonCloseInterval()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("OpenWizardOnBalloonCloseInterval");
      // Fallback 200 when the value is absent.
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 200U : nDWord);
      return nRetVal;
    }

    // Function to get configuration flags
    public uint GetConfigFlags()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("Flags");
      // An absent value means no flags set.
      nRetVal = ((m_rRegApp.LastErr != 0) ? 0U : nDWord);
      return nRetVal;
    }

    // Function to set configuration flags
    public int SetConfigFlags(uint flag)
    {
      // Replaces the whole value. To change one bit, read with GetConfigFlags, modify it, then
      // write the result back.
      m_RegApp.SetDWORDValue("Flags", flag);
      return ((m_RegApp.LastErr == 0) ? 1 : 0);
    }

    // Function to check whether to support Virtual Wireless or not
    public int IsVirtualWirelessSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsVirtualWirelessSupported");
      return ((m_rRegApp.LastErr != 0) ? 1 : (int)nDWord);
    }


    // Function to check whether Virtual wireless INF is installed
    public int IsVirtualWirelessInstalled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsVirtualWirelessInstalled");
      return ((m_rRegApp.LastErr != 0) ? 1 : (int)nDWord);
    }

    // Function to Set IsVirtualWirelessInstalled
    public int SetVirtualWirelessInstalled()
    {
      m_RegApp.SetDWORDValue("IsVirtualWirelessInstalled", 1);
      return ((m_RegApp.LastErr == 0) ? 1 : 0);
    }

    // Function to get Virtual Wireless INF file name from registry
    public string GetVirtualWirelessINF()
    {
      string strVirtInf;

      strVirtInf = m_rRegApp.GetStringValue("VirtualWirelessInf");
      return strVirtInf;
    }

    // Function to determine whether show virtual wireless adapter icon or 
    // disconnect status when a connection can not be established
    public int AlwaysShowVirtualWlIcon()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AlwaysShowVirtualWlIcon");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to set whether to show virtual wireless adapter icon 
    // disconnect status when a connection can not be established
    public int SetAlwaysShowVirtualWlIcon(int bShow)
    {
      m_RegApp.SetDWORDValue("AlwaysShowVirtualWlIcon", (uint)bShow);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to determine whether virtuail wireless tray icon is visible or not
    public int IsVirtualTrayIconVisible()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("VirtualTrayIconVisible");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to set whether virtual wireless tray icon is visible or not
    public int SetVirtualTrayIconVisible(int bVisib)
    {
      m_RegApp.SetDWORDValue("VirtualTrayIconVisible", (uint)bVisib);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to determine whether Virtual wireless tray icon is user visible or not
    public int IsVirtualTrayIconUserVisible()
    {
      uint nDWord;

      // A per-user copy under the same value name as the machine-wide VirtualTrayIconVisible. The
      // two are read and written independently, and both default to visible.
      nDWord = m_UserRegApp.GetDWORDValue("VirtualTrayIconVisible");
      return ((m_UserRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to set whether virtual wireless tray icon is user visible or invisible
    public int SetVirtualTrayIconUserVisible(int bVisib)
    {
      m_UserRegApp.SetDWORDValue("VirtualTrayIconVisible", (uint)bVisib);
      return ((m_UserRegApp.LastErr == 0U) ? 1 : 0);
    }

    // Function to check whether ICS is supported or not
    public int IsICSSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsICSSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to check whether the IHV's ICS should always be used
    public int AlwaysUseMinetiaICS()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AlwaysUseMinetiaICS");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to check whether MAC address is required for the IHV's ICS
    public int IsMACRequiredforMinetiaICS()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsMACRequiredMinetiaICS");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to get MAC address percentage for the IHV's ICS
    public uint ICSGetMACPercentageforMinetia(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("ICSMinetiaMACPercentage");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to check if ICS is restricted to 3G cards if there are 
    // multiple upstream cards
    public int ICSRestrictTo3GOnly()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ICSRestrict3GOnly");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to check whether DHCP service is supported or not
    public int IsDHCPSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsDHCPSupported");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to check whether RF Check is supported
    public int IsRFSupported()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsRFSupported");
      return ((m_rRegApp.LastErr != 0) ? 1 : (int)nDWord);
    }

    // Function to find whether to trace IHV Notification
    // or not
    public int TraceIHVNotification()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("TraceIHVNotification");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to retrieve ICSLastBestInterface from registry
    public string GetICSLastBestInterface()
    {
      return m_rRegApp.GetStringValue("ICSLastBestInterface");
    }


    // Function to set the string ICSLastBestInterface
    public void SetICSLastBestInterface(string strAdapter)
    {
      m_RegApp.SetStringValue("ICSLastBestInterface", strAdapter);
    }


    // Function to delete the string ICSLastBestInterface
    public void DeleteICSLastBestInterface()
    {
      m_RegApp.Delete("ICSLastBestInterface");
    }

    // Function to retrieve ICSLastVirtualInterface from registry
    public string GetICSLastVirtualInterface()
    {
      return m_rRegApp.GetStringValue("ICSLastVirtualInterface");
    }


    // Function to set the string ICSLastVirtualInterface
    public void SetICSLastVirtualInterface(string strAdapter)
    {
      m_RegApp.SetStringValue("ICSLastVirtualInterface", strAdapter);
    }


    // Function to delete the string ICSLastVirtualInterface
    public void DeleteICSLastVirtualInterface()
    {
      m_RegApp.Delete("ICSLastVirtualInterface");
    }


    // Function to determine whether ICS should use the best interface
    public int ICSUseBestInterface()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ICSUseBestInterface");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to check whether, in the case of multiple adapter instances,
    // to disable WL adapter, when a connected adapter is present.
    public int ICSDisableWLForBestInterface()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ICSDisableWLBestInterface");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to disable all interfaces on startup
    public int ICSDisableAllInterfacesOnStartup()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ICSDisableAllInterfacesStartup");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to always disable all interfaces on enable
    public int ICSAlwaysDisableAllInterfacesOnEnable()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ICSAlwaysDisableAllInterfacesOnEnable");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to determine whether ICS can be enabled on domains
    public int ICSAllowOnDomain()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ICSAllowOnDomain");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to get the ICS retry count
    public uint ICSGetRetryCount(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("ICSRetryCount");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to retrieve ICSUpstreamChangedAdapterList from registry
    public string GetICSUpstreamChangedAdapterList()
    {
      return m_rRegApp.GetStringValue("ICSUpstreamChangedAdapterList");
    }


    // Function to set the string ICSUpstreamChangedAdapterList
    public void SetICSUpstreamChangedAdapterList(string strList)
    {
      m_RegApp.SetStringValue("ICSUpstreamChangedAdapterList", strList);
    }


    // Function to delete the string ICSUpstreamChangedAdapterList
    public void DeleteICSUpstreamChangedAdapterList()
    {
      m_RegApp.Delete("ICSUpstreamChangedAdapterList");
    }

    // Function to check whether to reset upstream changed adapter list
    // on startup
    public int ICSResetUpstreamChangedAdapterListOnStartup()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("ICSResetUpstreamChangedAdapterListStartup");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to get AutoDisconnectSoftAP (Windows 7 Hosted Network)
    public uint GetAutoDisconnectSoftAP(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("AutoDisconnectSoftAP");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }


    // Function to get AutoDisconnectSoftAP timer (Windows 7 Hosted Network)
    public uint GetAutoDisconnectSoftAPTimer(uint dwDefault)
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("AutoDisconnectSoftAPTimer");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? dwDefault : nDWord);
      return nRetVal;
    }

    // Function to retrieve DHCPLastIPAddress from registry
    public string GetDHCPLastIPAddress()
    {
      // m_RegAdapterApp is opened only when the three-argument constructor got a nonzero
      // bLocalAdapter. Otherwise this reads through an object that was never opened.
      return m_RegAdapterApp.GetStringValue("DHCPLastIPAddress");
    }


    // Function to set the string DHCPLastIPAddress
    public void SetDHCPLastIPAddress(string strAddress)
    {
      // Same precondition as GetDHCPLastIPAddress, and no status is returned.
      m_RegAdapterApp.SetStringValue("DHCPLastIPAddress", strAddress);
    }

    // Function to determine whether keepalive enabled or not
    public int IsKeepAliveEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsKeepAliveEnabled");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to check whether HWH is enabled or not
    public int IsHWHEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsHWHEnabled");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to retrieve the HTML help file name
    public string GetISMHTMLHelpFileName()
    {
      return m_rRegApp.GetStringValue("ISMHTMLHelpFile");
    }

    // Function to determiine whether to use general logo or manufacture name
    public int IsGenericLogoUsed()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsGenericLogoUsed");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to set whether to hide characters as they are typed
    public int SetHideCharAsType(int bValue)
    {
      // m_UserRegAdapterApp is opened only by the three-argument constructor. This value is per
      // user and per adapter, unlike HideKeyIndex, which is per machine.
      m_UserRegAdapterApp.SetDWORDValue("HideCharactersAsIType", (uint)bValue);
      return ((m_UserRegAdapterApp.LastErr == 0U) ? 1 : 0);
    }

    //Function to determine to use characters as IType or not
    public int IsHideCharAsType()
    {
      uint nDWord;

      nDWord = m_UserRegAdapterApp.GetDWORDValue("HideCharactersAsIType");
      return ((m_UserRegAdapterApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to determine key index should be hidden or not
    public int IsHideKeyIndex()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("HideKeyIndex");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to determine whether Soft AP is enabled or not
    public int IsTorritixSoftAPEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsTorritixSoftAPEnabled");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to determine whether FastConnectEnabled or not
    public int IsFastConnectEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsFastConnectEnabled");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }

    // Function to set the wireless network adapter name
    public int SetWlAdapterName(string strAdapterName)
    {
      m_RegApp.SetStringValue("WlAdapterName", strAdapterName);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to get the wireless adapter name
    public string GetWlAdapterName()
    {
      return m_RegApp.GetStringValue("WlAdapterName");
    }

    // Function to set the wireless network adapter description
    public int SetWlAdapterDescription(string strAdapterDescription)
    {
      m_RegApp.SetStringValue("WlAdapterDescription", strAdapterDescription);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to get the wireless adapter description
    public string GetWlAdapterDescription()
    {
      return m_RegApp.GetStringValue("WlAdapterDescription");
    }

    // Function to check whether interface in use retries are enabled
    public int IsInterfaceInUseAutoRetryEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("InterfaceInUseAutoRetry");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to check whether AppletTabsEnabled or not
    public int IsAppletTabsEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("AppletTabsEnabled");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }

    // Function to get the order of the networks in which they are connected
    public string GetConnectNetworkOrderList()
    {
      return m_rRegApp.GetStringValue("ConnectedNetworkListOrder");
    }


    // Function to set the order of the networks in which they are connected
    public void SetConnectNetworkOrderList(string strList)
    {
      m_RegApp.SetStringValue("ConnectedNetworkListOrder", strList);
    }


    // Function to get the IP address start index
    public uint GetDHCPClientStartIP()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("DHCPClientStartIP");
      // Fallback start index 100. It pairs with the end index default of 254 from
      // GetDHCPClientEndIP.
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 100U : nDWord);
      return nRetVal;
    }

    // Function to get the IP address end index
    public uint GetDHCPClientEndIP()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("DHCPClientEndIP");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 254U : nDWord);
      return nRetVal;
    }

    // Function to determine whether NMT is available or not
    public int IsNMTAvailable()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsNMTAvailable");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to find the maximum log file size for NMT
    public uint GetNMTMaxLogFileSize()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_UserRegApp.GetDWORDValue("NMTMaxLogFileSize");
      // Per-user, with a fallback of 10 * 1024 * 1024 = 10485760.
      nRetVal = ((m_UserRegApp.LastErr != 0U) ? (10U * 1024U * 1024U) : nDWord);
      return nRetVal;
    }


    // Function to set the maximum log file size for NMT
    public int SetNMTMaxLogFileSize(uint fileSize)
    {
      m_UserRegApp.SetDWORDValue("NMTMaxLogFileSize", fileSize);
      return ((m_UserRegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to find band width setting for NMT display
    public uint GetNMTBandWidth()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_UserRegApp.GetDWORDValue("NMTBandWidth");
      // Read from the per-user key, with a fallback of 0.
      nRetVal = ((m_UserRegApp.LastErr != 0U) ? 0U : nDWord);
      return nRetVal;
    }


    // Function to set band width setting for NMT display
    public int SetNMTBandWidth(uint bandwidthMask)
    {
      m_UserRegApp.SetDWORDValue("NMTBandWidth", bandwidthMask);
      return ((m_UserRegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to find antenna setting for NMT display
    public uint GetNMTAntenna()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_UserRegApp.GetDWORDValue("NMTAntenna");
      nRetVal = ((m_UserRegApp.LastErr != 0U) ? 0U : nDWord);
      return nRetVal;
    }

    // Function to set antenna setting for NMT display
    public int SetNMTAntenna(uint antennaMask)
    {
      m_UserRegApp.SetDWORDValue("NMTAntenna", antennaMask);
      return ((m_UserRegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to find refresh rate for NMT display
    public uint GetNMTRefreshInterval()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("NMTRefreshInterval");
      // Machine-wide, unlike the per-user NMT size, bandwidth and antenna values. Fallback 1000.
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 1000U : nDWord);
      return nRetVal;
    }


    // Function to find softGenerator status for NMT display
    public int IsNMTGeneratorEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("NMTSoftGenerator");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to find max query cycle  for NMT display
    public unsafe int GetNMTMaxQueryCycle(int* maxQueryCycle)
    {
      *maxQueryCycle = (int)m_rRegApp.GetDWORDValue("NMTMaxQueryCycle");
      // Same contract as GetRFIDThresAP: the target is written whatever the outcome. The uint is
      // cast unchecked, so 4294967295 arrives as -1.
      return ((m_rRegApp.LastErr == 0U) ? 1 : 0);
    }


    // Function to find agent grid configuration for NMT display
    public int GetNMTGridOn()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("NMTGridOn");
      return ((m_rRegApp.LastErr != 0U) ? 1 : (int)nDWord);
    }


    // Function to find relative value status for RSSI value
    public uint GetNMTScaleType()
    {
      uint nDWord;
      uint nRetVal;

      nDWord = m_rRegApp.GetDWORDValue("NMTScaleType");
      nRetVal = ((m_rRegApp.LastErr != 0U) ? 0U : nDWord);
      return nRetVal;
    }

    // Function to determine whether NBM is enabled or not
    public int IsNBMEnabled()
    {
      uint nDWord;

      nDWord = m_rRegApp.GetDWORDValue("IsNBMEnabled");
      return ((m_rRegApp.LastErr != 0U) ? 0 : (int)nDWord);
    }


    // Function to get NBM predefined configuration
    public string GetNBMPreDefinedConfig()
    {
      // Read from the per-user adapter subkey with no fallback, so the three-argument constructor
      // must have been used.
      return m_UserRegAdapterApp.GetStringValue("NBMPreDefConfig");
    }

    // Function to get NBM user configuration
    public string GetNBMUserConfig()
    {
      return m_UserRegAdapterApp.GetStringValue("NBMUserConfig");
    }

    // Function to set NBM predefined configuration
    public void SetNBMPreDefinedConfig(string strUserConfig)
    {
      m_UserRegAdapterApp.SetStringValue("NBMPreDefConfig", strUserConfig);
    }


    // Function to get NBM bandwidth configuration
    public string GetNBMBandwidthConfig()
    {
      return m_UserRegAdapterApp.GetStringValue("NBMBandwidthConfig");
    }

    // Function to set NBM bandwidth configuration
    public void SetNBMBandwidthConfig(string strBandwidthConfig)
    {
      m_UserRegAdapterApp.SetStringValue("NBMBandwidthConfig", strBandwidthConfig);
    }


    // Function to set PerUserPN
    public int SetPerUserPrefNW(int bPerUser)
    {
      m_RegApp.SetDWORDValue("PerUserPN", (uint)bPerUser);
      return ((m_RegApp.LastErr == 0U) ? 1 : 0);
    }


    /// <summary>
    /// Returns the LastErr of the open, so 0 means success.
    /// </summary>
    protected uint OpenAppRegKey(ref commonlib.Registry reg, uint samDesired)
    {
      reg.Open(HKeyLocalMachine,
        m_strAppPath, samDesired);
      return reg.LastErr;
    }

    protected uint OpenUserAppRegKey(ref commonlib.Registry reg, uint samDesired)
    {
      reg.Open(HKeyCurrentUser,
        m_strAppPath, samDesired);
      return reg.LastErr;
    }


    protected uint OpenUserAppAdapterRegKey(ref commonlib.Registry reg,
      uint samDesired)
    {
      string strKeyPath = string.Empty;
      // With app path "P" and adapter "A" the key is "P\A". A null adapter formats as empty and
      // gives "P\".
      strKeyPath = string.Format("{0}\\{1}", m_strAppPath, m_strAdapter);
      // Uses Create rather than Open, under the current user's hive.
      reg.Create(HKeyCurrentUser,
        strKeyPath, samDesired);
      return reg.LastErr;
    }

    protected uint OpenAppAdapterRegKey(ref commonlib.Registry reg,
      uint samDesired)
    {
      string strKeyPath = string.Empty;
      strKeyPath = string.Format("{0}\\{1}", m_strAppPath, m_strAdapter);
      // Same subkey path, under the machine hive.
      reg.Create(HKeyLocalMachine,
        strKeyPath, samDesired);
      return reg.LastErr;
    }


    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      // The disposing flag is ignored. The same release runs either way, and repeated calls do
      // nothing further because the fields are already null.
      ReleaseRegistries();
    }



    public void Dispose()
    {
      Dispose(true);
      // The class declares no finalizer, so this only matters for a derived class that adds one.
      GC.SuppressFinalize(this);
    }

  }
    // class AppParam

} // namespace commonlib
