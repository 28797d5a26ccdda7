using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Module helpers of the native build: native memory, the tick count and the quit request that
/// the server program waits on.
/// </summary>
public static unsafe class Module1
{
    /// <summary>
    /// Set by PostQuitMessage; the host waits on it and exits with QuitCode.
    /// </summary>
    public static readonly ManualResetEvent QuitEvent = new ManualResetEvent(false);
    public static int QuitCode;

    /// <summary>
    /// Zeroed native block of the given size.
    /// </summary>
    public static void* AllocZeroed(ulong size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal((IntPtr)(long)size).ToPointer();
        for (ulong i = 0; i < size; ++i)
        {
            p[i] = 0;
        }
        return p;
    }

    public static void Free(void* p)
    {
        if (p != null)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    public static void delete(void* p)
    {
        Free(p);
    }

    public static uint GetTickCount()
    {
        return (uint)Environment.TickCount;
    }

    public static void PostQuitMessage(int nExitCode)
    {
        QuitCode = nExitCode;
        QuitEvent.Set();
    }
}
