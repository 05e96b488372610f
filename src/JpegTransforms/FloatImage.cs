/*
 * Holds a Width × Height grid of floats, by default in native memory. The indexers and
 * AllocateBuffer are virtual, so a subclass can keep the pixels elsewhere. The constructor stores
 * the size and then calls AllocateBuffer, so an override already sees Width and Height but runs
 * before the subclass constructor body.
 */
using System;
using System.Runtime.InteropServices;
using Core;

namespace JpegTransforms
{
	public class FloatImage : IDisposable
	{
		protected IntPtr nativeHandle;
		protected unsafe float* pixelPointer;
		protected UInt64 byteLength;
		protected int Width;
		protected int Height;

		protected virtual unsafe void AllocateBuffer()
		{
			// Multiplying in UInt64 keeps large sizes from overflowing int: 40,000 × 40,000 × 4 is
			// 6.4 billion bytes.
			byteLength = (UInt64) Width * (UInt64) Height * 4;
			nativeHandle = NativeMemory.AllocateMemory(byteLength);
			pixelPointer = (float*)nativeHandle.ToPointer();
		}

		public FloatImage(int Width, int Height)
		{
			this.Width = Width;
			this.Height = Height;
			// there's a virtual functions calls within construction here!
			this.AllocateBuffer();
		}

		
		internal int GetWidth()
		{
			 return Width ;
		}

		internal int GetHeight()
		{
			 return Height;
		}

		internal int GetPixelCount()
		{
			 return Width * Height ;
		}

		public void Dispose()
		{
			if (nativeHandle != IntPtr.Zero) NativeMemory.FreeMemory(nativeHandle, byteLength);
		}

		public virtual unsafe float this[int arrayIndex]
		{
			get { return pixelPointer[arrayIndex]; }
			set { pixelPointer[arrayIndex] = value; }
		}

		public virtual unsafe float this[UInt32 arrayIndex]
		{
			get { return pixelPointer[arrayIndex]; }
			set { pixelPointer[arrayIndex] = value; }
		}

		public virtual unsafe float this[int x, int y]
		{
			get { return pixelPointer[x + (y * Width)]; }
			set { pixelPointer[x + (y * Width)] = value; }
		}

		public unsafe float* GetPixelPointer()
		{
			return pixelPointer;
		}
	} // FloatImage
} // namespace
