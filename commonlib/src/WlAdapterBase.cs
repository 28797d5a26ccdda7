using System;
using System.Runtime.InteropServices;
using System.Text;

namespace commonlib
{
    /// <summary>
    /// <para>Wireless adapter base class: opens the adapter's device and sends it driver
    /// requests, OID queries and sets and named value gets and sets</para>
    /// </summary>
    public abstract class WlAdapterBase : AdapterBase
    {
        public const uint IOCTL_QUERY_OID = 0x00170002;
        public const uint IOCTL_SET_OID = 0x00170006;
        public const uint IOCTL_GET_VAR = 0x0017000A;
        public const uint IOCTL_SET_VAR = 0x0017000E;
        private const uint ERROR_INVALID_HANDLE = 6;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        protected IntPtr m_hDevice = IntPtr.Zero;

        protected WlAdapterBase(string strAdapterName) : base(strAdapterName, IRTYPE.IRTYPE_WIRELESS)
        {
        }

        /// <summary>
        /// <para>Opens the adapter's device; 1 on success</para>
        /// </summary>
        public virtual int Open()
        {
            Close();
            IntPtr h = NativeMethods.CreateFileW("\\\\.\\" + m_Info.strName, 0xC0000000, 3, IntPtr.Zero, 3, 0, IntPtr.Zero);
            if (h == INVALID_HANDLE_VALUE || h == IntPtr.Zero)
            {
                SetError(NativeMethods.GetLastError());
                return 0;
            }
            m_hDevice = h;
            return 1;
        }

        public virtual void Close()
        {
            if (m_hDevice != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(m_hDevice);
                m_hDevice = IntPtr.Zero;
            }
        }

        public int IsOpen()
        {
            return (m_hDevice != IntPtr.Zero) ? 1 : 0;
        }

        /// <summary>
        /// <para>Sends one driver request; returns 0 or the error, with the bytes returned</para>
        /// </summary>
        public uint DriverRequest(uint code, byte[] input, byte[] output, out uint bytesReturned)
        {
            bytesReturned = 0;
            if (m_hDevice == IntPtr.Zero)
            {
                SetError(ERROR_INVALID_HANDLE);
                return ERROR_INVALID_HANDLE;
            }
            if (0 == NativeMethods.DeviceIoControl(m_hDevice, code, input, (uint)(input == null ? 0 : input.Length), output, (uint)(output == null ? 0 : output.Length), out bytesReturned, IntPtr.Zero))
            {
                SetError(NativeMethods.GetLastError());
                return GetError();
            }
            return 0;
        }

        public uint SetVar(string name, byte[] data)
        {
            return SetRequest(IOCTL_SET_VAR, Encoding.ASCII.GetBytes(name + "\0"), data);
        }

        public uint GetVarUInt(string name, uint dwDefault)
        {
            byte[] data = GetVarBytes(name, 4);
            return (data != null && data.Length >= 4) ? BitConverter.ToUInt32(data, 0) : dwDefault;
        }

        public uint SetVarUInt(string name, uint value)
        {
            return SetVar(name, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// <para>Gets a named driver value of up to size bytes; null on failure</para>
        /// </summary>
        public byte[] GetVarBytes(string name, int size)
        {
            return RequestBytes(IOCTL_GET_VAR, Encoding.ASCII.GetBytes(name + "\0"), size);
        }

        /// <summary>
        /// A get request answered in up to size bytes; null on failure.
        /// </summary>
        private byte[] RequestBytes(uint code, byte[] input, int size)
        {
            byte[] output = new byte[size];
            uint returned;
            if (DriverRequest(code, input, output, out returned) != 0)
            {
                return null;
            }
            Array.Resize(ref output, (int)returned);
            return output;
        }

        /// <summary>
        /// A set request: the header naming what is set, then the data.
        /// </summary>
        private uint SetRequest(uint code, byte[] header, byte[] data)
        {
            byte[] input = new byte[header.Length + (data == null ? 0 : data.Length)];
            header.CopyTo(input, 0);
            if (data != null)
            {
                data.CopyTo(input, header.Length);
            }
            uint returned;
            return DriverRequest(code, input, null, out returned);
        }

        /// <summary>
        /// <para>Queries a 32 bit OID</para>
        /// </summary>
        public override unsafe uint QueryOid(uint oid, uint* pResults)
        {
            uint nbytes = sizeof(uint);
            return QueryOid(oid, (sbyte*)pResults, &nbytes);
        }

        /// <summary>
        /// <para>Queries an OID into pResults, which holds *nbytes; *nbytes is set to the bytes
        /// returned</para>
        /// </summary>
        public override unsafe uint QueryOid(uint Oid, sbyte* pResults, uint* nbytes)
        {
            byte[] output = new byte[*nbytes];
            uint returned;
            uint status = DriverRequest(IOCTL_QUERY_OID, BitConverter.GetBytes(Oid), output, out returned);
            if (status == 0)
            {
                Marshal.Copy(output, 0, (IntPtr)pResults, (int)returned);
            }
            *nbytes = returned;
            return status;
        }

        /// <summary>
        /// <para>Queries an OID of up to size bytes; null on failure</para>
        /// </summary>
        public byte[] QueryOidBytes(uint oid, int size)
        {
            return RequestBytes(IOCTL_QUERY_OID, BitConverter.GetBytes(oid), size);
        }

        public uint SetOid(uint oid, byte[] data)
        {
            return SetRequest(IOCTL_SET_OID, BitConverter.GetBytes(oid), data);
        }

        public uint SetOid(uint oid, uint data)
        {
            return SetOid(oid, BitConverter.GetBytes(data));
        }

        /// <summary>
        /// <para>Signal quality in percent: -100 dBm or less is 0, -50 dBm or more is 100</para>
        /// </summary>
        public static int SignalPercent(int rssi)
        {
            if (rssi <= -100)
            {
                return 0;
            }
            if (rssi >= -50)
            {
                return 100;
            }
            return 2 * (rssi + 100);
        }

        /// <summary>
        /// <para>Noise level in percent: -100 dBm or less is 0, -50 dBm or more is 100</para>
        /// </summary>
        public static int NoisePercent(sbyte noise)
        {
            return SignalPercent(noise);
        }

        protected override void Dispose(bool disposing)
        {
            Close();
            base.Dispose(disposing);
        }

        private static class NativeMethods
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr CreateFileW(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

            [DllImport("kernel32.dll")]
            public static extern int DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, byte[] lpInBuffer, uint nInBufferSize, [Out] byte[] lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned, IntPtr lpOverlapped);

            [DllImport("kernel32.dll")]
            public static extern uint GetLastError();

            [DllImport("kernel32.dll")]
            public static extern int CloseHandle(IntPtr hObject);
        }
    }
}
