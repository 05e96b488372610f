/*
 * Two flags: the default, or marking color data as CMYK.
 */
namespace DicomImport
{
	public enum ColorSpaceFlags
	{
		FIICC_DEFAULT,
		FIICC_COLOR_IS_CMYK
	}
}
