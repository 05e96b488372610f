using System;
using System.Drawing;

namespace Color
{
    /// <summary>
    /// The alignment of bracketed photos and the two tone-mapping operators.
    /// </summary>
    static class FrameAligner
    {
        /// <summary>
        /// Values within this distance of the median are left out of the comparison, since
        /// noise flips them from one side to the other.
        /// </summary>
        private const int ExclusionRange = 4;

        /// <summary>
        /// A level is halved only while both halves keep at least this many pixels a side;
        /// smaller bitmaps hold too little to match.
        /// </summary>
        private const int SmallestSide = 8;

        /// <summary>
        /// Finds the shift of the second image against the first by median-threshold bitmaps
        /// over the given number of pyramid levels (the full size counts as one). The result
        /// holds the shift in X and Y, such that second[x, y] shows first[x + X, y + Y], and the
        /// image's size in Width and Height.
        /// </summary>
        internal static unsafe Rectangle Align(byte* first, byte* second, int levels, int width, int height)
        {
            byte[] reference = new byte[width * height];
            byte[] moved = new byte[width * height];
            for (int pixel = 0; pixel < width * height; pixel++)
            {
                reference[pixel] = first[pixel];
                moved[pixel] = second[pixel];
            }
            Point shift = FindShift(reference, moved, width, height, levels);
            return new Rectangle(shift.X, shift.Y, width, height);
        }

        /// <summary>
        /// Takes the shift found on the half-size level, doubles it, and tries it and its eight
        /// neighbours on this level, keeping the one whose bitmaps differ least.
        /// </summary>
        private static Point FindShift(byte[] first, byte[] second, int width, int height, int levels)
        {
            int shiftX = 0, shiftY = 0;
            if (levels > 1 && width / 2 >= SmallestSide && height / 2 >= SmallestSide)
            {
                Point coarse = FindShift(Halve(first, width, height), Halve(second, width, height), width / 2, height / 2, levels - 1);
                shiftX = coarse.X * 2;
                shiftY = coarse.Y * 2;
            }

            bool[] firstBits, firstKept, secondBits, secondKept;
            Threshold(first, out firstBits, out firstKept);
            Threshold(second, out secondBits, out secondKept);

            int bestX = shiftX, bestY = shiftY;
            double bestError = Difference(firstBits, firstKept, secondBits, secondKept, width, height, shiftX, shiftY);
            for (int dy = -1; dy <= 1; dy++)
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    if (dx == 0 && dy == 0)
                    {
                        continue;
                    }
                    double error = Difference(firstBits, firstKept, secondBits, secondKept, width, height, shiftX + dx, shiftY + dy);
                    if (error < bestError)
                    {
                        bestError = error;
                        bestX = shiftX + dx;
                        bestY = shiftY + dy;
                    }
                }
            }
            return new Point(bestX, bestY);
        }

        /// <summary>
        /// Each pixel of the half-size image is the mean of a 2 x 2 block.
        /// </summary>
        private static byte[] Halve(byte[] image, int width, int height)
        {
            int halfWidth = width / 2, halfHeight = height / 2;
            byte[] half = new byte[halfWidth * halfHeight];
            for (int y = 0; y < halfHeight; y++)
            {
                for (int x = 0; x < halfWidth; x++)
                {
                    int source = 2 * y * width + 2 * x;
                    half[y * halfWidth + x] = (byte)((image[source] + image[source + 1] + image[source + width] + image[source + width + 1] + 2) / 4);
                }
            }
            return half;
        }

        /// <summary>
        /// The bitmap of values above the median, and the bitmap of values far enough from it to
        /// count.
        /// </summary>
        private static void Threshold(byte[] image, out bool[] bits, out bool[] kept)
        {
            int[] histogram = new int[256];
            foreach (byte value in image)
            {
                histogram[value]++;
            }
            int median = 0, below = 0;
            while (median < 255 && below + histogram[median] < image.Length / 2)
            {
                below += histogram[median];
                median++;
            }
            bits = new bool[image.Length];
            kept = new bool[image.Length];
            for (int pixel = 0; pixel < image.Length; pixel++)
            {
                bits[pixel] = image[pixel] > median;
                kept[pixel] = Math.Abs(image[pixel] - median) > ExclusionRange;
            }
        }

        /// <summary>
        /// The share of the overlapping pixels, kept in both images, whose bits differ when
        /// second[x, y] is laid on first[x + shiftX, y + shiftY].
        /// </summary>
        private static double Difference(bool[] firstBits, bool[] firstKept, bool[] secondBits, bool[] secondKept, int width, int height, int shiftX, int shiftY)
        {
            int left = Math.Max(0, -shiftX), right = Math.Min(width, width - shiftX);
            int top = Math.Max(0, -shiftY), bottom = Math.Min(height, height - shiftY);
            if (right <= left || bottom <= top)
            {
                return double.MaxValue;
            }
            int errors = 0;
            for (int y = top; y < bottom; y++)
            {
                int secondPixel = y * width + left;
                int firstPixel = (y + shiftY) * width + left + shiftX;
                for (int x = left; x < right; x++, secondPixel++, firstPixel++)
                {
                    if (firstKept[firstPixel] && secondKept[secondPixel] && firstBits[firstPixel] != secondBits[secondPixel])
                    {
                        errors++;
                    }
                }
            }
            return (double)errors / ((right - left) * (bottom - top));
        }

        /// <summary>
        /// The key: where mid lies on the x scale of the tone curve below.
        /// </summary>
        private const double Key = 0.18;

        /// <summary>
        /// Tone-maps the luminance into the pixel plane as 0..255. Each value is put on the scale
        /// x = Key x (L / mid)^c, with c = gamma x (0.5 + contrastStrength), and compressed as
        /// x (1 + x / w^2) / (1 + x), w being maximum on that scale, so maximum shows white; the
        /// result is shown through the display gamma 2.2. A lower mid shows brighter, a lower
        /// contrast strength flatter. A mid pushed to or below zero by the brightness offset
        /// shows every value but black as white.
        /// </summary>
        internal static unsafe void ToneMapFtb(float* luminance, float* pixels, int width, int height, float maximum, float gamma, float mid, float contrastStrength)
        {
            double exponent = gamma * (0.5 + contrastStrength);
            // The white on the x scale; the curve is worked on L / maximum, so a white that is
            // out of range still gives 1.
            double white = mid > 0.0f ? Key * Math.Pow(maximum / mid, exponent) : double.PositiveInfinity;
            for (int pixel = 0; pixel < width * height; pixel++)
            {
                double value = luminance[pixel];
                if (value > 0.0)
                {
                    double ratio = Math.Pow(value / maximum, exponent);
                    double compressed = (ratio + ratio * ratio / white) / (1.0 / white + ratio);
                    pixels[pixel] = (float)(255.0 * Math.Pow(compressed, 1.0 / 2.2));
                }
                else
                {
                    pixels[pixel] = 0.0f;
                }
            }
        }

        /// <summary>
        /// The DR operator with fill light, done by the licensed outside engine, which checks
        /// the user name, serial number and licence file it is handed.
        /// </summary>
        internal static unsafe void ToneMapDr(string userName, string serialNumber, string licenseFile, float* luminance, float* pixels, int width, int height, float maximum, float gamma, float mid, float contrastStrength, float fillLight)
        {
            DrEngine.DrToneMapper.Run(userName, serialNumber, licenseFile, luminance, pixels, width, height, maximum, gamma, mid, contrastStrength, fillLight);
        }
    }
}
