/*
 * Loads a 16-bit-per-channel RGB image into three separate ushort planes plus an 8-bit preview
 * plane, and records its size, a mean preview level and, for some files, an exposure value. The
 * file constructor uses a native TIFF reader for .tif/.tiff names and a JPEG header-and-decode
 * path for all other names. When the JPEG path leaves nothing loaded, it frees any partial buffers
 * and falls back to converting the file with RawConverter and parsing the resulting PPM-style
 * file. A second constructor builds the planes from a DICOM CR pixel array. CompareTo sorts
 * instances by descending Shutter, and Dispose releases all four planes.
 */
using System;
using digimed.dom        ;
using digimed.dom.iod        ;
using DicomImport;
using Imaging;
namespace Codecs
{
    /// <summary>
    /// Each pixel index is row * Width + column in all four planes. Width, Height and Bounds are
    /// set together before any plane is filled.
    /// </summary>
    class ImageData : IComparable<ImageData>, IDisposable
    {
        /// <summary>
        /// After a full load this is the mean of DisplayBuffer over all pixels, computed by summing
        /// onto this starting value and dividing by Width * Height. Quick loads and the DICOM
        /// constructor set it to 128 instead.
        /// </summary>
        internal double AverageLevel = 1.0;
        internal string FilePath;
        internal UShortBuffer RedChannel;
        internal UShortBuffer GreenChannel;
        internal UShortBuffer BlueChannel;
        internal ByteBuffer DisplayBuffer;
        internal int Width;
        internal int Height;
        /// <summary>
        /// Only the JPEG path sets this, to the reciprocal of the header's Shutter value; elsewhere
        /// it stays 0. CompareTo orders by it.
        /// </summary>
        internal double Shutter;
        internal System.Drawing.Rectangle Bounds;
        internal int OffsetX;
        /// <summary>
        /// Each plane is disposed and its reference set to null, so a second call leaves the planes
        /// untouched. The raw fallback in the constructor relies on this to drop buffers left by a
        /// failed JPEG attempt before it allocates new ones.
        /// </summary>
        public void Dispose()
        {
            if (RedChannel != null) RedChannel.Dispose();
            RedChannel = null;
            if (GreenChannel != null) GreenChannel.Dispose();
            GreenChannel = null;
            if (BlueChannel != null) BlueChannel.Dispose();
            BlueChannel = null;
            if (DisplayBuffer != null)
                DisplayBuffer.Dispose();
            DisplayBuffer = null;
            GC.Collect();
        }
        internal int OffsetY;
        /// <summary>
        /// quickLoad skips the log-scaled DisplayBuffer on the TIFF and JPEG paths and sets
        /// AverageLevel to 128; the raw fallback fills the preview regardless. Any failure in the
        /// fallback surfaces as an Exception with the message File open error.
        /// </summary>
        internal unsafe ImageData(string fileName, bool quickLoad)
        {
            this.FilePath = fileName;
            bool loaded = false;
            if (fileName.ToLower().EndsWith(".tif") || fileName.ToLower().EndsWith(".tiff"))
            {
                uint handle = HdrMerge.TiffWriter.OpenImage(fileName);
                this.Width = Convert.ToInt32(HdrMerge.TiffWriter.GetWidth(handle));
                this.Height = Convert.ToInt32(HdrMerge.TiffWriter.GetHeight(handle));
                int scanlineSize = Convert.ToInt32(HdrMerge.TiffWriter.GetScanlineSize(handle));
                IntPtr bits = HdrMerge.TiffWriter.GetBits(handle);
                // The scanline must hold at least Width pixels of three 2-byte samples, or the
                // padding below would be negative. The handle is closed before throwing, and this
                // exception propagates to the caller instead of reaching the raw fallback.
                if (this.Width <= 0 || this.Height <= 0 || scanlineSize < (long)this.Width * 6 || bits == IntPtr.Zero)
                {
                    HdrMerge.TiffWriter.CloseImage(handle);
                    throw new Exception("File open error");
                }
                this.RedChannel = new UShortBuffer(this.Width, this.Height);
                this.GreenChannel = new UShortBuffer(this.Width, this.Height);
                this.BlueChannel = new UShortBuffer(this.Width, this.Height);
                this.DisplayBuffer = new ByteBuffer(this.Width, this.Height);
                this.Bounds = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                // Padding is counted in bytes, then halved into ushort steps for the source
                // pointer. For example, Width 100 with a 604-byte scanline gives 4 bytes, so 2
                // ushorts are skipped after each row.
                int padding = scanlineSize - this.Width * 6;
                padding /= 2;
                unsafe
                {
                    ushort* source = (ushort*)(long)bits;
                    // Scanlines are written from the last row upward, so the first scanline in
                    // memory lands in row Height - 1 and the image is flipped vertically into the
                    // planes.
                    for (int row = this.Height - 1; row >= 0; row--)
                    {
                        for (int column = 0; column < this.Width; column++)
                        {
                            int pixel = row * this.Width + column;
                            try
                            {
                                // Samples arrive in blue, green, red order. The catch below
                                // discards any exception from a single pixel write and moves on.
                                BlueChannel[pixel] = *source++;
                                this.GreenChannel[pixel] = *source++;
                                RedChannel[pixel] = *source++;
                            }
                            catch (Exception)
                            { }
                        }
                        source += padding;
                    }
                }
                if (quickLoad == false)
                {
                    // Maps green 0..65535 logarithmically onto 0..255. The scale is 255 /
                    // ln(100001), about 22.15, so green 0 gives ln(1) = 0, 65535 gives 255, and
                    // 32768 gives ln(50001) * 22.15, about 239. Only the green plane feeds the
                    // preview.
                    double scale = 255.0 / (Math.Log(1.00001) - Math.Log(0.00001));
                    for (int pixel = 0; pixel < this.Width * this.Height; pixel++)
                    {
                        this.DisplayBuffer[pixel] = (byte)(scale * Math.Log((this.GreenChannel[pixel] / 65535.0 + 0.00001) / 0.00001));
                        this.AverageLevel += this.DisplayBuffer[pixel];
                    }
                    this.AverageLevel /= this.Width * this.Height;
                }
                else
                {
                    this.AverageLevel = 128.0;
                }
                // Closed only after every sample has been copied out of bits.
                HdrMerge.TiffWriter.CloseImage(handle);
                loaded = true;
            }
            else
            {
                try
                {
                    // The decoder returns a text header of prefixed lines. A null or blank result
                    // leaves loaded false and sends the file to the raw fallback, as does any
                    // exception in this block.
                    string info = JpegTransforms.JpegDecoder.ReadHeader(this.FilePath);
                    if (info != null)
                    {
                        info = info.Trim();
                        int flip = 0;
                        if (info.Length > 0)
                        {
                            System.IO.StringReader reader = new System.IO.StringReader(info);
                            string line = reader.ReadLine();
                            while (line != null && line.Length > 0)
                            {
                                // W: is stored into Height and H: into Width; the flip check below
                                // swaps them back when flip is 0.
                                if (line.StartsWith("W:"))
                                    this.Height = int.Parse(line.Substring(3));
                                if (line.StartsWith("H:"))
                                    this.Width = int.Parse(line.Substring(3));
                                if (line.StartsWith("Flip:"))
                                    flip = int.Parse(line.Substring(6));
                                if (line.StartsWith("Shutter:"))
                                {
                                    // Values at or below 1e-7 leave Shutter at 0; otherwise
                                    // Shutter becomes the reciprocal, so 0.004 gives 250.
                                    double shutter = double.Parse(line.Substring(8));
                                    if (shutter > 0.0000001)
                                    {
                                        this.Shutter = 1.0 / shutter;
                                    }
                                }
                                line = reader.ReadLine();
                            }
                            reader.Close();
                            // This exception is caught by this try block's handler, so small
                            // images fall through to the raw fallback rather than failing
                            // outright.
                            if (this.Width < 16 || this.Height < 16)
                                throw new Exception("The minimal Width and Height are 16 pixels");
                            // For W:4000, H:3000 and flip 0, the result is Width 4000 and Height
                            // 3000; any other flip value keeps Width 3000 and Height 4000.
                            if (flip == 0)
                            {
                                int swap = this.Height;
                                this.Height = this.Width;
                                this.Width = swap;
                            }
                            this.RedChannel = new UShortBuffer(this.Width, this.Height);
                            this.GreenChannel = new UShortBuffer(this.Width, this.Height);
                            this.BlueChannel = new UShortBuffer(this.Width, this.Height);
                            this.DisplayBuffer = new ByteBuffer(this.Width, this.Height);
                            this.Bounds = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                            // The decoder writes into the three planes through raw pointers, so
                            // the planes must already be allocated at the final Width and Height.
                            JpegTransforms.JpegDecoder.DecodeChannels(FilePath, RedChannel.GetPixelPointer(), GreenChannel.GetPixelPointer(), BlueChannel.GetPixelPointer(), 0);
                            if (quickLoad == false)
                            {
                                double scale = 255.0 / (Math.Log(1.00001) - Math.Log(0.00001));
                                for (int pixel = 0; pixel < this.Width * this.Height; pixel++)
                                {
                                    this.DisplayBuffer[pixel] = (byte)(scale * Math.Log((this.GreenChannel[pixel] / 65535.0 + 0.00001) / 0.00001));
                                    this.AverageLevel += this.DisplayBuffer[pixel];
                                }
                                this.AverageLevel /= this.Width * this.Height;
                            }
                            else
                            {
                                this.AverageLevel = 128.0;
                            }
                            loaded = true;
                        }
                    }
                }
                catch (Exception)
                { }
            }
            // Reached only when the JPEG path did not finish, because a TIFF either loads or has
            // already thrown.
            if (loaded == false)
            {
                string convertedFile = null;
                try
                {
                    // Frees planes that a partially completed JPEG attempt may have allocated.
                    Dispose();
                    convertedFile = RawConverter.ConvertToPpm(this.FilePath);
                    if (convertedFile == null)
                    {
                        throw (new Exception("camera raw file conversion failed."));
                    }
                    int dataOffset = 0;
                    // The header is read in order: a first line that is skipped, any lines
                    // starting with #, a width-height line, then a line whose first token is the
                    // maximum sample value. GetDataOffset then gives where the pixel data starts.
                    using (HdrMerge.PnmReader headerReader = new HdrMerge.PnmReader(convertedFile))
                    {
                        string line = headerReader.ReadLine();
                        line = headerReader.ReadLine();
                        while (line.StartsWith("#"))
                        {
                            line = headerReader.ReadLine();
                        }
                        char[] sizeSeparators = { ' ' };
                        string[] parts = line.Split(sizeSeparators);
                        this.Width = int.Parse(parts[0]);
                        this.Height = int.Parse(parts[1]);
                        line = headerReader.ReadLine();
                        char[] maxValueSeparators = { ' ' };
                        parts = line.Split(maxValueSeparators);
                        int maxValue = int.Parse(parts[0]);
                        dataOffset = headerReader.GetDataOffset();
                    }
                    // Unlike the JPEG size check, this exception is caught below and rethrown as
                    // File open error after the temporary file is deleted.
                    if (this.Width < 16 || this.Height < 16)
                        throw new Exception("The minimal Width and Height are 16 pixels");
                    this.RedChannel = new UShortBuffer(this.Width, this.Height);
                    this.GreenChannel = new UShortBuffer(this.Width, this.Height);
                    this.BlueChannel = new UShortBuffer(this.Width, this.Height);
                    this.DisplayBuffer = new ByteBuffer(this.Width, this.Height);
                    this.Bounds = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                    using (System.IO.FileStream fileStream = new System.IO.FileStream(convertedFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.BufferedStream(fileStream, 32768)))
                        {
                            binaryReader.BaseStream.Position = dataOffset;
                            for (int row = 0; row < Height; row++)
                                for (int pixel = row * Width; pixel < Width + row * Width; pixel++)
                                {

                                    // BinaryReader reads little-endian, but 16-bit PPM samples are
                                    // stored most significant byte first, so the bytes are
                                    // swapped. Bytes 0x12 0x34 read as 0x3412 and become 0x1234.
                                    // The first sample of each triple goes to BlueChannel and the
                                    // third to RedChannel.
                                    ushort sample = binaryReader.ReadUInt16();

                                    BlueChannel[pixel] = (ushort)(((sample & 0xff) << 8) | (sample >> 8) & 0xff);
                                    sample = binaryReader.ReadUInt16();
                                    GreenChannel[pixel] = (ushort)(((sample & 0xff) << 8) | (sample >> 8) & 0xff);
                                    sample = binaryReader.ReadUInt16();
                                    RedChannel[pixel] = (ushort)(((sample & 0xff) << 8) | (sample >> 8) & 0xff);
                                    // This path's preview is the linear high byte of green rather
                                    // than the log mapping, and it is built even when quickLoad is
                                    // true.
                                    DisplayBuffer[pixel] = (byte)(GreenChannel[pixel] >> 8);
                                    AverageLevel += DisplayBuffer[pixel];
                                }
                        }
                    }
                    AverageLevel /= Width * Height;
                    // The converted file is temporary and is removed once its pixels are copied.
                    System.IO.File.Delete(convertedFile);
                 
                }
                catch (System.Exception)
                {
                    if (convertedFile != null)
                        System.IO.File.Delete(convertedFile);
                    // Every failure here, including a failed conversion or a file too short for
                    // Width * Height pixels, is replaced by one generic exception after the
                    // temporary file is removed.
                    throw (new System.Exception("File open error"));
                }
            }
        }
        /// <summary>
        /// Builds a grey image from a CR image definition. Width and Height come from its columns
        /// and rows, and Pixels is read as two bytes per pixel, low byte first.
        /// </summary>
        internal ImageData(JpegTransforms.ImageFile imageFile)
        {
            this.FilePath = imageFile.FileName;

            CRImageIOD iod = ((CRImageIOD)(imageFile.Definition));
            this.Width = iod.imagePixel.columns;
            this.Height = iod.imagePixel.rows;
            this.RedChannel = new UShortBuffer(this.Width, this.Height);
            this.GreenChannel = new UShortBuffer(this.Width, this.Height);
            this.BlueChannel = new UShortBuffer(this.Width, this.Height);
            this.DisplayBuffer = new ByteBuffer(this.Width, this.Height);
            this.Bounds = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);

