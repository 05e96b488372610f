/*
 * Abstract contract for an image format: read a header, read pixels from a stream given width,
 * height and offset, and write an image to a stream.
 */
namespace Codecs
{
	internal abstract class ImageCodec
	{
		internal abstract Imaging.IndexTriple ReadHeader(System.IO.Stream stream, DicomImport.ImageSession session);
		internal abstract Imaging.ImageBuffer ReadPixels(int width, int height, int offset, System.IO.Stream stream, string path, DicomImport.ImageSession session);
		internal abstract int WriteImage(Imaging.ImageBuffer image, System.IO.Stream stream, string path, DicomImport.ImageSession session);
	}
}
