/*
 * Declares opaque value types whose only field is one long, so their byte sizes come from the
 * StructLayout Size values rather than from the fields.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
    namespace _ATL_SAFE_ALLOCA_IMPL
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        internal unsafe struct SafeAllocHeader
        {
            long storage;

            /// <summary>
            /// Size 16 pads this struct past its single 8-byte field, so it takes 16 bytes.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 16)]
            [UnsafeValueType]
            [NativeCppClass]
            internal struct CAtlSafeAllocBufferNode
            {
                long storage;
            }
        }
    }

}
