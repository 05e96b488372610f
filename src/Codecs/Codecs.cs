/*
 * Two int-backed enums giving each named option a fixed value.
 */
namespace Codecs
{
    public enum ToneMappingOperator: int
    {
        FITMO_DRAGO03 = 0,
        FITMO_REINHARD05 = 1,
        FITMO_FATTAL02 = 2
    }

    public enum DitherMethod: int
    {
        FID_FS = 0,
        FID_BAYER4x4 = 1,
        FID_BAYER8x8 = 2,
        FID_CLUSTER6x6 = 3,
        FID_CLUSTER8x8 = 4,
        FID_CLUSTER16x16 = 5,
        /// <summary>
        /// Numbered 6, after the cluster entries, not beside the other Bayer sizes.
        /// </summary>
        FID_BAYER16x16 = 6
    }
}
