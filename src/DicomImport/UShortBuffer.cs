/*
 * Holds Width × Height unsigned 16-bit values in one block from NativeMemory. The values are
 * addressed by flat index or by column and row in row-major order. No index is range-checked, and
 * the raw pointer can be handed to native code to read or fill.
 */
using System;
using System.Runtime.InteropServices;
using Core;

namespace DicomImport
{
	public class UShortBuffer : IDisposable
	{
		protected IntPtr nativeHandle;
		protected unsafe UInt16* pixelPointer;
		protected UInt64 byteLength;
		protected int Width;
		protected int Height;

		public unsafe UShortBuffer(int Width, int Height)
		{
			this.Width = Width;
			this.Height = Height;
			byteLength = (UInt64) (Width* Height*2);
			nativeHandle = NativeMemory.AllocateMemory(byteLength);
			pixelPointer = (UInt16*)nativeHandle.ToPointer();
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
		/// Frees the block once and zeroes the handle, so a repeat call does nothing. The pixel
		/// pointer is nulled as well.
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

		public unsafe UInt16 this[int arrayIndex]
		{
			get { return pixelPointer[arrayIndex]; }
			set { pixelPointer[arrayIndex] = value; }
		}

		public unsafe UInt16 this[UInt32 arrayIndex]
		{
			get { return pixelPointer[arrayIndex]; }
			set { pixelPointer[arrayIndex] = value; }
		}

		// Computationally intensive
		// x = col, y = row, width of picture must be width argument
		public unsafe UInt16 this[int x, int y]
		{
			// Uses row-major order: with Width 10, (x 3, y 2) maps to 3 + 2 × 10 = 23.
			get { return pixelPointer[x + (y * Width)]; }
			set { pixelPointer[x + (y * Width)] = value; }
		}

		public unsafe UInt16* GetPixelPointer()
		{
			return pixelPointer;
		}
	} // UShortBuffer
} // namespace
