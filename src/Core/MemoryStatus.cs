using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace Core
{
    /// <summary>
    /// Memory status and error helpers behind NativeMemory.
    /// </summary>
    internal static class MemoryStatus
    {
        /// <summary>
        /// Puts the total physical memory in bytes, read from /proc/meminfo, in the memory status
        /// block. Returns false when the total is not found.
        /// </summary>
        internal static bool Query(ref HdrMerge.NativeTypes.TimingBlock status)
        {
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                // Lines read "MemTotal:       16318436 kB".
                string[] parts = line.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2 && parts[0] == "MemTotal")
                {
                    status.TotalPhysicalMemory = ulong.Parse(parts[1]) * 1024UL;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Raises the last system error as the failure of the named call.
        /// </summary>
        internal static void ThrowLastError(string name)
        {
            throw new Win32Exception(Marshal.GetLastWin32Error(), name + " failed");
        }
    }
}
