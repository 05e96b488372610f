/*
 * Reads a 96-bit-per-pixel float TIFF through a native handle into an ImageBuffer. Each pixel's
 * color planes are divided by its luminance, the alpha plane holds that luminance, and Maximum and
 * Minimum track the luminance range. The native handle is released in finally, and a half-built
 * buffer is disposed before the error is rethrown. Whatever buffer results is passed with argSize
 * to the HDR merger before it is returned.
 */
using System;

namespace Codecs
{
    class ImageLoader
    {
        unsafe internal static Imaging.ImageBuffer LoadFloatImage(string argFile, int argSize) 
        {
            Imaging.ImageBuffer rv = null;
            // A handle of 0 means the load failed; the decode is skipped and rv stays null.
            UInt32 lHandle = global::HdrMerge.TiffWriter.Load(argFile);
            if (lHandle != 0)
            {
                try
                {
                    Int32 lWidth = Convert.ToInt32(global::HdrMerge.TiffWriter.GetWidth(lHandle));
                    Int32 lHeight = Convert.ToInt32(global::HdrMerge.TiffWriter.GetHeight(lHandle));
                    Int32 lBpp = Convert.ToInt32(global::HdrMerge.TiffWriter.GetBPP(lHandle));
                    // 96 bits is three 32-bit floats per pixel, which is the stride the pointer
                    // walk below assumes.
                    if (lBpp != 96)
                        throw new Exception("only supports 96-bit per pixel RGB file");
                    rv = new Imaging.ImageBuffer(lWidth, lHeight);
                    IntPtr lPointer = global::HdrMerge.TiffWriter.GetBits(lHandle);
                    float* lData = (float*)lPointer.ToPointer();
                    float r, g, b;
                    double lLum;
                    // Rows are filled from the last buffer row up to the first, so the first row
                    // in the native buffer lands at the bottom; within a row j runs from i*lWidth
                    // to (i+1)*lWidth-1. Example: with lWidth 4 and lHeight 3, the first four
                    // pixels (twelve floats) fill indexes 8 to 11 and the next four fill 4 to 7.
                    for (Int32 i = lHeight - 1; i >= 0; i--)
                    {
                        for (Int32 j = i * lWidth; j < lWidth + i * lWidth; j++)
                        {
                            b = *lData++;
                            g = *lData++;
                            r = *lData++;
                            // The first sample is the file's red; the blue plane renders it as byte 2
                            // of a 24bpp pixel (red), so it takes red's luminance weight.
                            lLum = 0.114 * r + 0.587 * g + 0.299 * b;
                            if (lLum != 0)
                            {
                                // Dividing by luminance leaves only relative color in the planes,
                                // and the luminance itself goes to alpha. Example: r 2, g 1, b 0.5
                                // gives lLum 0.9645 and a scale of about 1.037, so the planes get
                                // about 2.074, 1.037 and 0.518, and alpha gets 0.9645.
                                double lScale = 1 / lLum;
                                rv.RedPlane[j] = Convert.ToSingle(r * lScale);
                                rv.GreenPlane[j] = Convert.ToSingle(g * lScale);
                                rv.BluePlane[j] = Convert.ToSingle(b * lScale);
                                // Maximum and Minimum track luminance over the image, not
                                // per-plane values.
                                if (lLum > rv.Maximum)
                                {
                                    rv.Maximum = Convert.ToSingle(lLum);
                                }
                                if (lLum < rv.Minimum)
                                {
                                    rv.Minimum = Convert.ToSingle(lLum);
                                }
                                rv.AlphaPlane[j] = Convert.ToSingle(lLum);
                            }
                            else
                            {

                                // A pixel with zero luminance cannot be divided by it, so every
                                // plane gets Epsilon instead; here only Minimum can change, never
                                // Maximum.
                                rv.RedPlane[j] = global::HdrMerge.Tolerances.Epsilon;
                                rv.GreenPlane[j] = global::HdrMerge.Tolerances.Epsilon;
                                rv.BluePlane[j] = global::HdrMerge.Tolerances.Epsilon;
                                rv.AlphaPlane[j] = global::HdrMerge.Tolerances.Epsilon;
                                if (global::HdrMerge.Tolerances.Epsilon < rv.Minimum)
                                {
                                    rv.Minimum = global::HdrMerge.Tolerances.Epsilon;
                                }
                            }
                        }
                    }
                }
                catch (Exception lException)
                {
                    // rv is still null if the failure came before allocation, for example on an
                    // unsupported bit depth.
                    if(rv != null)
                        rv.Dispose();
                    throw lException;
                }
                finally
                {
                    // Runs on both success and failure, so the handle obtained from Load is always
                    // released.
                    global::HdrMerge.TiffWriter.Unload(lHandle);
                }
            }
            global::Metadata.HdrMerger.ProcessHdrImage(rv, argSize);
            return rv;
        }

    }
}
