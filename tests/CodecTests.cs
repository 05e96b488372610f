using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Codecs;
using Core;
using Xunit;

namespace HdrToneMapping.Tests
{
    [Collection("ImageState")]
    public class CodecTests : FolderTests
    {
        private const string RadianceHeader = "#?RADIANCE\nFORMAT=32-bit_rle_rgbe\n\n-Y 1 +X 2\n";

        // One scanline of two pixels: the start mark, then the red, green, blue and exponent
        // planes, each a literal block of two bytes. Pixel 0 is pure red, pixel 1 pure green,
        // both of value 1.0 (mantissa 128, exponent 129).
        private static readonly byte[] RadianceScanline = { 2, 2, 0, 2, 2, 128, 0, 2, 0, 128, 2, 0, 0, 2, 129, 129 };

        private static byte[] Concat(string header, byte[] data)
        {
            byte[] head = Encoding.ASCII.GetBytes(header);
            byte[] all = new byte[head.Length + data.Length];
            head.CopyTo(all, 0);
            data.CopyTo(all, head.Length);
            return all;
        }

        private static Imaging.ImageBuffer ReadRadiance(byte[] file)
        {
            RadianceCodec codec = new RadianceCodec();
            Imaging.IndexTriple header = codec.ReadHeader(new MemoryStream(file), null);
            return codec.ReadPixels(header.First, header.Second, header.Third, new MemoryStream(file), "test.hdr", null);
        }

        [Fact]
        public void Radiance_ReadsFileRedIntoBluePlaneAndWritesItBack()
        {
            byte[] file = Concat(RadianceHeader, RadianceScanline);
            Imaging.ImageBuffer image = ReadRadiance(file);
            Assert.Equal(2, image.Width);
            Assert.Equal(1, image.Height);
            // The file's red lands in the blue plane, which renders as byte 2 of a 24bpp pixel:
            // red. Planes hold channel / luminance, the luminance weighting red by 0.299.
            Assert.Equal(0.299f, image.AlphaPlane[0], 3);
            Assert.Equal(1.0f, image.BluePlane[0] * image.AlphaPlane[0], 3);
            Assert.Equal(0.0f, image.RedPlane[0]);
            Assert.Equal(0.0f, image.GreenPlane[0]);
            Assert.Equal(0.587f, image.AlphaPlane[1], 3);
            Assert.Equal(1.0f, image.GreenPlane[1] * image.AlphaPlane[1], 3);
            Assert.Equal(0.587f, image.Maximum, 3);
            Assert.Equal(0.299f, image.Minimum, 3);

            MemoryStream written = new MemoryStream();
            int offset = new RadianceCodec().WriteImage(image, written, "out.hdr", null);
            byte[] output = written.ToArray();
            Imaging.IndexTriple header = new RadianceCodec().ReadHeader(new MemoryStream(output), null);
            Assert.Equal(2, header.First);
            Assert.Equal(1, header.Second);
            Assert.Equal(offset, header.Third);
            // The blue plane goes back to the file's first (red) plane: a literal block of two.
            Assert.Equal(2, output[offset + 4]);
            Assert.InRange(output[offset + 5], 127, 128);
            Imaging.ImageBuffer reread = ReadRadiance(output);
            Assert.Equal(1.0f, reread.BluePlane[0] * reread.AlphaPlane[0], 2);
            Assert.Equal(0.0f, reread.RedPlane[0]);
            Assert.Equal(1.0f, reread.GreenPlane[1] * reread.AlphaPlane[1], 2);
            image.Dispose();
            reread.Dispose();
        }

