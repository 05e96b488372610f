using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace Core
{
    /// <summary>
    /// Memory status and error helpers behind NativeMemory.
    /// </summary>
    internal static class A
    {
        /// <summary>
        /// Fills the memory status block from /proc/meminfo: Start is the total physical memory
        /// in bytes, End the available physical memory, Slot the percentage in use. Returns
        /// false when the total is not found.
        /// </summary>
        internal static bool ow(ref HdrMerge.NativeTypes.TimingBlock status)
        {
            ulong total = 0UL;
            ulong available = 0UL;
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                // Lines read "MemTotal:       16318436 kB".
                string[] parts = line.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                {
                    continue;
                }
                if (parts[0] == "MemTotal")
                {
                    total = ulong.Parse(parts[1]) * 1024UL;
                }
                else if (parts[0] == "MemAvailable")
                {
                    available = ulong.Parse(parts[1]) * 1024UL;
                }
            }
            if (total == 0UL)
            {
                return false;
            }
            status.Start = total;
            status.End = available;
            status.Slot = (uint)(100UL - available * 100UL / total);
            return true;
        }

        /// <summary>
        /// Raises the last system error as the failure of the named call.
        /// </summary>
        internal static void ow(string name)
        {
            throw new Win32Exception(Marshal.GetLastWin32Error(), name + " failed");
        }
    }
}
