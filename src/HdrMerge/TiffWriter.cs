using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace HdrMerge
{
	/// <summary>
	/// The project's wrapper of the FreeImage library: loads TIFF and EXR files, creates and
	/// saves 48-bit RGB TIFF images. Callers hold a 32-bit handle; the table maps it to the
	/// library's bitmap pointer, which is 64-bit on this host. Handle 0 stands for no image, and
	/// the library answers 0 or null for it. Scanlines are stored bottom-up, samples in R, G, B
	/// order.
	/// </summary>
	internal static class TiffWriter
	{
		private const int FIF_UNKNOWN = -1;
		private const int FIF_TIFF = 18;

		private static readonly Dictionary<uint, IntPtr> bitmaps = new Dictionary<uint, IntPtr>();
		private static uint lastHandle;

		[DllImport("FreeImage")]
		private static extern int FreeImage_GetFileType(string fileName, int size);

		[DllImport("FreeImage")]
		private static extern int FreeImage_GetFIFFromFilename(string fileName);

		[DllImport("FreeImage")]
		private static extern IntPtr FreeImage_Load(int format, string fileName, int flags);

		[DllImport("FreeImage")]
		private static extern int FreeImage_Save(int format, IntPtr bitmap, string fileName, int flags);

		[DllImport("FreeImage")]
		private static extern IntPtr FreeImage_AllocateT(int type, int width, int height, int bpp, uint redMask, uint greenMask, uint blueMask);

		[DllImport("FreeImage")]
		private static extern void FreeImage_Unload(IntPtr bitmap);

		[DllImport("FreeImage")]
		private static extern uint FreeImage_GetWidth(IntPtr bitmap);

		[DllImport("FreeImage")]
		private static extern uint FreeImage_GetHeight(IntPtr bitmap);

		[DllImport("FreeImage")]
		private static extern uint FreeImage_GetBPP(IntPtr bitmap);

		[DllImport("FreeImage")]
		private static extern uint FreeImage_GetPitch(IntPtr bitmap);

		[DllImport("FreeImage")]
		private static extern IntPtr FreeImage_GetBits(IntPtr bitmap);

		[DllImport("FreeImage")]
		internal static extern IntPtr FreeImage_GetScanLine(IntPtr bitmap, int scanline);

		/// <summary>
		/// Enters a loaded bitmap in the table; a null bitmap gets handle 0.
		/// </summary>
		private static uint Register(IntPtr bitmap)
		{
			if (bitmap == IntPtr.Zero)
			{
				return 0;
			}
			lock (bitmaps)
			{
				do
				{
					++lastHandle;
				}
				while (lastHandle == 0 || bitmaps.ContainsKey(lastHandle));
				bitmaps.Add(lastHandle, bitmap);
				return lastHandle;
			}
		}

		internal static IntPtr Bitmap(uint handle)
		{
			IntPtr bitmap;
			lock (bitmaps)
			{
				bitmaps.TryGetValue(handle, out bitmap);
			}
			return bitmap;
		}

		/// <summary>
		/// Opens a TIFF file; 0 when it cannot be read.
		/// </summary>
		internal static uint OpenImage(string fileName)
		{
			return Register(FreeImage_Load(FIF_TIFF, fileName, 0));
		}

		/// <summary>
		/// Opens a file of any format the library reads, found from its content or else its
		/// name; 0 when it cannot be read.
		/// </summary>
		internal static uint Load(string fileName)
		{
			int format = FreeImage_GetFileType(fileName, 0);
			if (format == FIF_UNKNOWN)
			{
				format = FreeImage_GetFIFFromFilename(fileName);
			}
			if (format == FIF_UNKNOWN)
			{
				return 0;
			}
			return Register(FreeImage_Load(format, fileName, 0));
		}

		/// <summary>
		/// A 48-bit image, three 16-bit samples per pixel.
		/// </summary>
		internal static uint Create(int width, int height)
		{
			return Register(FreeImage_AllocateT((int)Imaging.ImageType.FIT_RGB16, width, height, 48, 0, 0, 0));
		}

		internal static void Save(string fileName, uint handle)
		{
			if (FreeImage_Save(FIF_TIFF, Bitmap(handle), fileName, 0) == 0)
			{
				throw new Exception("cannot save TIFF file " + fileName);
			}
		}

		internal static uint GetWidth(uint handle)
		{
			return FreeImage_GetWidth(Bitmap(handle));
		}

		internal static uint GetHeight(uint handle)
		{
			return FreeImage_GetHeight(Bitmap(handle));
		}

		internal static uint GetBPP(uint handle)
		{
			return FreeImage_GetBPP(Bitmap(handle));
		}

		/// <summary>
		/// The bytes from one scanline to the next, padding included.
		/// </summary>
		internal static uint GetScanlineSize(uint handle)
		{
			return FreeImage_GetPitch(Bitmap(handle));
		}

		/// <summary>
		/// The first byte of the bottom scanline; the pointer is valid until the image is freed.
		/// </summary>
		internal static IntPtr GetBits(uint handle)
		{
			return FreeImage_GetBits(Bitmap(handle));
		}

		internal static void Unload(uint handle)
		{
			IntPtr bitmap;
			lock (bitmaps)
			{
				if (!bitmaps.TryGetValue(handle, out bitmap))
				{
					return;
				}
				bitmaps.Remove(handle);
			}
			FreeImage_Unload(bitmap);
		}

		internal static void CloseImage(uint handle)
		{
			Unload(handle);
		}

		internal static void Free(uint handle)
		{
			Unload(handle);
		}
	}
}
