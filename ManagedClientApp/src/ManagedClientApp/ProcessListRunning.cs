using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace ManagedClientApp
{
    /// <summary>
    /// One TCP or UDP endpoint of a process: the IP protocol number and the local port.
    /// </summary>
    public class ProcessConnection
    {
        public uint ProcessId;
        public ushort Protocol;
        public ushort LocalPort;
    }

    public partial class ProcessList
    {
        private const uint AF_INET = 2;
        private const int TCP_TABLE_OWNER_PID_ALL = 5;
        private const int UDP_TABLE_OWNER_PID = 1;

        /// <summary>
        /// Takes over the native record, which Dispose frees.
        /// </summary>
        public unsafe ProcessList(_PROCESS_INFO* pProcessInfo)
        {
            this.mpProcessInfo = pProcessInfo;
            this.processName = new string(pProcessInfo->szProcessName);
            this.processDisplayName = this.processName;
        }

        /// <summary>
        /// Adds each running process to the list, or only those with a TCP or UDP endpoint when
        /// bConnectedOnly is set; the list's duplicate rule decides about repeated names.
        /// </summary>
        public unsafe void GetProcessName(ref ProcessInfoList processInfoList, [MarshalAs(UnmanagedType.U1)] bool bConnectedOnly)
        {
            HashSet<uint> connected = null;
            if (bConnectedOnly)
            {
                connected = new HashSet<uint>();
                foreach (ProcessConnection connection in GetConnections())
                {
                    connected.Add(connection.ProcessId);
                }
            }

            foreach (Process process in Process.GetProcesses())
            {
                string name;
                try
                {
                    if (connected != null && !connected.Contains((uint)process.Id))
                    {
                        continue;
                    }
                    name = process.ProcessName;
                }
                catch (Exception)
                {
                    // The process ended while the list was taken.
                    continue;
                }

                _PROCESS_INFO* pInfo = (_PROCESS_INFO*)Module1.AllocZeroed((ulong)sizeof(_PROCESS_INFO));
                int n = Math.Min(name.Length, 259);
                for (int i = 0; i < n; ++i)
                {
                    pInfo->szProcessName[i] = name[i];
                }
                pInfo->dwProcessId = (uint)process.Id;

                bool bAlreadyExists = false;
                processInfoList.AddProcessInfo(pInfo, ref bAlreadyExists);
                if (bAlreadyExists)
                {
                    Module1.delete(pInfo);
                }
            }
        }

        /// <summary>
        /// The IPv4 TCP and UDP endpoints with their owning process, from the system's tables.
        /// </summary>
        public static List<ProcessConnection> GetConnections()
        {
            List<ProcessConnection> connections = new List<ProcessConnection>();
            // TCP rows: state, local address, local port, remote address, remote port, pid.
            ReadTable(true, 6, 2, 5, 6, connections);
            // UDP rows: local address, local port, pid.
            ReadTable(false, 3, 1, 2, 17, connections);
            return connections;
        }

        private static void ReadTable(bool bTcp, int words, int portIndex, int pidIndex, ushort protocol, List<ProcessConnection> connections)
        {
            uint size = 0;
            byte[] table = null;
            uint status;
            do
            {
                table = new byte[size];
                status = bTcp ? GetExtendedTcpTable(table, ref size, 0, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0)
                              : GetExtendedUdpTable(table, ref size, 0, AF_INET, UDP_TABLE_OWNER_PID, 0);
            } while (status == 122 /* ERROR_INSUFFICIENT_BUFFER */ && size > table.Length);
            if (status != 0)
            {
                return;
            }

            uint rows = BitConverter.ToUInt32(table, 0);
            for (int i = 0; i < rows; ++i)
            {
                int row = 4 + 4 * words * i;
                ProcessConnection connection = new ProcessConnection();
                connection.Protocol = protocol;
                connection.LocalPort = (ushort)IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt32(table, row + 4 * portIndex));
                connection.ProcessId = BitConverter.ToUInt32(table, row + 4 * pidIndex);
                connections.Add(connection);
            }
        }

        [DllImport("iphlpapi.dll")]
        private static extern uint GetExtendedTcpTable(byte[] pTcpTable, ref uint pdwSize, int bOrder, uint ulAf, int TableClass, uint Reserved);

        [DllImport("iphlpapi.dll")]
        private static extern uint GetExtendedUdpTable(byte[] pUdpTable, ref uint pdwSize, int bOrder, uint ulAf, int TableClass, uint Reserved);
    }
}
