using System;
using System.Runtime.InteropServices;

namespace HdrMerge
{
    /// <summary>
    /// Declares value layouts for exchange with unmanaged code. Structs without a StructLayout
    /// attribute get sequential layout by default, and the attributes on the rest fix packing,
    /// character width and string marshaling. Fields of type IntPtr, UIntPtr or pointer type take
    /// the native pointer size, so struct sizes that include them differ between 32- and 64-bit
    /// processes. Only HeaderWrapper and FileInfoBlock hold code: one does pointer arithmetic over
    /// a header, the other reports a marshaled size.
    /// </summary>
    static class NativeTypes
    {
        /// <summary>
        /// Two Int32 fields with no padding, 8 bytes in all.
        /// </summary>
        internal struct IntPair
        {
            internal Int32 First;
            internal Int32 Second;
        }


        /// <summary>
        /// 16-byte Guid followed by a UInt32, 20 bytes with 4-byte packing.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct GuidEntry
        {
            public Guid Identifier;
            public UInt32 Index;
        }

        /// <summary>
        /// The two UInt16 fields share 4 bytes before Size; the pointer-sized fields that follow
        /// make the overall size depend on the process bitness.
        /// </summary>
        internal struct BitmapHeader
        {
            public UInt16 Version;
            public UInt16 Depth;

            public UInt32 Size;
            public IntPtr Data;
            public IntPtr Palette;

            public UIntPtr Stride;
            public UInt32 Width;
            public UInt32 Height;
            public UInt32 Planes;
            public UInt16 Bits;
            public UInt16 Compression;
        }

        internal struct Cursor
        {
            internal UIntPtr Position;
            internal UInt32 Count;
            internal IntPtr Pointer;
        }

        /// <summary>
        /// A class rather than a struct, so with sequential layout it marshals by reference, as a
        /// pointer to these fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class ParamBlock
        {
            internal Int32 Width;
            internal Int32 Height;
            internal Int32 Left;
            internal Int32 Top;
            internal Int32 Depth;
            internal Byte Red;
            internal Byte Green;
            internal Byte Blue;
            internal Byte Alpha;
            internal Byte Gamma;
            internal Byte Quality;
            internal Byte Priority;
            internal Byte Flags;
            /// <summary>
            /// Marshaled inline as a fixed 32-character Unicode buffer, 64 bytes; longer text is
            /// truncated to fit with a terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            internal String Title = String.Empty;
        }

        /// <summary>
        /// Four bytes in field order Red, Green, Blue, Alpha.
        /// </summary>
        internal struct ColorBytes
        {
            internal byte Red;
            internal byte Green;
            internal byte Blue;
            internal byte Alpha;
        }

        /// <summary>
        /// Both members are embedded by value: the 40-byte DisplayMode followed by 4 colour bytes.
        /// </summary>
        internal struct CompositeEntry
        {
            internal DisplayMode Primary;
            internal ColorBytes Color;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SystemRecord
        {
            public IntPtr Handle;
            public global::Color.NativeTypes.NativeToken Token;
            public UInt64 Id;

            /// <summary>
            /// Each FILETIME is two 32-bit halves, 8 bytes.
            /// </summary>
            public System.Runtime.InteropServices.ComTypes.FILETIME CreatedTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME AccessedTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME WrittenTime;


            public UInt32 Attributes;
            public UInt32 Sequence;
            public Guid Identifier;
            public UInt32 Reserved;
            public UInt32 Extra;
        };

        /// <summary>
        /// CharSet.Auto resolves to Unicode on Windows; the LPWStr fields are marshaled as pointers
        /// to UTF-16 strings, not as inline text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 4)]
        internal struct ShellInfo
        {
            public global::Color.NativeTypes.ShellContext Context;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Path;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Name;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Description;
            public Guid ClassId;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Author;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Company;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Release;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Copyright;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Product;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Notes;
            public UInt32 Flags;
            public global::Color.NativeTypes.ShellOwner Owner;
            public Guid TypeId;
        }

        /// <summary>
        /// Each member is marshaled as a pointer to a UTF-16 string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 4)]
        internal struct StringPair
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public String First;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String Second;
        }



        /// <summary>
        /// Two UInt32 fields followed by seven UInt64 fields, 64 bytes with no padding, since the
        /// first UInt64 already sits at offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct TimingBlock
        {
            internal UInt32 Length;
            internal UInt32 Slot;
            internal UInt64 TotalPhysicalMemory;
            internal UInt64 End;
            internal UInt64 Elapsed;
            internal UInt64 Delta;
            internal UInt64 Min;
            internal UInt64 Max;
            internal UInt64 Average;
        }

        internal struct ShortRecord
        {
            internal Int32 Code;
            internal UInt32 Length;
            internal Int16 Index;
            /// <summary>
            /// A void* field makes the struct usable only in unsafe code.
            /// </summary>
            internal unsafe void* Buffer;
        }


