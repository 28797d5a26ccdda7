using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace commonlib
{
    /// <summary>
    /// User and error logging: each line goes to the trace output and, while the list is required
    /// (SetLogListRequired), is kept up to the log line count for the application log list.
    /// </summary>
    public partial class WLog
    {
        protected static readonly List<string> m_LogLines = new List<string>();

        public static void LogWlUsr(string pFmt, params object[] args)
        {
            AddLogLine(string.Format(pFmt, args));
        }

        public static void LogWlErr(string pFmt, params object[] args)
        {
            AddLogLine("ERROR: " + string.Format(pFmt, args));
        }

        /// <summary>
        /// <para>The kept lines, oldest first, in one string</para>
        /// </summary>
        public static string GetLogList()
        {
            lock (m_LogLines)
            {
                return string.Concat(m_LogLines);
            }
        }

        public static void ClearLogList()
        {
            lock (m_LogLines)
            {
                m_LogLines.Clear();
            }
        }

        protected static void AddLogLine(string strLine)
        {
            string strEntry = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, strLine);
            Trace.Write(strEntry);
            if (m_bLogListRequired == 0)
            {
                return;
            }
            lock (m_LogLines)
            {
                m_LogLines.Add(strEntry);
                while (m_LogLines.Count > Math.Max(m_iLogLineCount, 0))
                {
                    m_LogLines.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Flushes what was logged.
        /// </summary>
        protected void FlushLog()
        {
            Trace.Flush();
        }
    }
}
