using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Imaging2
{
    /// <summary>
    /// Offsets 24, 32 and 40 step by 8, so each pointer field holds an 8-byte pointer of a
    /// 64-bit process; Size 48.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    unsafe internal struct ImageHeader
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
        public Byte* Red;
        [FieldOffset(32)]
        public Byte* Green;
        [FieldOffset(40)]
        public Byte* Blue;
    }

    /// <summary>
    /// Shared static state: the current preview and its context, null until set.
    /// </summary>
    static public class ImageState
    {
        static public Image Preview = null;
        static public DicomImport.ImageContext Context = null;
    }
}
