using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Codecs;
using DicomImport;
using Imaging;
using JpegTransforms;
using Xunit;

namespace HdrToneMapping.Tests
{
    /// <summary>
    /// Each test gets a fresh ImageContext whose preferences live in a new folder, deleted after
    /// the test.
    /// </summary>
    public abstract class FolderTests : IDisposable
    {
        protected const string FileName = "prefs.xml";

        protected readonly string directory = Path.Combine(Path.GetTempPath(), "hdr-tests-" + Guid.NewGuid().ToString("N"));

        protected FolderTests()
        {
            Imaging2.ImageState.Context = new ImageContext(directory, FileName);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }
    }

    [Collection("ImageState")]
    public class EngineTests : FolderTests
    {
        /// <summary>
        /// A textured scene in 0..1 at every whole point, so a shifted frame has content at its
        /// edges too.
        /// </summary>
        private static double Texture(int x, int y)
        {
            return (Math.Sin(0.37 * x + 0.11 * y) + Math.Sin(0.29 * y - 0.07 * x) + Math.Sin(0.08 * x) + Math.Sin(0.1 * y) + 4.0) / 8.0;
        }

        /// <summary>
        /// The scene's three channels at one point, in the order of the planes (byte 0, 1, 2).
        /// </summary>
        private static double[] Scene(int x, int y, double low, double stops)
        {
            double s = low * Math.Pow(2.0, stops * Texture(x, y));
            return new[] { 0.6 * s, s, 0.8 * s };
        }

        /// <summary>
        /// Byte 2 of a 24bpp pixel is red, byte 0 blue.
        /// </summary>
        private static double Luminance(double[] channels)
        {
            return 0.114 * channels[0] + 0.587 * channels[1] + 0.299 * channels[2];
        }

        /// <summary>
        /// An 8-bit PNG of the scene at one exposure, its content moved so that pixel (x, y)
        /// shows the scene at (x + shiftX, y + shiftY).
        /// </summary>
        private unsafe string SavePhoto(string name, int width, int height, double exposure, int shiftX, int shiftY)
        {
            string path = Path.Combine(directory, name);
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                for (int y = 0; y < height; y++)
                {
                    byte* pixel = (byte*)bits.Scan0 + y * bits.Stride;
                    for (int x = 0; x < width; x++)
                    {
                        foreach (double channel in Scene(x + shiftX, y + shiftY, 8.0, 5.0))
                        {
                            *pixel++ = (byte)Math.Min(255.0, Math.Round(channel * exposure));
                        }
                    }
                }
                bitmap.UnlockBits(bits);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// A 48-bit TIFF of the scene at one exposure, moved as SavePhoto moves it. The first
        /// sample of each pixel is the scene's byte 2 channel, as a file holds red first.
        /// </summary>
        private unsafe string SaveTiff(string name, int width, int height, double exposure, int shiftX, int shiftY)
        {
            string path = Path.Combine(directory, name);
            uint tiff = HdrMerge.TiffWriter.Create(width, height);
            for (int y = 0; y < height; y++)
            {
                ushort* sample = (ushort*)global::Color.MemoryUtil.RowPointer(tiff, height - 1 - y);
                for (int x = 0; x < width; x++)
                {
                    double[] channels = Scene(x + shiftX, y + shiftY, 60.0, 10.0);
                    for (int channel = 2; channel >= 0; channel--)
                    {
                        *sample++ = (ushort)Math.Min(65535.0, Math.Round(channels[channel] * exposure));
                    }
                }
            }
            HdrMerge.TiffWriter.Save(path, tiff);
            HdrMerge.TiffWriter.Free(tiff);
            return path;
        }

        /// <summary>
        /// A small grey JPEG whose EXIF holds ExposureTime 1/denominator (or numerator/1 when
        /// denominator is 1).
        /// </summary>
        private string SaveTimedPhoto(string name, uint numerator, uint denominator)
        {
            string path = Path.Combine(directory, name);
            MemoryStream jpeg = new MemoryStream();
            using (Bitmap bitmap = new Bitmap(8, 4, PixelFormat.Format24bppRgb))
            {
                bitmap.Save(jpeg, ImageFormat.Jpeg);
            }
            MemoryStream exif = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(exif);
            writer.Write(Encoding.ASCII.GetBytes("Exif\0\0II*\0"));
            writer.Write(8u);
            writer.Write((ushort)1); writer.Write((ushort)34665); writer.Write((ushort)4); writer.Write(1u); writer.Write(26u); writer.Write(0u);
            writer.Write((ushort)1); writer.Write((ushort)33434); writer.Write((ushort)5); writer.Write(1u); writer.Write(44u); writer.Write(0u);
            writer.Write(numerator); writer.Write(denominator);
            byte[] segment = exif.ToArray();
            byte[] image = jpeg.ToArray();
            using (FileStream file = File.Create(path))
            {
                file.Write(image, 0, 2);
                file.Write(new byte[] { 0xFF, 0xE1, (byte)((segment.Length + 2) >> 8), (byte)(segment.Length + 2) }, 0, 4);
                file.Write(segment, 0, segment.Length);
                file.Write(image, 2, image.Length - 2);
            }
            return path;
        }

        /// <summary>
        /// Every pixel's luminance and first channel, over the scene at (x + shiftX, y + shiftY),
        /// lie within 5% of factor.
        /// </summary>
        private static void AssertProportional(ImageBuffer image, double factor, double low, double stops, int shiftX, int shiftY)
        {
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int pixel = y * image.Width + x;
                    double[] scene = Scene(x + shiftX, y + shiftY, low, stops);
                    Assert.InRange(image.AlphaPlane[pixel] / Luminance(scene), 0.95 * factor, 1.05 * factor);
                    Assert.InRange(image.RedPlane[pixel] * image.AlphaPlane[pixel] / scene[0], 0.95 * factor, 1.05 * factor);
                }
            }
        }

