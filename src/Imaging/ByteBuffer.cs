/*
 * Holds Width × Height bytes, one per pixel, in one block from NativeMemory. It offers flat,
 * unsigned and column/row indexers with no range checks. Width and Height are public fields, and
 * the column/row indexer reads Width on every access.
 */
using System;
using System.Runtime.InteropServices;
using Core;

namespace Imaging
{
	public class ByteBuffer : IDisposable
	{
		protected IntPtr nativeHandle;
		protected unsafe byte* pixelPointer;
		protected UInt64 byteLength;
		public int Width;
		public int Height;

		public unsafe ByteBuffer(int Width, int Height)
		{
			this.Width = Width;
			this.Height = Height;
			// The byte count equals the pixel count: 640 × 480 gives 307,200 bytes.
			byteLength = (UInt64) (Width* Height);
			nativeHandle = NativeMemory.AllocateMemory(byteLength);
			pixelPointer = (byte*)nativeHandle.ToPointer();
		}

		public int GetWidth()
		{
			 return Width ;
		}

		public int GetHeight()
		{
			 return Height;
		}

		public int GetCount()
		{
			 return Width * Height ;
		}

		/// <summary>
		/// A second call does nothing because the handle is zeroed after the free.
		/// </summary>
		public unsafe void Dispose()
		{
			if (nativeHandle != IntPtr.Zero)
			{
				NativeMemory.FreeMemory(nativeHandle, byteLength);
				nativeHandle = IntPtr.Zero;
				pixelPointer = null;
			}
		}

		public unsafe byte this[int arrayIndex]
		{
			get { return pixelPointer[arrayIndex]; }
			set { pixelPointer[arrayIndex] = value; }
		}

		public unsafe byte this[UInt32 arrayIndex]
		{
			get { return pixelPointer[(int)arrayIndex]; }
			set { pixelPointer[(int)arrayIndex] = value; }
		}

		public unsafe byte this[int x, int y]
		{
			get { return pixelPointer[x + (y * Width)]; }
			set { pixelPointer[x + (y * Width)] = value; }
		}

		public unsafe byte* GetPixelPointer()
		{
			return pixelPointer;
		}
	} // 8 bit array
} // namespace
