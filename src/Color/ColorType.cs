/*
 * One int-backed enum numbering six color types from 0 to 5.
 */
namespace Color
{
    public enum ColorType: int
    {
        FIC_MINISWHITE = 0,
        FIC_MINISBLACK = 1,
        FIC_RGB = 2,
        FIC_PALETTE = 3,
        FIC_RGBALPHA = 4,
        FIC_CMYK = 5
    }
}