        [Fact]
        public void LoadLdr_ThreeExposuresGiveRadianceOfTheScene()
        {
            // One stop apart and without EXIF, so the ladder 2, 1, 0.5 matches the exposures
            // 0.5, 1, 2; the brightest photo is blown out where the scene passes 127.
            string[] files =
            {
                SavePhoto("bright.png", 48, 32, 2.0, 0, 0),
                SavePhoto("dark.png", 48, 32, 0.5, 0, 0),
                SavePhoto("middle.png", 48, 32, 1.0, 0, 0),
            };
            using (ImageDocument document = ImageDocument.LoadLdr(files, false, null))
            {
                ImageBuffer image = document.Data;
                Assert.Equal(48, image.Width);
                Assert.Equal(32, image.Height);
                AssertProportional(image, 1.0, 8.0, 5.0, 0, 0);
            }
        }

        [Fact]
        public void LoadLdr_AutoAlignFindsKnownShiftAndCrops()
        {
            // The brightest photo shows the scene 5 pixels right and 3 up of the others.
            string[] files =
            {
                SavePhoto("dark.png", 96, 80, 0.5, 0, 0),
                SavePhoto("middle.png", 96, 80, 1.0, 0, 0),
                SavePhoto("bright.png", 96, 80, 2.0, 5, -3),
            };
            using (ImageDocument document = ImageDocument.LoadLdr(files, true, null))
            {
                ImageBuffer image = document.Data;
                Assert.Equal(91, image.Width);
                Assert.Equal(77, image.Height);
                AssertProportional(image, 1.0, 8.0, 5.0, 5, 0);
            }
        }

        [Fact]
        public void Merge_BlownOutInEveryPhotoTakesTheLargestValueTimesWeight()
        {
            string[] files = { Path.Combine(directory, "white1.png"), Path.Combine(directory, "white2.png") };
            using (Bitmap bitmap = new Bitmap(2, 2, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(System.Drawing.Color.White);
                }
                bitmap.Save(files[0], ImageFormat.Png);
                bitmap.Save(files[1], ImageFormat.Png);
            }
            using (ImageDocument document = ImageDocument.LoadLdr(files, false, null))
            {
                // The ladder weighs the two photos 2 and 1; blown out in both, a pixel takes
                // 255 x 2.
                Assert.Equal(510f, document.Data.AlphaPlane[0], 3);
                Assert.Equal(1f, document.Data.RedPlane[0], 5);
            }
        }

        private static double ExposureLimit(params string[] files)
        {
            using (HdrMerge.HdrMerger merger = new HdrMerge.HdrMerger(null))
            {
                foreach (string file in files)
                {
                    merger.AddPhoto(new global::Color.Photo(file));
                }
                merger.NormalizeExposures();
                merger.ComputeOffsets();
                Assert.Equal(8, merger.CropWidth);
                Assert.Equal(4, merger.CropHeight);
                return merger.ComputeExposureLimit();
            }
        }

