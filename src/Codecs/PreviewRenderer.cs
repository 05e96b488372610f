using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Codecs
{
    /// <summary>
    /// Renders a tone-mapped image into its 24bpp preview, the 8-bit twin of
    /// ToneMapForm.Save48BitTiff.
    /// </summary>
    static class PreviewRenderer
    {
        /// <summary>
        /// Each tone-mapped level (0..255) is clamped to the black/white window and scaled to
        /// 0..256; each channel is that level times (channel / luminance)^gamma plus its balance,
        /// clamped to 0..255. The red plane goes to byte 0 of the pixel, green to byte 1 and blue
        /// to byte 2. With grey set, every channel is the level plus its balance.
        /// </summary>
        internal static unsafe void Render(float gamma, Bitmap preview, Imaging.ImageBuffer data, JpegTransforms.FloatImage pixels, bool grey, float black, float white, float r, float g, float b)
        {
            int width = data.Width;
            int height = data.Height;
            float range = white - black;
            lock (preview)
            {
                BitmapData bits = preview.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                try
                {
                    for (int row = 0; row < height; row++)
                    {
                        byte* pixel = (byte*)bits.Scan0 + row * bits.Stride;
                        for (int index = row * width; index < (row + 1) * width; index++)
                        {
                            double level = pixels[index];
                            if (level >= white)
                                level = 256.0;
                            else if (level <= black)
                                level = 0.0;
                            else
                                level = 256.0 * (level - black) / range;
                            if (grey)
                            {
                                *pixel++ = Clamp(level + r);
                                *pixel++ = Clamp(level + g);
                                *pixel++ = Clamp(level + b);
                            }
                            else
                            {
                                *pixel++ = Clamp(level * Math.Pow(data.RedPlane[index], gamma) + r);
                                *pixel++ = Clamp(level * Math.Pow(data.GreenPlane[index], gamma) + g);
                                *pixel++ = Clamp(level * Math.Pow(data.BluePlane[index], gamma) + b);
                            }
                        }
                    }
                }
                finally
                {
                    preview.UnlockBits(bits);
                }
            }
        }

        private static byte Clamp(double value)
        {
            if (value > 255.0)
                return 255;
            if (value < 0.0)
                return 0;
            return (byte)value;
        }
    }
}
