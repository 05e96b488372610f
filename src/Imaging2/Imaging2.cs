using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Imaging2
{
    /// <summary>
    /// Offsets 24, 28 and 32 step by 4, so the pointer fields fit only 4-byte pointers, as in a
    /// 32-bit process; bytes 36 to 39 pad to Size 40.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 40)]
    unsafe internal struct ImageHeader
    {
        [FieldOffset(0)]
        public Int32 Format;
        [FieldOffset(4)]
        public Int32 Width;
        [FieldOffset(8)]
        public Int32 Height;
        [FieldOffset(12)]
        public Int32 Pitch;
        [FieldOffset(16)]
        public Double Scale;
        [FieldOffset(24)]
        public Byte* Buffer;
        [FieldOffset(28)]
        public Byte* Palette;
        [FieldOffset(32)]
        public Byte* Mask;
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