            for (int row = 0; row < this.Height; row++)
            {
                for (int column = 0; column < this.Width; column++)
                {
                    int pixel = row * this.Width + column;
                    byte low = imageFile.Pixels[pixel * 2];
                    byte high = imageFile.Pixels[pixel * 2 + 1];
                    // Each value is inverted and copied to all three planes. For example, bytes
                    // 0x10, 0x02 give 528, which becomes 65007, and the preview keeps its high
                    // byte, 253.
                    ushort value = (ushort)(ushort.MaxValue - (ushort)(low + high * 256));
                    try
                    {
                        BlueChannel[pixel] = value;
                        GreenChannel[pixel] = value;
                        RedChannel[pixel] = value;
                        DisplayBuffer[pixel] = (byte)(GreenChannel[pixel] >> 8);
                    }
                    catch (Exception)
                    { }
                }
            }
            // The preview is not averaged here; 128 is a fixed level.
            this.AverageLevel = 128.0;
        }
        /// <summary>
        /// Returns the negated Shutter comparison, so sorting puts the larger Shutter first: 250
        /// against 60 compares as -1. Equal Shutter values compare as equal, including every
        /// non-JPEG load at 0.
        /// </summary>
        public int CompareTo(
            ImageData other)
        {
            return -1 * this.Shutter.CompareTo(other.Shutter);
        }
    }
}