        internal struct MemoryRange
        {
            internal UIntPtr Start;
            internal UIntPtr End;
            internal UInt32 Size;
            internal UInt32 Protection;
            internal IntPtr Base;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct FlagRecord
        {
            /// <summary>
            /// A bool field in a marshaled struct defaults to a 4-byte Win32 BOOL.
            /// </summary>
            internal bool IsEnabled;
            internal IntPtr First;
            internal IntPtr Second;
            internal IntPtr Third;
        }

        internal struct GuidRecord
        {
            public UInt32 Kind;
            public Guid Identifier;
            public UInt32 Version;
            public UIntPtr Extra;
        }

        internal struct RegionHeader
        {
            internal UInt32 X;
            internal UInt32 Y;
            internal UInt32 Width;
            internal UInt32 Height;
            /// <summary>
            /// Four UInt32 fields plus the 16-byte IntQuad make this 32 bytes.
            /// </summary>
            internal IntQuad Bounds;
        }

        internal struct ProcessInfo
        {
            internal UInt32 ProcessId;
            internal UInt32 ThreadId;
            internal IntPtr Handle;
            /// <summary>
            /// LPTStr strings are marshaled as pointers whose character width depends on the
            /// platform.
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            internal String CommandLine;
            [MarshalAs(UnmanagedType.LPTStr)]
            internal String Directory;
            [MarshalAs(UnmanagedType.LPTStr)]
            internal String Environment;
            [MarshalAs(UnmanagedType.LPTStr)]
            internal String Desktop;
            internal Int32 ShowWindow;
            internal IntPtr StdInput;
            internal IntPtr StdOutput;
            [MarshalAs(UnmanagedType.LPTStr)]
            internal String Title;
            internal IntPtr StdError;
            internal UInt32 CreationFlags;
            internal IntPtr Token;
            internal IntPtr Thread;
        }

        /// <summary>
        /// Eleven fields totalling 40 bytes, with the two UInt16 fields packed together.
        /// </summary>
        internal struct DisplayMode
        {
            internal UInt32 Flags;
            internal Int32 Width;
            internal Int32 Height;
            internal UInt16 BitsPerPixel;
            internal UInt16 Orientation;
            internal UInt32 Frequency;
            internal UInt32 Scale;
            internal Int32 OffsetX;
            internal Int32 OffsetY;
            internal UInt32 Depth;
            internal UInt32 Rotation;
        }

        internal struct BufferInfo
        {
            internal unsafe void* Data;
            internal unsafe void* Cursor;
            internal UInt32 Length;
            internal UIntPtr Capacity;
            internal UInt32 Offset;
            internal UInt32 Stride;

            internal UInt32 Count;
        }

        internal struct TagValue
        {
            internal UInt32 Tag;
            internal UInt32 Size;
            internal Int32 Value;
        }



        /// <summary>
        /// Four Int32 edges, 16 bytes.
        /// </summary>
        internal struct IntQuad
        {
            internal Int32 Left;
            internal Int32 Top;
            internal Int32 Right;
            internal Int32 Bottom;
        }

        internal struct Descriptor
        {
            internal UInt32 Id;
            internal IntPtr Handle;
            internal IntPtr Address;
            internal UInt32 Flags;
            internal UInt32 Size;
            internal UInt32 Count;
            internal unsafe void* Pointer;
            internal UInt32 Offset;
            internal IntPtr Parent;
            internal IntPtr Child;
            internal UInt32 Index;
            internal UInt32 Level;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct TextRecord
        {
            internal UInt32 Length;
            /// <summary>
            /// Raw character pointer; the text is not marshaled as a managed string.
            /// </summary>
            internal unsafe char* Text;
            internal IntPtr Cookie;
        }




        internal struct HeaderWrapper
        {
            internal RegionHeader Header;

            /// <summary>
            /// Treats the memory right after the 32-byte RegionHeader as IntQuad data, so the
            /// payload starts at wrapper + 32.
            /// </summary>
            internal static unsafe IntQuad* GetPayloadPointer(HeaderWrapper* wrapper)
            {
                return (IntQuad*)(((byte*)wrapper) + sizeof(RegionHeader));
            }
        }




        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct FileInfoBlock
        {
            public UInt32 Flags;
            public UInt32 Length;
            public UInt32 Offset;
            public UInt32 Stride;
            public UInt32 Count;
            /// <summary>
            /// Inline 128-character Unicode buffer, 256 bytes of the block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public String Label;
            public UInt16 Major;
            public UInt16 Minor;
            public UInt16 Patch;
            public Byte Kind;
            public Byte Mode;


            /// <summary>
            /// Returns the marshaled size: 20 bytes of UInt32 fields, 256 for Label, 6 for the
            /// UInt16 fields and 2 bytes, giving 284.
            /// </summary>
            public static Int32 GetSize()
            {
                return Marshal.SizeOf(typeof(FileInfoBlock));
            }
        }
    }
}