        [Fact]
        public void NormalizeExposures_LadderWeightsAndUncroppedSize()
        {
            // Without EXIF: weights 2, 1, 0.5 (2 stops); one photo has no range.
            string[] plain = new string[3];
            for (int i = 0; i < 3; i++)
            {
                plain[i] = SavePhoto(i + ".png", 8, 4, 0.25 * (1 << i), 0, 0);
            }
            Assert.Equal(12.0, ExposureLimit(plain[0]));
            Assert.Equal(14.0, ExposureLimit(plain));

            // EXIF times are kept as they are: 1/400 to 1/25 is 4 stops.
            string fast = SaveTimedPhoto("fast.jpg", 1, 400);
            string mid = SaveTimedPhoto("mid.jpg", 1, 100);
            string slow = SaveTimedPhoto("slow.jpg", 1, 25);
            Assert.Equal(16.0, ExposureLimit(fast, mid, slow), 6);
            // Two times within 10% of each other fall back to the ladder.
            Assert.Equal(14.0, ExposureLimit(fast, SaveTimedPhoto("near.jpg", 1, 380), slow));
            // A range of 15 stops is capped at 24.
            Assert.Equal(24.0, ExposureLimit(SaveTimedPhoto("flash.jpg", 1, 8000), SaveTimedPhoto("night.jpg", 4, 1)));
            // Not preferring EXIF data, the ladder is used.
            Imaging2.ImageState.Context.preferExifData.SetValue(false);
            Assert.Equal(14.0, ExposureLimit(fast, mid, slow));
        }

        [Fact]
        public void PhotoStack_WeightsAndBoundsAsMergeMdrRunsThem()
        {
            // Two stops apart, darkest first: the ladder 0.008, 0.002, 0.0005 matches exposures
            // 0.25, 1, 4. The brightest shows the scene 4 pixels left and 2 down of the others.
            using (PhotoStack stack = new PhotoStack(null))
            {
                stack.AddPhoto(new ImageData(SaveTiff("dark.tif", 64, 48, 0.25, 0, 0), false));
                stack.AddPhoto(new ImageData(SaveTiff("middle.tif", 64, 48, 1.0, 0, 0), false));
                stack.AddPhoto(new ImageData(SaveTiff("bright.tif", 64, 48, 4.0, -4, 2), false));
                stack.NormalizeExposures();
                stack.AlignPhotos();
                stack.ComputeBounds();
                stack.FillSaturatedPixels();
                Assert.Equal(16.0, stack.ComputeTargetEv());
                using (ImageBuffer image = stack.BuildHdrImageAtEv(stack.ComputeTargetEv()))
                {
                    Assert.Equal(60, image.Width);
                    Assert.Equal(46, image.Height);
                    AssertProportional(image, 0.002 / 25.6, 60.0, 10.0, 0, 2);
                }
            }
        }

        [Fact]
        public unsafe void SingleRawPhoto_KeepsItsDynamicRangeBelowMaximum()
        {
            // One photo weighs 0.002 / 25.6; 4 stops below the brightest, 60000, lies 3750.
            Imaging2.ImageState.Context.singleRawDynamicRange.SetValue(4);
            ushort[] values = { 10, 100, 1000, 10000, 60000, 30000, 5, 2000 };
            string path = Path.Combine(directory, "raw.tif");
            uint tiff = HdrMerge.TiffWriter.Create(4, 2);
            for (int y = 0; y < 2; y++)
            {
                ushort* sample = (ushort*)global::Color.MemoryUtil.RowPointer(tiff, 1 - y);
                for (int x = 0; x < 12; x++)
                {
                    sample[x] = values[y * 4 + x / 3];
                }
            }
            HdrMerge.TiffWriter.Save(path, tiff);
            HdrMerge.TiffWriter.Free(tiff);

            double scale = 0.002 / 25.6;
            using (PhotoStack stack = new PhotoStack(null))
            {
                stack.AddPhoto(new ImageData(path, true));
                stack.NormalizeExposures();
                using (ImageBuffer image = stack.BuildHdrImage())
                {
                    double logSum = 0.0;
                    for (int pixel = 0; pixel < 8; pixel++)
                    {
                        double expected = Math.Max((int)values[pixel], 3750) * scale;
                        Assert.Equal(expected, image.AlphaPlane[pixel], 1e-6 * expected);
                        logSum += Math.Log(expected);
                    }
                    Assert.Equal(60000 * scale, image.Maximum, 1e-6);
                    Assert.Equal(3750 * scale, image.Minimum, 1e-7);
                    Assert.Equal(Math.Exp(logSum / 8), image.Exposure, 1e-6);
                    Assert.True(image.Gamma > 0f);
                }
            }
        }

