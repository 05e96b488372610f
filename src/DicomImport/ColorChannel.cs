/*
 * Lists ten channel selectors, from whole RGB to real, imaginary, magnitude and phase.
 */
namespace DicomImport
{
	public enum ColorChannel
	{
		FICC_RGB,
		FICC_RED,
		FICC_GREEN,
		FICC_BLUE,
		FICC_ALPHA,
		FICC_BLACK,
		FICC_REAL,
		FICC_IMAG,
		FICC_MAG,
		FICC_PHASE
	}
}
