/*
 * Wraps unmanaged memory calls behind static helpers: querying total physical memory, allocating
 * and freeing pages, changing page access, and copying or zeroing raw ranges. AllocateMemory and
 * FreeMemory report each nonzero size to the garbage collector as memory pressure. A block must
 * therefore be freed with the same byteCount it was allocated with for that accounting to balance.
 * The pointer overloads do the work, and the IntPtr overloads only convert and forward.
 */
using System;
using System.Runtime.InteropServices;

namespace Core
{
    public static class NativeMemory
    {
        public static unsafe UInt64 GetTotalPhysicalMemory()
        {
            HdrMerge.NativeTypes.TimingBlock status;
            status = default(HdrMerge.NativeTypes.TimingBlock);
            // The struct's Length field is set to its own size before the query; the other fields
            // start zeroed.
            status.Length = (uint)sizeof(HdrMerge.NativeTypes.TimingBlock);
            bool success = Core.MemoryStatus.Query(ref status);
            if (!success)
            {
                // The failure path receives the name of the OS call for its message.
                Core.MemoryStatus.ThrowLastError("GlobalMemoryStatusEx");
            }
            return status.TotalPhysicalMemory;
        }

        public static nint AllocateMemory(ulong byteCount)
        {
            nint result = Imaging.MemoryPrimitives.Allocate(IntPtr.Zero, new UIntPtr(byteCount), 4096u, 4u);

            // A zero address means the allocation failed, and it is reported as
            // OutOfMemoryException before any pressure is added.
            if (result == IntPtr.Zero)
            {
                throw new OutOfMemoryException("VirtualAlloc returned a null pointer");
            }

            // A zero-byte request skips the pressure call, matching the same skip in FreeMemory.
            if (byteCount > 0UL)
            {
                GC.AddMemoryPressure((long)byteCount);
            }

            return result;
        }

        public static void FreeMemory(nint memory, ulong byteCount)
        {
            // The size passed to the call is zero. byteCount is used only to remove the GC
            // pressure that AllocateMemory added.
            bool success = Imaging.MemoryPrimitives.Free(memory, System.UIntPtr.Zero, 32768u);
            if (!success)
            {
                int error = Marshal.GetLastWin32Error();
                throw new InvalidOperationException("VirtualFree returned an error: " + error);
            }
            if (byteCount > 0UL)
            {
                GC.RemoveMemoryPressure((long)byteCount);
            }
        }

        public static void ProtectMemory(nint base_address, ulong memoryRegionLength, bool allowRead, bool allowWrite)
        {
            uint flag;
            uint unused;

            // Read-write, read-only and no-access each map to their own flag. Write without read
            // has no mapping and throws.
            if (allowRead && allowWrite != false)
            {
                flag = 4u;
            }
            else if (allowRead && !allowWrite)
            {
                flag = 2u;
            }
            else if (!allowRead && !allowWrite)
            {
                flag = 1u;
            }
            else
            {
                throw new InvalidOperationException("May not specify a page to be write-only");
            }

            Imaging.MemoryPrimitives.Protect(base_address, new System.UIntPtr(memoryRegionLength), flag, out unused);
        }

        public static unsafe void CopyMemory(System.IntPtr destination, System.IntPtr source, ulong length)
        {
            CopyMemory(destination.ToPointer(), source.ToPointer(), length);
        }

        public static unsafe void CopyMemory(void* destination, void* source, ulong length)
        {
            // In a 32-bit process, new UIntPtr(ulong) throws OverflowException for lengths above
            // uint.MaxValue.
            Imaging.MemoryPrimitives.Copy(destination, source, new System.UIntPtr(length));
        }

        public static unsafe void ZeroMemory(System.IntPtr destination, ulong length)
        {
            ZeroMemory(destination.ToPointer(), length);
        }

        public static unsafe void ZeroMemory(void* destination, ulong length)
        {
            Imaging.MemoryPrimitives.Fill(destination, 0, new System.UIntPtr(length));
        }
    }
}
