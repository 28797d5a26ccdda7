/*
 * Declares ten value types that each take exactly 8 bytes and are marked NativeCppClass, so
 * managed code can hold or embed an 8-byte native block without seeing its fields. Each type keeps
 * one private long that only reserves space.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
    /// <summary>
    /// Sequential layout with Size = 8 fixes the type at 8 bytes. Every type below repeats this
    /// pattern, so all ten have the same size and differ only by name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockA
    {
        /// <summary>
        /// The field only reserves space; nothing reads it, and the Size attribute, not the field
        /// type, decides the layout.
        /// </summary>
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockB
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockC
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockD
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockE
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockF
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockG
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockH
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockI
    {
        long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeBlockJ
    {
        long storage;
    }
}
