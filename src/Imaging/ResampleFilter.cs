/*
 * Lists the six interpolation filters available for resampling an image.
 */
namespace Imaging
{
	public enum ResampleFilter
	{
		FILTER_BOX,
		FILTER_BICUBIC,
		FILTER_BILINEAR,
		FILTER_BSPLINE,
		FILTER_CATMULLROM,
		FILTER_LANCZOS3
	}
}
