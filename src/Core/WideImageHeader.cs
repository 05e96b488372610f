using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Core
{
    /// <summary>
    /// Same 48-byte layout as the 8-bit header, with 16-bit sample pointers. The 8-byte steps
    /// between pointer offsets hold 8-byte pointers.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    unsafe internal struct WideImageHeader
    {
        [FieldOffset(0)]
        public Int32 OffsetX;
        [FieldOffset(4)]
        public Int32 OffsetY;
        [FieldOffset(8)]
        public Int32 Width;
        [FieldOffset(12)]
        public Int32 Height;
        [FieldOffset(16)]
        public Double Weight;
        [FieldOffset(24)]
        public UInt16* Red;
        [FieldOffset(32)]
        public UInt16* Green;
        [FieldOffset(40)]
        public UInt16* Blue;
    }
}
