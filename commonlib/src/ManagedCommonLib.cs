/*
 * Plain field containers carry counters, addresses, revision numbers and interference or
 * congestion records. CWLCSSID and CWLCFastSSIDInfo own raw buffers obtained from
 * Module1.AllocZeroed, and each has a Dispose that hands the buffer to Module1.Free and zeroes the
 * pointer. Managedcca_congest_channel_req_t builds its nested record in its constructor and drops
 * that record on Dispose. WLog keeps its logging configuration in static fields shared by every
 * instance and changed through static setters, while an instance Dispose flushes the log.
 */
using System;

namespace commonlib
{
    public class Managedinterference_source_rep_t
    {
        public UInt32 flags;
        public UInt32 source;
        public UInt32 timestamp;
    }

    public class Managedcca_congest_t
    {
        public UInt32 duration;
        public UInt32 congest_ibss;
        public UInt32 congest_obss;
        public UInt32 interference;
        public UInt32 timestamp;
    }

    public class Managedcca_congest_channel_req_t : IDisposable
    {
        public UInt16 chanspec;
        public byte num_secs;
        /// <summary>
        /// A single record that the constructor creates, so it stays non-null until Dispose;
        /// num_secs is stored separately and no code here ties it to this field.
        /// </summary>
        public Managedcca_congest_t secs;

        public Managedcca_congest_channel_req_t()
        {
            this.secs = new Managedcca_congest_t();
        }

        /// <summary>
        /// The disposing flag is ignored, so the same steps run either way. The as-cast calls
        /// Dispose only when secs implements IDisposable, and clearing secs turns a second call
        /// into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.secs != null)
            {
                (this.secs as IDisposable)?.Dispose();
                this.secs = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class ManagedStatistics
    {
        public UInt64 iFramesReceived;
        public UInt64 iFramesSent;
        public UInt64 iGenFramesReceived;
        public UInt64 iGenFramesReceivedError;
        public UInt64 iGenFramesSent;
        public UInt64 iGenFramesSentError;
        public UInt64 connAtTime;
        public Int32 iSignalDBM;
        public int iSignalQuality;
        public int iSignalScale;
        public int iNoise;
        public int iNoisePercent;
    }


    public class CIpAddressInfo
    {
        public string strIPV4;
        public string strIPV6;
        public string strGateway;
    }

    public class CWLCSSID : IDisposable
    {
        public UInt32 SSID_len;

        public unsafe byte* SSID;

        public unsafe CWLCSSID()
        {
            // Allocates a fixed 32-byte native buffer through Module1.AllocZeroed; Dispose hands it
            // back to Module1.Free.
            this.SSID = (byte*)Module1.AllocZeroed(sizeof(byte) * 32UL);
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (this.SSID != null)
            {
                Module1.Free(this.SSID);
                // Zeroing the pointer makes a repeated Dispose skip the release, so the buffer is
                // never handed to Module1.Free twice.
                this.SSID = (byte*)0;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public class CWLCFastSSIDInfo : IDisposable
    {
        public unsafe UInt32* SSID_channel;
        public CWLCSSID[] SSID_info;

        public unsafe CWLCFastSSIDInfo()
        {
            // Five zeroed UInt32 slots, matching the five-element SSID_info array, so indexes 0 to
            // 4 are valid for both.
            this.SSID_channel = (UInt32*)Module1.AllocZeroed(sizeof(UInt32) * 5UL);
            // The array starts with five null references; no CWLCSSID is created here, so callers
            // fill the slots themselves.
            this.SSID_info = new CWLCSSID[5];
        }

        /// <summary>
        /// Only SSID_channel is released here; a CWLCSSID stored in SSID_info owns its own 32-byte
        /// buffer and must be disposed separately.
        /// </summary>
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (this.SSID_channel != null)
            {
                Module1.Free(this.SSID_channel);
                this.SSID_channel = (UInt32*)0;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class CMacAddress
    {
        public byte[] ucDot11MacAddress;
    }

    public class CRevInformation
    {
        public int vendorid;
        public int deviceid;
        public int radiorev;
        public int chiprev;
        public int corerev;
        public int boardid;
        public int boardvendor;
        public int boardrev;
        public int driverrev;
        public int ucoderev;
        public int bus;
        public int chipnum;
    }

    public class CAccountUtils
    {
    }

    public partial class WLog : IDisposable
    {
        /// <summary>
        /// Public and mutable, and separate from m_iLogLineCount, which starts at 100;
        /// SetLogLineCount leaves this value unchanged.
        /// </summary>
        public static int TRAY_LOG_LINES = 50;

        protected static unsafe _RTL_CRITICAL_SECTION* m_CriticalSection;

        protected static unsafe ATL.CAtlList* m_pLogList = null;

        protected static unsafe ATL.CStringW* m_pstrLogList = null;

        protected static int m_iLogLineCount = 100;

        protected static unsafe CMyEvent* m_pLogEvent = null;

        protected static unsafe ATL.CStringW* m_pstrLogFile = null;

        protected static unsafe ATL.CStringW* m_pstrPrefix = null;

        protected static int m_bLogListRequired = 0;

        protected static int m_bEnhanced = 0;

        protected static int m_bPrinting = 0;

        protected static string m_strEventSource = "WLAN-Tray";

        protected static int m_iErrorMsg = -1;

        public static void LogWlDbg(string pFmt, params object[] args)
        {
        }

        public static unsafe void SetLogging(char* lpszLogFile, int bEnhanced, char* lpszPrefix)
        {
        }

        /// <summary>
        /// Stores the count with no range check, so zero or negative values are kept exactly as
        /// given.
        /// </summary>
        public static void SetLogLineCount(int iCount)
        {
            WLog.m_iLogLineCount = iCount;
        }

        /// <summary>
        /// The int serves as a flag, and any nonzero value is stored unchanged rather than
        /// normalized to 1.
        /// </summary>
        public static void SetLogListRequired(int bListRequired)
        {
            WLog.m_bLogListRequired = bListRequired;
        }

        /// <summary>
        /// Replaces the default event source name for every caller, because the field is static; a
        /// null argument is stored as is.
        /// </summary>
        public static void SetEventSource(string strEventSource)
        {
            WLog.m_strEventSource = strEventSource;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Runs FlushLog whether or not disposing is true, so it also runs on the finalizer-style
            // path.
            this.FlushLog();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


    }
}
