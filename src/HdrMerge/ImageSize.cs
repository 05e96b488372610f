/*
 * Mutable unsigned width and height pair; both start at zero.
 */
using System.Windows.Forms;

namespace HdrMerge {
	internal class ImageSize
	{
		internal uint Width;

		internal uint Height;
	}
}
