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
        /// value x Weight. A header gives the crop's offset in the photo, the photo's size, and its
        /// red, green and blue planes. Where every photo is black or blown out in a channel, the
        /// largest value x Weight stands in.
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
                        int offset = (y + header->OffsetY) * header->Width + x + header->OffsetX;
                        HdrMerger.AddSample(SampleWeight(header->Red[offset]), header->Red[offset] * header->Weight, ref redSum, ref redWeight, ref redLargest);
                        HdrMerger.AddSample(SampleWeight(header->Green[offset]), header->Green[offset] * header->Weight, ref greenSum, ref greenWeight, ref greenLargest);
                        HdrMerger.AddSample(SampleWeight(header->Blue[offset]), header->Blue[offset] * header->Weight, ref blueSum, ref blueWeight, ref blueLargest);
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
