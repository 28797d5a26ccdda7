/*
 * Declares opaque value types that only reserve the byte size of native C++ types, so managed code
 * can embed or pass them with the right layout. Each type has one private field and no members.
 * The StructLayout Size value, not the field, sets each type's total size.
 */
namespace ATL
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Size=8 equals the one long field, so each of the nine 8-byte cells has no padding and holds
    /// only raw bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct SlotHandle
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct CounterCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct TimestampCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct FlagCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct TokenCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct IndexCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct BufferCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct PointerCell
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [NativeCppClass]
    internal struct ValueCell
    {
        private long storage;
    }

    /// <summary>
    /// Size 0x16 makes this 22 bytes even though the field takes 2. UnsafeValueType marks the
    /// struct as a buffer that can overrun, so the runtime adds stack-overrun checks when it is a
    /// local.
    /// </summary>
    [UnsafeValueType, StructLayout(LayoutKind.Sequential, Size=0x16), NativeCppClass]
    internal struct _stdcallthunk
    {
        private short storage;
    }
}

namespace ATL.c
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 0x20 gives 32 bytes. Only the first 8 are covered by the field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x20), NativeCppClass]
    internal struct CComModuleHelper
    {
        private long storage;
    }
}

namespace ATL.d.__l2
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 0x10 gives 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
    internal struct keymap
    {
        private long storage;
    }
}

namespace ATL.e.__l2
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 0x10 gives 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
    internal struct typemap
    {
        private long storage;
    }
}

namespace ATL._ATL_SAFE_ALLOCA_IMPL
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
    internal struct SafeAllocHolder
    {
        private long storage;

        /// <summary>
        /// A nested type does not add to SafeAllocHolder's layout, so the holder stays at 8 bytes
        /// while this node is 16.
        /// </summary>
        [UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size=0x10)]
        internal struct CAtlSafeAllocBufferNode
        {
            private long storage;
        }
    }
}
