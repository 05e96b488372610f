/*
 * Holds one loaded image: its HDR buffer, a float tone-mapped plane, a preview bitmap, two
 * histograms and an edit history of parameter sets. Static loaders read HDR, EXR, DICOM, LDR or
 * MDR input into a buffer and size the plane and preview to match. Except for DICOM, they swap
 * anything over 1024×1024 pixels for a reduced thumbnail document. ApplySettings re-runs tone
 * mapping only for flagged changes, renders the preview, rebuilds both histograms, draws a banner
 * and commits the set to history.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Imaging
{
    public sealed class ImageDocument : IDisposable
    {
        public readonly Guid Id;
        public readonly String FileName;
        private DicomImport.ImageSession session;
        /// <summary>
        /// Source buffer read or merged by a loader; Width and Height come from it, and Dispose
        /// nulls it.
        /// </summary>
        internal ImageBuffer Data;
        internal Core.ImageHistory History;
        /// <summary>
        /// Receives the tone-mapping output; the histograms read its values, clamped to 0–255, as
        /// bin indexes.
        /// </summary>
        internal JpegTransforms.FloatImage Pixels;
        internal HdrMerge.HistogramPanel LdrHistogram;
        internal Bitmap LdrHistogramImage;
        internal HdrMerge.HistogramPanel HdrHistogram;
        internal Bitmap HdrHistogramImage;
        public Bitmap Preview;
        /// <summary>
        /// True only for thumbnail documents built from an existing one. When true, each
        /// ApplySettings stores a clone of the preview on the committed set.
        /// </summary>
        internal bool KeepPreview;
        /// <summary>
        /// Last values passed to the preview renderer; ApplySettings overwrites all six.
        /// </summary>
        internal float Gamma = 0.0f;
        internal float WhitePoint = 0.0f;
        internal float BlackPoint = 0.0f;
        internal float RedBalance = 1f;
        internal float GreenBalance = 1f;
        internal float BlueBalance = 1f;

        private ImageDocument(string fileName, DicomImport.ImageSession log, bool canUndo)
        {
            KeepPreview = canUndo;
            FileName = Path.GetFileName(fileName);
            Id = Guid.NewGuid();
            session = log;
            // A fresh document starts with all ten parameters at their defaults. Each starts with
            // NeedsUpdate true, so applying this set the first time tone-maps.
            DicomImport.ParameterSet adjustments = new DicomImport.ParameterSet();
            Core.Parameter adjustment = Core.Parameter.CreateTmoIndex();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateStrength();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateLum();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateGamma();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateFillLight();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateBlackPoint();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateWhitePoint();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateCBRed();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateCBGreen();
            adjustments.Add(adjustment.Name, adjustment);
            adjustment = Core.Parameter.CreateCBBlue();
            adjustments.Add(adjustment.Name, adjustment);
            History = new Core.ImageHistory();
            adjustments.CachedPreview = null;
            // With the history still empty, this commit only sets the current set, and nothing
            // goes to undo.
            History.Commit(adjustments, true);
            LdrHistogram = new HdrMerge.HistogramPanel();
            // Histogram bitmaps are 256×100, matching the rectangle the histogram panels draw
            // into.
            LdrHistogramImage = new Bitmap(256, 100);
            HdrHistogram = new HdrMerge.HistogramPanel();
            HdrHistogramImage = new Bitmap(256, 100);
        }

        private ImageDocument(string fileName, DicomImport.ImageSession log, DicomImport.ParameterSet adjustments, bool canUndo)
        {
            KeepPreview = canUndo;
            FileName = Path.GetFileName(fileName);
            Id = Guid.NewGuid();
            session = log;
            History = new Core.ImageHistory();
            // The caller's own set has its cached preview cleared. A clone is then committed, so
            // this document's history holds its own parameter objects, not the source's.
            adjustments.CachedPreview = null;
            History.Commit(DicomImport.ParameterSet.Clone(adjustments), true);
            LdrHistogram = new HdrMerge.HistogramPanel();
            LdrHistogramImage = new Bitmap(256, 100);
            HdrHistogram = new HdrMerge.HistogramPanel();
            HdrHistogramImage = new Bitmap(256, 100);
        }

        private void Log(string msg)
        {
            // Without a session, status messages are dropped; thumbnail documents are built with
            // none.
            if (session != null)
            {
                session.ShowStatus(this, msg);
            }
        }
        
        /// <summary>
        /// IMG_0003.jpg, IMG_0001.jpg and IMG_0002.jpg sort to IMG_0001 through IMG_0003, and the
        /// last one loses its prefix, giving "IMG_0001_to_0003_jpg". A single IMG_0001.jpg gives
        /// "IMG_0001_jpg".
        /// </summary>
        private static string BuildName(string[] fileNames)
        {
            if (fileNames == null || fileNames.Length == 0)
            {
                return "";
            }

            // The extension comes from the first name as given, before sorting. A name without an
            // extension leaves nothing after the final underscore.
            string extension = Path.GetExtension(fileNames[0]);
            if (extension.StartsWith("."))
            {
                extension = extension.Substring(1);
            }
            
            List<string> radfile = new List<string>();
            for (int i = 0; i < fileNames.Length; i++)
            {
                radfile.Add(Path.GetFileNameWithoutExtension(fileNames[i]));
            }
            // Default string sorting makes the first and last entries the ends of the range shown
            // in the name.
            radfile.Sort();
            if (fileNames.Length == 1)
            {
                return radfile[0] + "_" + extension;
            }
            else
            {
                string tem = radfile[fileNames.Length - 1];
                // Only the last name is stripped, and only of the first matching four-character
                // prefix, compared case-insensitively.
                if (tem.ToLower().StartsWith("_mg_"))
                {
                    tem = tem.Substring(4);
                }
                else if (tem.ToLower().StartsWith("crw_"))
                {
                    tem = tem.Substring(4);
                }
                else if (tem.ToLower().StartsWith("img_"))
                {
                    tem = tem.Substring(4);
                }
                else if (tem.ToLower().StartsWith("dsc_"))
                {
                    tem = tem.Substring(4);
                }
                else if (tem.ToLower().StartsWith("_dsc"))
                {
                    tem = tem.Substring(4);
                }
                return radfile[0] + "_to_" + tem + "_" + extension;
            }
        }

        public static ImageDocument LoadHdr(string fileName, DicomImport.ImageSession log)
        {
            if (log != null)
            {
                // The status is sent with a null document because none exists yet.
                log.ShowStatus(null, "Loading HDR File: " + Path.GetFileName(fileName));
            }

            ImageDocument image = null;
            try
            {
                image = new ImageDocument(fileName, log, false);
                image.Data = image.ReadHdr(fileName);
                // Pixels and Preview are sized from Data, so they must come after the read.
                image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                // Above 1,048,576 pixels (1024×1024), the full document is replaced by a reduced
                // thumbnail; 2000×1500 = 3,000,000 qualifies. The thumbnail has no session and
                // keeps previews for undo.
                if (image.Data.Width * image.Data.Height > 1048576)
                {
                    ImageDocument imageThumbNail = image.CreateThumbnail();
                    if (image != null)
                    {
                        // The full-size document is freed here, so only the thumbnail survives,
                        // with data from ReduceForPreview.
                        image.Dispose();
                    }
                    image = imageThumbNail;
                }
                return image;
            }
            catch (Exception e)
            {
                // A partly built document is disposed before rethrowing, and the original
                // exception is kept as the inner exception.
                if (image != null)
                {
                    image.Dispose();
                }
                throw new Exception("Loading HDR File Failed.", e);
            }
        }

        public static ImageDocument LoadExr(string fileName, DicomImport.ImageSession log)
        {
            if (log != null)
            {
                log.ShowStatus(null, "Loading EXR File: " + Path.GetFileName(fileName));
            }

            ImageDocument image = null;
            try
            {
                image = new ImageDocument(fileName, log, false);
                // Same flow as LoadHdr, but the buffer comes from the EXR loader.
                image.Data = image.ReadExr(fileName);
                image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                if (image.Data.Width * image.Data.Height > 1048576)
                {
                    ImageDocument imageThumbNail = image.CreateThumbnail();
                    if (image != null)
                    {
                        image.Dispose();
                    }
                    image = imageThumbNail;
                }
                return image;
            }
            catch (Exception e)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                throw new Exception("Loading EXR File Failed.", e);
            }
        }

        public static ImageDocument LoadLdr(string[] fileNames, bool autoAlign, DicomImport.ImageSession log)
        {
            ImageDocument image = null;
            try
            {
                if (log != null)
                {
                    if (fileNames.Length == 1)
                    {
                        log.ShowStatus(null, "Loading Single Image File: " + Path.GetFileName(fileNames[0]));
                    }
                    else
                    {
                        if (autoAlign)
                        {
                            log.ShowStatus(null, "Loading Multiple Image Files. Auto-alignment is Enabled.");
                        }
                        else
                        {
                            log.ShowStatus(null, "Loading Multiple Image Files.");
                        }
                    }
                }

                // The display name comes from BuildName, so multi-file merges get a first_to_last
                // style name.
                image = new ImageDocument(BuildName(fileNames), log, false);
                // All files are merged into one buffer; MergeLdr sets the step order.
                image.Data = image.MergeLdr(fileNames, autoAlign);
                image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                if (image.Data.Width * image.Data.Height > 1048576)
                {
                    ImageDocument imageThumbNail = image.CreateThumbnail();
                    if (image != null)
                    {
                        image.Dispose();
                    }
                    image = imageThumbNail;
                }
                return image;
            }
            catch (Exception e)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                throw new Exception("Loading LDR File Failed.", e);
            }
        }

        public static ImageDocument LoadMdr(string[] fileNames, bool autoAlign, DicomImport.ImageSession log)
        {
            ImageDocument image = null;
            try
            {
                if (fileNames.Length == 1)
                {
                    // For a single file, an options dialog is shown modally first when the shared
                    // setting asks for it, before any loading starts.
                    if (Imaging2.ImageState.Context.promptForSingleRaw.GetValue())
                    {
                        using (ToneMapping.OptionsForm options = new ToneMapping.OptionsForm(2))
                        {
                            options.ShowDialog();
                        }
                    }
                    if (log != null)
                    {
                        log.ShowStatus(null, "Loading Single File: " + Path.GetFileName(fileNames[0]));
                    }

                    image = new ImageDocument(BuildName(fileNames), log, false);
                    // A single file goes through ReadMdr; two or more go through MergeMdr below.
                    image.Data = image.ReadMdr(fileNames[0]);
                    image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                    image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                    if (image.Data.Width * image.Data.Height > 1048576)
                    {
                        ImageDocument imageThumbNail = image.CreateThumbnail();
                        if (image != null)
                        {
                            image.Dispose();
                        }
                        image = imageThumbNail;
                    }
                    return image;
                }
                else
                {
                    if (log != null)
                    {
                        if (autoAlign)
                        {
                            log.ShowStatus(null, "Loading Multiple Files. Auto-alignment is Enabled.");
                        }
                        else
                        {
                            log.ShowStatus(null, "Loading Multiple Files.");
                        }
                    }

                    image = new ImageDocument(BuildName(fileNames), log, false);
                    image.Data = image.MergeMdr(fileNames, autoAlign);
                    image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                    image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                    if (image.Data.Width * image.Data.Height > 1048576)
                    {
                        ImageDocument imageThumbNail = image.CreateThumbnail();
                        if (image != null)
                        {
                            image.Dispose();
                        }
                        image = imageThumbNail;
                    }
                    return image;
                }
            }
            catch (Exception e)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                throw new Exception("Loading MDR File Failed.", e);
            }
        }

        public static ImageDocument LoadDicom(string fileName, DicomImport.ImageSession log)
        {

            ImageDocument image = null;
            try
            {
                if (log != null)
                {
                    log.ShowStatus(null, "Loading Dicom File: " + Path.GetFileName(fileName));
                }

                image = new ImageDocument(fileName, log, false);
                // Unlike the other loaders, no thumbnail swap happens here, so a DICOM document
                // keeps its full size.
                image.Data = image.ReadDicom(fileName);
                image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                return image;
            }
            catch (Exception e)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                throw new Exception("Loading MDR File Failed.", e);
            }
        }

        public ImageDocument CreateSizedThumbnail(int maxWidth, int maxHeight)
        {
            ImageDocument image = null;
            try
            {
                // Built from this document's current settings with no session and KeepPreview
                // true. The new buffer comes from ScaleToFit on this document's data.
                image = new ImageDocument(FileName, null, Settings, true);
                image.Data = Data.ScaleToFit(maxWidth, maxHeight);
                image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                return image;
            }
            catch (Exception e)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                throw new Exception("Creating Thumbnail Failed.", e);
            }
        }

        /// <summary>
        /// Same as CreateSizedThumbnail, but ReduceForPreview picks the size; the loaders call this
        /// for large images.
        /// </summary>
        public ImageDocument CreateThumbnail()
        {
            ImageDocument image = null;
            try
            {
                image = new ImageDocument(FileName, null, Settings, true);
                image.Data = Data.ReduceForPreview();
                image.Pixels = new JpegTransforms.FloatImage(image.Data.Width, image.Data.Height);
                image.Preview = new Bitmap(image.Data.Width, image.Data.Height);

                return image;
            }
            catch (Exception e)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                throw new Exception("Creating Thumbnail Failed.", e);
            }
        }

        public int Width
        {
            get
            {
                // Returns 0 once Dispose has nulled Data.
                if (Data == null) return 0;
                return Data.Width;
            }
        }

        public int Height
        {
            get
            {
                if (Data == null) return 0;
                return Data.Height;
            }
        }

        public DicomImport.ParameterSet Settings
        {
            get
            {
                // Must not be read after Dispose, which nulls History.
                return History.Current;
            }
        }

        public void ApplySettings(Imaging2.SettingsRequest parameters)
        {
            DicomImport.ParameterSet adjusts = parameters.Settings;
            bool append = parameters.Append;
            // Tone mapping runs only when one of the four parameters it uses is flagged. Changes
            // to gamma, levels or balance alone reuse the existing Pixels.
            if (adjusts.GetParameter("TMOIndex").NeedsUpdate || adjusts.GetParameter("Strength").NeedsUpdate
                || adjusts.GetParameter("Lum").NeedsUpdate || adjusts.GetParameter("FillLight").NeedsUpdate)
            {
                // TMOIndex 0 selects the FTB path and 1 the DR path. Any other value leaves Pixels
                // as they were but still clears the flags.
                if (adjusts.GetParameter("TMOIndex").GetIntValue() == 0)
                {
                    ToneMapFtb(adjusts);
                }
                else if (adjusts.GetParameter("TMOIndex").GetIntValue() == 1)
                {
                    ToneMapDr(adjusts);
                }
                // With the flags cleared, a repeat call with the same set skips tone mapping until
                // Undo, Redo or a new Parameter marks it again.
                adjusts.GetParameter("TMOIndex").NeedsUpdate = false;
                adjusts.GetParameter("Strength").NeedsUpdate = false;
                adjusts.GetParameter("Lum").NeedsUpdate = false;
                adjusts.GetParameter("FillLight").NeedsUpdate = false;
            }

            // Balance values pass through unscaled, so CBRed -20 becomes -20f, and a zero value
            // stays 0.
            float channel_r = 0;
            float channel_g = 0;
            float channel_b = 0;
            if (adjusts.GetParameter("CBRed") != null && adjusts.GetParameter("CBRed").GetIntValue() != 0)
            {
                channel_r = adjusts.GetParameter("CBRed").GetIntValue();
            }
            if (adjusts.GetParameter("CBGreen") != null && adjusts.GetParameter("CBGreen").GetIntValue() != 0)
            {
                channel_g = adjusts.GetParameter("CBGreen").GetIntValue();
            }
            if (adjusts.GetParameter("CBBlue") != null && adjusts.GetParameter("CBBlue").GetIntValue() != 0)
            {
                channel_b = adjusts.GetParameter("CBBlue").GetIntValue();
            }
            // Gamma is divided by 100 (150 gives 1.5), while the white and black points stay whole
            // levels such as 255 and 0.
            Gamma = adjusts.GetParameter("Gamma").GetFloatValue();
            WhitePoint = adjusts.GetParameter("WhitePoint").GetIntValue();
            BlackPoint = adjusts.GetParameter("BlackPoint").GetIntValue();
            RedBalance = channel_r;
            GreenBalance = channel_g;
            BlueBalance = channel_b;
            // The renderer also receives whether the Gamma setting is exactly 0.
            Codecs.PreviewRenderer.Render(Gamma, Preview, Data, Pixels,
                adjusts.GetParameter("Gamma").GetIntValue() == 0,
                BlackPoint, WhitePoint,
                channel_r, channel_g, channel_b);
            // The color histogram is taken before the banner is drawn, so banner pixels are not
            // counted.
            UpdateColorHistogram();

            if (Preview != null)
            {
                using (Graphics g = Graphics.FromImage(Preview))
                {
                    Font font = new Font("MS Sans Serif", 9, FontStyle.Bold);
                    Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(100, 0, 0, 0));
                    // A translucent dark strip covers the bottom 14 rows; the rectangle's height
                    // runs past the image and is clipped.
                    g.FillRectangle(brush, 0, Data.Height - 14, Data.Width, Data.Height);
                    brush.Dispose();
                    brush = new SolidBrush(System.Drawing.Color.FromArgb(150, 255, 255, 255));
                    // The version text starts one row above the strip's top edge.
                    g.DrawString("Essential HDR Community Edition Version " + HdrToneMapping.VersionInfo.GetVersionString(), font, brush, 0, Data.Height - 15);
                    brush.Dispose();
                    font.Dispose();
                }
            }

            if (KeepPreview)
            {
                // The cached copy includes the banner and is a separate bitmap, so ImageHistory
                // can dispose it without touching Preview.
                adjusts.CachedPreview = Preview.Clone();
            }

            // Append true records the previous set as an undo step and drops redo; false replaces
            // the current set without a step. The set is stored as-is, not cloned.
            History.Commit(adjusts, append);
        }
        
        private unsafe void ToneMapFtb(DicomImport.ParameterSet adjusts)
        {
            // Strength becomes an inverted fraction: Strength 30 gives 1 - 0.30 = 0.7.
            float contraststrength = 1.0f - adjusts.GetParameter("Strength").GetFloatValue();
            float mid = Data.Exposure;
            float contrast = adjusts.GetParameter("Lum").GetIntValue();
            // range is two above Lum's maximum, so a maximum of 98 gives 100.
            float range = adjusts.GetParameter("Lum").Maximum + 2;

            // setmid shifts the buffer's exposure by Lum, held in contrast. With range 100, mid
            // 0.5, Data.Minimum 0.1 and contrast 10, it is 0.5 - 10*0.6/100 = 0.44.
            float setmid = 0f;
            if (mid >= 0)
            {
                if (contrast >= 0)
                {
                    setmid = Convert.ToSingle(mid - contrast * (mid + Data.Minimum) / range);
                }
                else
                {
                    // Negative contrast scales mid up geometrically. At contrast equal to -range
                    // the factor is exactly 50, so range 100 and contrast -100 give mid*50.
                    setmid = Convert.ToSingle(mid * Math.Pow(Math.Pow(50, 1.0 / range), -contrast));
                }
            }
            else
            {
                if (contrast >= 0)
                {
                    setmid = Convert.ToSingle(mid - contrast * (mid + Data.Minimum) / range);
                }
                else
                {
                    // For range 100, contrast -10 and mid -1: 10 * -51.5 * -1 / 100 = 5.15, so
                    // setmid = -1 + 5.15 = 4.15.
                    setmid = Convert.ToSingle(mid + (-contrast * (-(((range + 1) / 2.0) + 1.0) * mid)) / range);
                }
            }

            // The native call reads Data's alpha plane and writes Pixels; both pointers must cover
            // Data.Width×Data.Height values.
            global::Color.FrameAligner.ToneMapFtb(
                Data.AlphaPlane.GetPixelPointer(), Pixels.GetPixelPointer(), Data.Width, Data.Height, Data.Maximum, Data.Gamma,
                setmid, contraststrength);
            // The luminance histogram is refreshed from the new Pixels at once.
            UpdateHistogram();
        }

        private unsafe void ToneMapDr(DicomImport.ParameterSet adjusts)
        {
            // setmid is computed exactly as in ToneMapFtb; only the native call and the added
            // fill-light value differ.
            float contraststrength = 1.0f - adjusts.GetParameter("Strength").GetFloatValue();
            float mid = Data.Exposure;
            float contrast = adjusts.GetParameter("Lum").GetIntValue();
            float range = adjusts.GetParameter("Lum").Maximum + 2;

            float setmid = 0f;
            if (mid >= 0)
            {
                if (contrast >= 0)
                {
                    setmid = Convert.ToSingle(mid - contrast * (mid + Data.Minimum) / range);
                }
                else
                {
                    setmid = Convert.ToSingle(mid * Math.Pow(Math.Pow(50, 1.0 / range), -contrast));
                }
            }
            else
            {
                if (contrast >= 0)
                {
                    setmid = Convert.ToSingle(mid - contrast * (mid + Data.Minimum) / range);
                }
                else
                {
                    setmid = Convert.ToSingle(mid + (-contrast * (-(((range + 1) / 2.0) + 1.0) * mid)) / range);
                }
            }

            // FillLight is passed as a fraction, so 25 gives 0.25.
            float fillLight = adjusts.GetParameter("FillLight").GetFloatValue();
            string username = "test";
            string serialNumber = "YOUR-SERIAL-NUMBER";

            global::Color.FrameAligner.ToneMapDr(
                username, serialNumber, "",
                Data.AlphaPlane.GetPixelPointer(), Pixels.GetPixelPointer(), Data.Width, Data.Height, Data.Maximum, Data.Gamma,
                setmid, contraststrength, fillLight);
            UpdateHistogram();
        }

        public void UpdateHistogram()
        {
            // Bins are zeroed first because the panel's arrays persist between calls.
            for (int i = 0; i < 256; i++)
            {
                LdrHistogram.Luminance[i] = 0;
            }
            int step = 1;
            for (int i = 0; i < Data.Width * Data.Height; i += step)
            {
                // The cast truncates toward zero before clamping: 12.9 gives 12, 300.7 gives 255,
                // and -2.3 gives -2, then 0.
                int index = (int)(Pixels[i]);
                if (index > 255)
                {
                    index = 255;
                }
                if (index < 0)
                {
                    index = 0;
                }
                LdrHistogram.Luminance[index]++;
            }
            // Redraws into the 256×100 bitmap allocated by the constructor.
            using (Graphics g = Graphics.FromImage(LdrHistogramImage))
            {
                LdrHistogram.DrawHistogram(g, new Rectangle(0, 0, 256, 100), false, true);
            }
        }

        private unsafe void UpdateColorHistogram()
        {
            // All four bin arrays are reset. Luminance is then filled from Pixels as in
            // UpdateHistogram, and the three color arrays from the rendered Preview.
            for (int i = 0; i < 256; i++)
            {
                HdrHistogram.Luminance[i] = 0;
                HdrHistogram.Red[i] = 0;
                HdrHistogram.Green[i] = 0;
                HdrHistogram.Blue[i] = 0;
            }
            int step = 1;
            for (int i = 0; i < Data.Width * Data.Height; i += step)
            {
                int index = (int)(Pixels[i]);
                if (index > 255)
                {
                    index = 255;
                }
                if (index < 0)
                {
                    index = 0;
                }
                HdrHistogram.Luminance[index]++;
            }
            BitmapData pData = null;
            int width = Data.Width;
            int height = Data.Height;
            int offset = 0;

            // Locking Preview serializes this read with any other code that locks the same bitmap
            // object.
            lock (Preview)
            {
                try
                {
                    // LockBits asks for 24-bit data, three bytes per pixel, whatever the bitmap's
                    // own format.
                    pData = Preview.LockBits(new Rectangle(0, 0, width, height),
                                                ImageLockMode.ReadOnly,
                                                PixelFormat.Format24bppRgb);
                    byte* p = (byte*)(void*)pData.Scan0;
                    // Rows may be padded past 3×width bytes. Width 101 gives 303 data bytes and a
                    // stride of 304, so 1 byte is skipped per row.
                    int nOffset = pData.Stride - 3 * width;

                    try
                    {
                        for (int y = 0; y < height; ++y)
                        {
                            for (int x = 0; x < width; ++x)
                            {
                                // Each of a pixel's three bytes adds one count to a channel bin.
                                // The byte value is the bin index, so no clamping is needed.
                                HdrHistogram.Red[p[offset++]] += 1;
                                HdrHistogram.Green[p[offset++]] += 1;
                                HdrHistogram.Blue[p[offset++]] += 1;
                            }
                            offset += nOffset;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Histogram update failed", e);
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Histogram update failed", e);
                }
                finally
                {
                    // UnlockBits runs even if counting fails, so the bitmap is not left locked.
                    Preview.UnlockBits(pData);
                }
            }

            // Draws into its own 256×100 bitmap, separate from the LDR histogram image.
            using (Graphics g = Graphics.FromImage(HdrHistogramImage))
            {
                HdrHistogram.DrawHistogram(g, new Rectangle(0, 0, 256, 100), true, false);
            }
        }
        
        public void Dispose()
        {
            // Each owned resource is disposed and nulled, so a second Dispose skips it and Width
            // and Height report 0.
            if (Data != null)
            {
                Data.Dispose();
                Data = null;
            }
            if (Pixels != null)
            {
                Pixels.Dispose();
                Pixels = null;
            }
            if (Preview != null)
            {
                Preview.Dispose();
                Preview = null;
            }
            if (History != null)
            {
                // Disposing the history also frees the cached preview clones held on the recorded
                // sets.
                History.Dispose();
                History = null;
            }
            if (LdrHistogramImage != null)
            {
                LdrHistogramImage.Dispose();
                LdrHistogramImage = null;
            }
            if (HdrHistogramImage != null)
            {
                HdrHistogramImage.Dispose();
                HdrHistogramImage = null;
            }
            // Forces a full collection after the large buffers are released.
            GC.Collect();
        }

        private ImageBuffer ReadHdr(string fileName)
        {
            IndexTriple header = null;
            ImageBuffer imageData = null;
            Core.RadianceCodec codec = new Core.RadianceCodec();
            // The file is opened twice: once to parse the header, then again from the start for
            // pixel data, using the three header values.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                header = codec.ReadHeader(stream, session);
            }

            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                imageData = codec.ReadPixels(header.First, header.Second, header.Third, stream, fileName, session);
            }
            // The decoded buffer is passed for post-processing before it is returned.
            Metadata.HdrMerger.ProcessHdrImage(imageData, 22.0);
            return imageData;
        }

        private ImageBuffer ReadExr(string fileName)
        {
            // Loads the whole image in one call, with the same 22 argument that ReadHdr uses.
            return Codecs.ImageLoader.LoadFloatImage(fileName , 22);
        }

        internal void SaveImage(string filename)
        {
            Core.RadianceCodec codec = new Core.RadianceCodec();
            // FileMode.Create overwrites an existing file. The HDR buffer Data is written, not the
            // tone-mapped preview.
            using (FileStream fstream = new FileStream(filename, FileMode.Create))
            {
                codec.WriteImage(Data, fstream, filename, session);
            }
        }

        private ImageBuffer MergeLdr(string[] fileNames, bool autoAlign)
        {
            HdrMerge.HdrMerger merger = null;
            ImageBuffer merged = null;
            try
            {
                merger = new HdrMerge.HdrMerger(session);
                foreach (string fileName in fileNames)
                {
                    // Each file is decoded and added in the order given; the log line appears only
                    // for multi-file merges.
                    global::Color.Photo bmp = new global::Color.Photo(fileName);
                    merger.AddPhoto(bmp);
                    if (fileNames.Length > 1)
                    {
                        Log("Merging Image File: " + Path.GetFileName(fileName));
                    }
                }
                // Exposures are normalized before alignment. Offsets and saturation marking then
                // run before the build, which takes the limit from ComputeExposureLimit.
                merger.NormalizeExposures();

                if (autoAlign)
                {
                    Log("Auto-alignment Begins");
                    merger.AlignPhotos();
                }

                merger.ComputeOffsets();
                merger.MarkSaturatedPixels();
                merged = merger.BuildHdrImage(merger.ComputeExposureLimit());
                // The merger is disposed here on success and in the catch on failure. The merged
                // buffer is disposed only on failure.
                merger.Dispose();
                return merged;
            }
            catch (Exception e)
            {
                if (merged != null)
                {
                    merged.Dispose();
                }
                if (merger != null)
                {
                    merger.Dispose();
                }
                throw new Exception("Merge LDR File Failed.", e);
            }
        }

        private ImageBuffer ReadMdr(string fileName)
        {
            JpegTransforms.PhotoStack merger = null;
            ImageBuffer merged = null;
            try
            {
                merger = new JpegTransforms.PhotoStack(session);
                Log("Loading File: " + Path.GetFileName(fileName));
                // A single file runs through the same PhotoStack steps as a merge, without
                // alignment or saturation handling. ImageData gets true here and false in
                // MergeMdr.
                merger.AddPhoto(new Codecs.ImageData(fileName, true));
                merger.NormalizeExposures();
                merged = merger.BuildHdrImage();
                merger.Dispose();

                return merged;
            }
            catch (Exception e)
            {
                if (merged != null)
                {
                    merged.Dispose();
                }
                if (merger != null)
                {
                    merger.Dispose();
                }
                throw new Exception("Merge MDR File Failed.", e);
            }
        }

        private ImageBuffer ReadDicom(string fileName)
        {
            JpegTransforms.PhotoStack merger = null;
            ImageBuffer merged = null;
            JpegTransforms.ImageFile imageFile = null;
            try
            {
                merger = new JpegTransforms.PhotoStack(session);
                Log("Loading File: " + Path.GetFileName(fileName));
                DicomImport.DicomConverter converter = new DicomImport.DicomConverter();
                // The DICOM file is converted to an image file first, then wrapped as ImageData
                // for the stack.
                imageFile = converter.LoadImage(fileName);
                merger.AddPhoto(new Codecs.ImageData(imageFile));
                merger.NormalizeExposures();
                merged = merger.BuildHdrImage();
                merger.Dispose();
                // The converted DICOM file is released only after the merge has consumed it.
                imageFile.Dispose();

                return merged;
            }
            catch (Exception e)
            {
                if (merged != null)
                {
                    merged.Dispose();
                }
                // On failure, the converted file is disposed too, along with any partial merge and
                // the stack.
                if (imageFile != null)
                {
                    imageFile.Dispose();
                }
                if (merger != null)
                {
                    merger.Dispose();
                }
                throw new Exception("Merge MDR File Failed.", e);
            }
        }

        private ImageBuffer MergeMdr(string[] fileNames, bool autoAlign)
        {
            JpegTransforms.PhotoStack merger = null;
            ImageBuffer mergedMdr = null;

            try
            {
                merger = new JpegTransforms.PhotoStack(session);
                foreach (string fileName in fileNames)
                {
                    Log("Loading File: " + Path.GetFileName(fileName));
                    // Each input is added in the order given, with ImageData built using false.
                    Codecs.ImageData inputBuffer = new Codecs.ImageData(fileName, false);
                    merger.AddPhoto(inputBuffer);
                }
                merger.NormalizeExposures();

                if (autoAlign)
                {
                    merger.AlignPhotos();
                }

                // After optional alignment, bounds are computed and saturated pixels filled, then
                // the target EV is chosen and the image built at it.
                merger.ComputeBounds();
                merger.FillSaturatedPixels();

                Log("Merging Started");
                mergedMdr = merger.BuildHdrImageAtEv(merger.ComputeTargetEv());
                merger.Dispose();
                return mergedMdr;
            }
            catch (Exception e)
            {
                if (mergedMdr != null)
                {
                    mergedMdr.Dispose();
                }
                if (merger != null)
                {
                    merger.Dispose();
                }
                throw new Exception("Merge MDR File Failed.", e);
            }
        }
    }
}