        [Fact]
        public void Radiance_RejectsMissingMarkAndOverlongRun()
        {
            Exception noMark = Assert.Throws<Exception>(() => new RadianceCodec().ReadHeader(new MemoryStream(Encoding.ASCII.GetBytes("P6\n2 1\n255\n")), null));
            Assert.Equal("cannot find file mark #?", noMark.Message);

            // A run of 9 does not fit the 8 bytes of a scanline of 2 pixels.
            byte[] file = Concat(RadianceHeader, new byte[] { 2, 2, 0, 2, 128 + 9, 7 });
            Exception error = Assert.Throws<Exception>(() => ReadRadiance(file));
            Assert.Equal("RGBE file parsing error", error.Message);
            Assert.Equal("run exceeds scanline length", error.InnerException.InnerException.Message);
        }

        /// <summary>
        /// An uncompressed little-endian TIFF of 16-bit RGB pixels, one strip; a DNG (linear raw,
        /// DNGVersion 1.4, ExposureTime 1/125) when dng is set.
        /// </summary>
        private static void WriteTiff(string path, int width, int height, ushort[] rgb, bool dng, ushort orientation)
        {
            SortedDictionary<ushort, byte[]> tags = new SortedDictionary<ushort, byte[]>();
            List<byte> extra = new List<byte>();
            Func<ushort, ushort, uint, uint, byte[]> entry = (tag, type, count, value) =>
            {
                byte[] e = new byte[12];
                BitConverter.GetBytes(tag).CopyTo(e, 0);
                BitConverter.GetBytes(type).CopyTo(e, 2);
                BitConverter.GetBytes(count).CopyTo(e, 4);
                BitConverter.GetBytes(value).CopyTo(e, 8);
                return e;
            };
            int count = dng ? 13 : 11;
            uint extraOffset = (uint)(8 + 2 + count * 12 + 4);
            uint bitsOffset = extraOffset;
            extra.AddRange(new byte[] { 16, 0, 16, 0, 16, 0 });
            uint exposureOffset = extraOffset + (uint)extra.Count;
            extra.AddRange(BitConverter.GetBytes(1u));
            extra.AddRange(BitConverter.GetBytes(125u));
            uint dataOffset = extraOffset + (uint)extra.Count;
            tags[256] = entry(256, 4, 1, (uint)width);
            tags[257] = entry(257, 4, 1, (uint)height);
            tags[258] = entry(258, 3, 3, bitsOffset);
            tags[259] = entry(259, 3, 1, 1);
            tags[262] = entry(262, 3, 1, dng ? 34892u : 2u);
            tags[273] = entry(273, 4, 1, dataOffset);
            tags[274] = entry(274, 3, 1, orientation);
            tags[277] = entry(277, 3, 1, 3);
            tags[278] = entry(278, 4, 1, (uint)height);
            tags[279] = entry(279, 4, 1, (uint)(rgb.Length * 2));
            tags[284] = entry(284, 3, 1, 1);
            if (dng)
            {
                tags[33434] = entry(33434, 5, 1, exposureOffset);
                tags[50706] = entry(50706, 1, 4, 0x00000401);
            }
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new byte[] { 0x49, 0x49, 42, 0 });
                writer.Write(8u);
                writer.Write((ushort)tags.Count);
                foreach (byte[] e in tags.Values)
                {
                    writer.Write(e);
                }
                writer.Write(0u);
                writer.Write(extra.ToArray());
                foreach (ushort sample in rgb)
                {
                    writer.Write(sample);
                }
            }
        }

        /// <summary>
        /// Left half pure red, right half green above and blue below.
        /// </summary>
        private static ushort[] Pattern(int width, int height)
        {
            ushort[] rgb = new ushort[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int channel = x < width / 2 ? 0 : y < height / 2 ? 1 : 2;
                    rgb[(y * width + x) * 3 + channel] = (ushort)(40000 - 10000 * channel);
                }
            }
            return rgb;
        }

        [Fact]
        public void ImageData_Reads48BitTiffTopDownWithRedInBluePlane()
        {
            string path = Path.Combine(directory, "photo.tif");
            WriteTiff(path, 20, 16, Pattern(20, 16), false, 1);
            ImageData image = new ImageData(path, false);
            Assert.Equal(20, image.Width);
            Assert.Equal(16, image.Height);
            Assert.Equal(new Rectangle(0, 0, 20, 16), image.Bounds);
            Assert.Equal(40000, image.BlueChannel[0]);
            Assert.Equal(0, image.RedChannel[0]);
            Assert.Equal(30000, image.GreenChannel[19]);
            int lastRow = 15 * 20;
            Assert.Equal(20000, image.RedChannel[lastRow + 19]);
            Assert.Equal(0, image.GreenChannel[lastRow + 19]);
            image.Dispose();
        }

        [Fact]
        public unsafe void Buffers_SecondDisposeFreesNothing()
        {
            DicomImport.UShortBuffer channel = new DicomImport.UShortBuffer(4, 4);
            channel.Dispose();
            Assert.True(channel.GetPixelPointer() == null);
            channel.Dispose();
            Imaging.ByteBuffer display = new Imaging.ByteBuffer(4, 4);
            display.Dispose();
            Assert.True(display.GetPixelPointer() == null);
            display.Dispose();
        }

        [Fact]
        public void ImageData_ReadsLinearDngThroughDcraw()
        {
            string path = Path.Combine(directory, "photo.dng");
            WriteTiff(path, 32, 24, Pattern(32, 24), true, 1);
            ImageData image = new ImageData(path, true);
            Assert.Equal(32, image.Width);
            Assert.Equal(24, image.Height);
            Assert.Equal(125.0, image.Shutter, 6);
            Assert.Equal(40000, image.BlueChannel[0]);
            Assert.Equal(0, image.RedChannel[0]);
            Assert.Equal(30000, image.GreenChannel[31]);
            Assert.Equal(20000, image.RedChannel[23 * 32 + 31]);
            image.Dispose();

            // Orientation 6 turns the picture a quarter turn.
            WriteTiff(path, 32, 24, Pattern(32, 24), true, 6);
            image = new ImageData(path, true);
            Assert.Equal(24, image.Width);
            Assert.Equal(32, image.Height);
            image.Dispose();

            // An exposure time of 1/0 is one the header reader cannot take, so the photo loads
            // through the converter; its average level is the mean of the 8-bit display levels:
            // a quarter of the pixels at 30000 >> 8 = 117.
            WriteTiff(path, 32, 24, Pattern(32, 24), true, 1);
            byte[] file = File.ReadAllBytes(path);
            BitConverter.GetBytes(0u).CopyTo(file, 8 + 2 + 13 * 12 + 4 + 6 + 4);
            File.WriteAllBytes(path, file);
            image = new ImageData(path, true);
            Assert.Equal(0.0, image.Shutter);
            Assert.Equal(30000, image.GreenChannel[31]);
            Assert.Equal((1.0 + 117 * 32 * 24 / 4) / (32 * 24), image.AverageLevel, 6);
            image.Dispose();
        }

        [Fact]
        public void RawConverter_WritesLinearPpmOrNull()
        {
            string path = Path.Combine(directory, "photo.dng");
            WriteTiff(path, 32, 24, Pattern(32, 24), true, 1);
            string ppm = RawConverter.ConvertToPpm(path);
            byte[] data = File.ReadAllBytes(ppm);
            File.Delete(ppm);
            string header = "P6\n32 24\n65535\n";
            Assert.Equal(header, Encoding.ASCII.GetString(data, 0, header.Length));
            // Big-endian 16-bit samples: the first pixel is the pattern's red, 40000.
            Assert.Equal(40000, data[header.Length] * 256 + data[header.Length + 1]);

            string text = Path.Combine(directory, "notes.dng");
            File.WriteAllText(text, "not a raw photo");
            Assert.Null(RawConverter.ConvertToPpm(text));
            Exception error = Assert.Throws<Exception>(() => new ImageData(text, true));
            Assert.Equal("File open error", error.Message);
        }
    }
}
