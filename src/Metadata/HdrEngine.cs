using System;

namespace Metadata
{
    /// <summary>
    /// The merge of 8-bit photos into radiance planes, the twin of HdrMerger.Merge16BitPhotos.
    /// </summary>
    static class HdrEngine
    {
        /// <summary>
        /// The weight of an 8-bit sample: rises from 0 at black to the middle and falls back to 0
        /// at 255, where MarkSaturatedPixels puts every blown-out value.
        /// </summary>
        private static double SampleWeight(byte value)
        {
            return value < 128 ? value : 255 - value;
        }

        /// <summary>
        /// Each output pixel of the width x height crop is the weighted mean over the photos of
        /// value x Scale. A header gives the crop's x offset in Format, its y offset in Width, the
        /// photo's width in Height and its height in Pitch, and the red, green and blue planes in
        /// Buffer, Palette and Mask. Where every photo is black or blown out in a channel, the
        /// largest value x Scale stands in.
        /// </summary>
        internal static unsafe void Merge(float* minimum, float* maximum, int width, int height, int count, Imaging2.ImageHeader* headers, float* red, float* green, float* blue, float* luminance)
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
                        Imaging2.ImageHeader* header = headers + photo;
                        int offset = (y + header->Width) * header->Height + x + header->Format;
                        byte value = header->Buffer[offset];
                        double weight = SampleWeight(value);
                        double radiance = value * header->Scale;
                        redSum += weight * radiance;
                        redWeight += weight;
                        if (radiance > redLargest) redLargest = radiance;

                        value = header->Palette[offset];
                        weight = SampleWeight(value);
                        radiance = value * header->Scale;
                        greenSum += weight * radiance;
                        greenWeight += weight;
                        if (radiance > greenLargest) greenLargest = radiance;

                        value = header->Mask[offset];
                        weight = SampleWeight(value);
                        radiance = value * header->Scale;
                        blueSum += weight * radiance;
                        blueWeight += weight;
                        if (radiance > blueLargest) blueLargest = radiance;
                    }
                    HdrMerger.StorePixel(y * width + x,
                        redWeight > 0.0 ? redSum / redWeight : redLargest,
                        greenWeight > 0.0 ? greenSum / greenWeight : greenLargest,
                        blueWeight > 0.0 ? blueSum / blueWeight : blueLargest,
                        red, green, blue, luminance, ref lowest, ref highest);
                }
            }
            *minimum = lowest;
            *maximum = highest;
        }
    }
}
