using System;
using System.Runtime.InteropServices;

namespace Imaging
{
    /// <summary>
    /// Memory primitives behind NativeMemory: allocate zeroed, free, protect, copy and fill.
    /// Blocks come from the process heap (Marshal.AllocHGlobal); fill and protection go to
    /// libc's memset and mprotect.
    /// </summary>
    internal static class MemoryPrimitives
    {
        /// <summary>
        /// Allocates byteCount zeroed bytes. The address, allocation type and protection are
        /// those of a committed read-write block; the heap gives nothing else.
        /// </summary>
        internal static unsafe IntPtr Allocate(IntPtr address, UIntPtr byteCount, uint allocationType, uint protection)
        {
            IntPtr result = Marshal.AllocHGlobal(new IntPtr((long)byteCount.ToUInt64()));
            Fill(result.ToPointer(), 0, byteCount);
            return result;
        }

        /// <summary>
        /// Frees the whole block that starts at memory, whatever byteCount says.
        /// </summary>
        internal static bool Free(IntPtr memory, UIntPtr byteCount, uint freeType)
        {
            Marshal.FreeHGlobal(memory);
            return true;
        }

        /// <summary>
        /// Sets the protection of every page holding a byte of the range: 4 read-write, 2
        /// read-only, 1 no access. The old protection is not known here and is given as 0.
        /// </summary>
        internal static bool Protect(IntPtr address, UIntPtr length, uint protection, out uint oldProtection)
        {
            oldProtection = 0u;
            long pageSize = Environment.SystemPageSize;
            long start = address.ToInt64() & ~(pageSize - 1);
            long end = address.ToInt64() + (long)length.ToUInt64();
            int flags = protection == 4u ? ProtRead | ProtWrite : (protection == 2u ? ProtRead : ProtNone);
            return mprotect(new IntPtr(start), new UIntPtr((ulong)(end - start)), flags) == 0;
        }

        internal static unsafe void Copy(void* destination, void* source, UIntPtr length)
        {
            Buffer.MemoryCopy(source, destination, length.ToUInt64(), length.ToUInt64());
        }

        internal static unsafe void Fill(void* destination, byte fill, UIntPtr length)
        {
            memset(new IntPtr(destination), fill, length);
        }

        private const int ProtNone = 0;

        private const int ProtRead = 1;

        private const int ProtWrite = 2;

        [DllImport("libc")]
        private static extern IntPtr memset(IntPtr destination, int fill, UIntPtr length);

        [DllImport("libc", SetLastError = true)]
        private static extern int mprotect(IntPtr address, UIntPtr length, int protection);
    }
}