        private static unsafe float[] ToneMap(float[] luminance, float maximum, float gamma, float mid, float contrastStrength)
        {
            float[] pixels = new float[luminance.Length];
            fixed (float* source = luminance, target = pixels)
            {
                global::Color.FrameAligner.ToneMapFtb(source, target, luminance.Length, 1, maximum, gamma, mid, contrastStrength);
            }
            return pixels;
        }

        [Fact]
        public void FtbOperator_RangeAndOrder()
        {
            float[] luminance = { 0.001f, 0.01f, 0.1f, 1f, 10f, 100f };
            float[] normal = ToneMap(luminance, 100f, 0.5f, 1f, 0.5f);
            Assert.InRange(normal[0], 0f, 255f);
            for (int i = 1; i < normal.Length; i++)
            {
                Assert.True(normal[i] > normal[i - 1]);
            }
            Assert.Equal(255f, normal[5], 3);

            // A lower mid point shows every value below the maximum brighter.
            float[] brighter = ToneMap(luminance, 100f, 0.5f, 0.25f, 0.5f);
            for (int i = 0; i < 5; i++)
            {
                Assert.True(brighter[i] > normal[i]);
            }
            // Less contrast strength narrows the spread from darkest to brightest.
            float[] flatter = ToneMap(luminance, 100f, 0.5f, 1f, 0f);
            Assert.True(flatter[5] - flatter[0] < normal[5] - normal[0]);
            // A mid point pushed below zero shows everything white but black.
            float[] white = ToneMap(new[] { 0f, 0.001f }, 100f, 0.5f, -1f, 0.5f);
            Assert.Equal(new[] { 0f, 255f }, white);
        }

        private static unsafe byte[] Render(float gamma, bool grey, float black, float white, float r, float g, float b)
        {
            using (ImageBuffer data = new ImageBuffer(3, 1))
            using (FloatImage pixels = new FloatImage(3, 1))
            using (Bitmap preview = new Bitmap(3, 1))
            {
                float[] levels = { 10f, 110f, 250f };
                for (int i = 0; i < 3; i++)
                {
                    pixels[i] = levels[i];
                    data.RedPlane[i] = 1.5f;
                    data.GreenPlane[i] = 1f;
                    data.BluePlane[i] = 0.25f;
                }
                Codecs.PreviewRenderer.Render(gamma, preview, data, pixels, grey, black, white, r, g, b);
                BitmapData bits = preview.LockBits(new Rectangle(0, 0, 3, 1), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                byte[] bytes = new byte[9];
                for (int i = 0; i < 9; i++)
                {
                    bytes[i] = ((byte*)bits.Scan0)[i];
                }
                preview.UnlockBits(bits);
                return bytes;
            }
        }

        [Fact]
        public void Renderer_BlackWhitePointsColourBalanceAndGamma()
        {
            // Level 10 lies below black 20, 110 halfway to white 200 (128), 250 above it (256);
            // red, green, blue planes go to bytes 0, 1, 2 with balance +5, 0, -5.
            Assert.Equal(new byte[] { 5, 0, 0, 197, 128, 27, 255, 255, 59 }, Render(1f, false, 20f, 200f, 5f, 0f, -5f));
            // Gamma 0.5 takes the root of each channel ratio.
            Assert.Equal(new byte[] { 0, 0, 0, 156, 128, 64, 255, 255, 128 }, Render(0.5f, false, 20f, 200f, 0f, 0f, 0f));
            // Grey shows the level alone in every channel.
            Assert.Equal(new byte[] { 5, 0, 0, 133, 128, 123, 255, 255, 251 }, Render(1f, true, 20f, 200f, 5f, 0f, -5f));
        }
    }
}
