using System;

namespace Metadata
{
    /// <summary>
    /// The merge of 16-bit photos into radiance planes and the range step every HDR image passes
    /// before tone mapping. Planes are stored as channel / luminance with the luminance in the
    /// alpha plane, as RadianceCodec stores them.
    /// </summary>
    static class HdrMerger
    {
        /// <summary>
        /// The weight of a 16-bit sample: rises from 0 at black to the middle and falls back to 0
        /// at 65535, so near-black noise and blown-out values count little or not at all.
        /// </summary>
        private static double SampleWeight(UInt16 value)
        {
            return value < 32768 ? value : 65535 - value;
        }

        /// <summary>
        /// Stores one pixel's radiance: the channels divided by the luminance, the luminance in
        /// the alpha plane, and the luminance bounds updated. Black stores Epsilon everywhere, as
        /// the loaders do.
        /// </summary>
        internal static unsafe void StorePixel(int pixel, double red, double green, double blue, float* redPlane, float* greenPlane, float* bluePlane, float* luminancePlane, ref float minimum, ref float maximum)
        {
            double luminance = 0.114 * red + 0.587 * green + 0.299 * blue;
            if (luminance != 0.0)
            {
                double inverse = 1.0 / luminance;
                redPlane[pixel] = (float)(red * inverse);
                greenPlane[pixel] = (float)(green * inverse);
                bluePlane[pixel] = (float)(blue * inverse);
                luminancePlane[pixel] = (float)luminance;
                if ((float)luminance > maximum)
                {
                    maximum = (float)luminance;
                }
                if ((float)luminance < minimum)
                {
                    minimum = (float)luminance;
                }
            }
            else
            {
                redPlane[pixel] = HdrMerge.Tolerances.Epsilon;
                greenPlane[pixel] = HdrMerge.Tolerances.Epsilon;
                bluePlane[pixel] = HdrMerge.Tolerances.Epsilon;
                luminancePlane[pixel] = HdrMerge.Tolerances.Epsilon;
                if (HdrMerge.Tolerances.Epsilon < minimum)
                {
                    minimum = HdrMerge.Tolerances.Epsilon;
                }
            }
        }

        /// <summary>
        /// Adds one photo's sample to a channel's weighted sum, its total weight and its largest
        /// radiance.
        /// </summary>
        internal static void AddSample(double weight, double radiance, ref double sum, ref double weightSum, ref double largest)
        {
            sum += weight * radiance;
            weightSum += weight;
            if (radiance > largest) largest = radiance;
        }

        /// <summary>
        /// Each output pixel of the width x height crop is the weighted mean over the photos of
        /// value x Weight. A header gives the crop's offset in the photo and the photo's size.
        /// Where every photo is black or blown out in a channel, the largest value x Weight stands
        /// in.
        /// </summary>
        internal static unsafe void Merge16BitPhotos(float* minimum, float* maximum, int width, int height, int count, Core.WideImageHeader* headers, float* red, float* green, float* blue, float* luminance)
        {
            float lowest = float.MaxValue;
            float highest = float.MinValue;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    double redSum = 0.0, greenSum = 0.0, blueSum = 0.0;
                    double redWeight = 0.0, greenWeight = 0.0, blueWeight = 0.0;
                    double redLargest = 0.0, greenLargest = 0.0, blueLargest = 0.0;
                    for (int photo = 0; photo < count; photo++)
                    {
                        Core.WideImageHeader* header = headers + photo;
                        int offset = (y + header->OffsetY) * header->Width + x + header->OffsetX;
                        AddSample(SampleWeight(header->Red[offset]), header->Red[offset] * header->Weight, ref redSum, ref redWeight, ref redLargest);
                        AddSample(SampleWeight(header->Green[offset]), header->Green[offset] * header->Weight, ref greenSum, ref greenWeight, ref greenLargest);
                        AddSample(SampleWeight(header->Blue[offset]), header->Blue[offset] * header->Weight, ref blueSum, ref blueWeight, ref blueLargest);
                    }
                    StorePixel(y * width + x,
                        redWeight > 0.0 ? redSum / redWeight : redLargest,
                        greenWeight > 0.0 ? greenSum / greenWeight : greenLargest,
                        blueWeight > 0.0 ? blueSum / blueWeight : blueLargest,
                        red, green, blue, luminance, ref lowest, ref highest);
                }
            }
            *minimum = lowest;
            *maximum = highest;
        }

        /// <summary>
        /// One photo's radiance is its value x scale in every channel.
        /// </summary>
        internal static unsafe void CreateHdrFromOne16BitPhoto(float* minimum, float* maximum, float scale, int width, int height, UInt16* redSource, UInt16* greenSource, UInt16* blueSource, float* red, float* green, float* blue, float* luminance)
        {
            float lowest = float.MaxValue;
            float highest = float.MinValue;
            for (int pixel = 0; pixel < width * height; pixel++)
            {
                StorePixel(pixel, redSource[pixel] * (double)scale, greenSource[pixel] * (double)scale, blueSource[pixel] * (double)scale,
                    red, green, blue, luminance, ref lowest, ref highest);
            }
            *minimum = lowest;
            *maximum = highest;
        }

        /// <summary>
        /// Keeps ev stops below Maximum: darker luminance is lifted to Maximum / 2^ev and Minimum
        /// becomes the lowest luminance left. Then sets the statistics the tone mapping reads,
        /// both on linear luminance: Exposure, the log-average luminance exp(mean(ln L)), and
        /// Gamma, the contrast exponent 1.25 / spread, the spread being the standard deviation of
        /// ln L, taken as at least one stop so a flat image is not stretched.
        /// </summary>
        internal static unsafe void ProcessHdrImage(Imaging.ImageBuffer image, double ev)
        {
            float floor = (float)(image.Maximum / Math.Pow(2.0, ev));
            float* luminance = image.AlphaPlane.GetPixelPointer();
            int count = image.Width * image.Height;
            float lowest = float.MaxValue;
            double sum = 0.0, squares = 0.0;
            for (int pixel = 0; pixel < count; pixel++)
            {
                if (luminance[pixel] < floor)
                {
                    luminance[pixel] = floor;
                }
                if (luminance[pixel] < lowest)
                {
                    lowest = luminance[pixel];
                }
                double logarithm = Math.Log(Math.Max(luminance[pixel], HdrMerge.Tolerances.Epsilon));
                sum += logarithm;
                squares += logarithm * logarithm;
            }
            image.Minimum = lowest;
            double mean = sum / count;
            double spread = Math.Sqrt(Math.Max(squares / count - mean * mean, 0.0));
            image.Exposure = (float)Math.Exp(mean);
            image.Gamma = (float)(1.25 / Math.Max(spread, Math.Log(2.0)));
        }
    }
}
