using System;

namespace Color
{
	/// <summary>
	/// Pixel memory of images held by HdrMerge.TiffWriter.
	/// </summary>
	internal static class MemoryUtil
	{
		/// <summary>
		/// The first byte of one scanline; row 0 is the bottom row of the picture.
		/// </summary>
		internal static IntPtr RowPointer(uint handle, int row)
		{
			return HdrMerge.TiffWriter.FreeImage_GetScanLine(HdrMerge.TiffWriter.Bitmap(handle), row);
		}
	}
}
