using System;

namespace Codecs
{
    class ImageLoader
    {
        unsafe internal static Imaging.ImageBuffer LoadFloatImage(string argFile, int argSize) 
        {
            Imaging.ImageBuffer rv = null;
            UInt32 lHandle = global::HdrMerge.TiffWriter.Load(argFile);
            if (lHandle != 0)
            {
                try
                {
                    Int32 lWidth = Convert.ToInt32(global::HdrMerge.TiffWriter.GetWidth(lHandle));
                    Int32 lHeight = Convert.ToInt32(global::HdrMerge.TiffWriter.GetHeight(lHandle));
                    Int32 lBpp = Convert.ToInt32(global::HdrMerge.TiffWriter.GetBPP(lHandle));
                    if (lBpp != 96)
                        throw new Exception("only supports 96-bit per pixel RGB file");
                    rv = new Imaging.ImageBuffer(lWidth, lHeight);
                    IntPtr lPointer = global::HdrMerge.TiffWriter.GetBits(lHandle);
                    float* lData = (float*)lPointer.ToPointer();
                    float r, g, b;
                    double lLum;
                    for (Int32 i = lHeight - 1; i >= 0; i--)
                    {
                        for (Int32 j = i * lWidth; j < lWidth + i * lWidth; j++)
                        {
                            b = *lData++;
                            g = *lData++;
                            r = *lData++;
                            lLum = 0.299 * r + 0.587 * g + 0.114 * b;
                            if (lLum != 0)
                            {
                                double lScale = 1 / lLum;
                                rv.Red.SetValue(j, Convert.ToSingle(r * lScale));
                                rv.Green.SetValue(j, Convert.ToSingle(g * lScale));
                                rv.Blue.SetValue(j, Convert.ToSingle(b * lScale));
                                if (lLum > rv.MaxLuminance)
                                {
                                    rv.MaxLuminance = Convert.ToSingle(lLum);
                                }
                                if (lLum < rv.MinLuminance)
                                {
                                    rv.MinLuminance = Convert.ToSingle(lLum);
                                }
                                rv.Luminance.SetValue(j, Convert.ToSingle(lLum));
                            }
                            else
                            {

                                rv.Red.SetValue(j, global::HdrMerge.Tolerances.Epsilon);
                                rv.Green.SetValue(j, global::HdrMerge.Tolerances.Epsilon);
                                rv.Blue.SetValue(j, global::HdrMerge.Tolerances.Epsilon);
                                rv.Luminance.SetValue(j, global::HdrMerge.Tolerances.Epsilon);
                                if (global::HdrMerge.Tolerances.Epsilon < rv.MinLuminance)
                                {
                                    rv.MinLuminance = global::HdrMerge.Tolerances.Epsilon;
                                }
                            }
                        }
                    }
                }
                catch (Exception lException)
                {
                    if(rv != null)
                        rv.Dispose();
                    throw lException;
                }
                finally
                {
                    global::HdrMerge.TiffWriter.Unload(lHandle);
                }
            }
            global::Metadata.ImageScaler.Scale(rv, (double)argSize);
            return rv;
        }

    }
}
