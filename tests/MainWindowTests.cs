/*
 * Drives the program's windows through WinForms on the test thread: ShowMainWindow opens the main
 * window with a timer that closes and counts start forms, OpenHdr loads a Radiance file from
 * WriteRedAndGrey into a result window, and Pump runs the message loop until a condition holds.
 * Private members of ToneMapForm are reached by reflection through Call and CanvasOf, so tests can
 * save, copy or rerun tone mapping without the menus. Each test gets a fresh preferences folder
 * from FolderTests, and the main windows a test opens are closed in finally blocks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Core;
using DicomImport;
using HdrMerge;
using Imaging;
using Imaging2;
using ToneMapping;
using Xunit;

// The windows and the shared ImageState of the program are used by several test classes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HdrToneMapping.Tests
{
    [Collection("ImageState")]
    public class MainWindowTests : FolderTests
    {
        /// <summary>
        /// A 32x16 Radiance file: the left half pure red, the right half grey.
        /// </summary>
        private string WriteRedAndGrey()
        {
            string path = Path.Combine(directory, "red.hdr");
            ImageBuffer image = new ImageBuffer(32, 16);
            for (int i = 0; i < 32 * 16; i++)
            {
                // Columns 0 to 15 form the red half: pixel 40 lies in row 1, column 8, and is red.
                bool red = i % 32 < 16;
                // The file's first sample (red) comes from the blue plane, by the colour rule.
                image.BluePlane[i] = 1f;
                image.GreenPlane[i] = red ? 0f : 1f;
                image.RedPlane[i] = red ? 0f : 1f;
                // The alpha plane carries each pixel's level and the other planes its channel
                // ratios, as AssertProportional reads them: level 1 for the red half, 0.5 for the
                // grey half, whose ratios are all 1.
                image.AlphaPlane[i] = red ? 1f : 0.5f;
            }
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                new RadianceCodec().WriteImage(image, stream, path, null);
            }
            // The file now holds the pixels, so the buffer is released before the path is
            // returned.
            image.Dispose();
            return path;
        }

        private static void Pump(Func<bool> done)
        {
            // Pump gives up after 30 seconds without failing; the assertion that follows the call
            // then reports what did not happen.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                // DoEvents lets timers, paints and work posted to the UI thread run on this thread
                // while the loop waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static object Call(object target, string method, params object[] arguments)
        {
            // Only non-public instance methods are found; an unknown name makes GetMethod return
            // null and the call throw, and an exception inside the method reaches the test wrapped
            // in a TargetInvocationException.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        /// <summary>
        /// Shows the main window and, until it closes, closes each start form it shows, counting them.
        /// </summary>
        private HDRMainForm ShowMainWindow()
        {
            // A WinForms timer ticks on this thread only while messages are pumped, so start forms
            // are closed during Pump and other DoEvents calls.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
            closer.Interval = 50;
            closer.Tick += delegate
            {
                // Closing a form removes it from OpenForms, so the loop walks a copy of the
                // collection.
                foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
                {
                    // Only a visible start form is counted, so one created but not yet shown waits
                    // for a later tick.
                    if (open.Name == "StartForm" && open.Visible)
                    {
                        startForms++;
                        open.Close();
                    }
                }
            };
            closer.Start();
            HDRMainForm main = new HDRMainForm();
            // The timer runs for as long as the main window is open, so start forms shown later in
            // a test are counted too.
            main.FormClosed += delegate { closer.Stop(); };
            main.Show();
            // Returns once the first start form has been closed, or after Pump's 30 seconds.
            Pump(() => startForms > 0);
            return main;
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so the count starts at zero in every test.
        /// </summary>
        private int startForms;

        private static ImageCanvas CanvasOf(ToneMapForm form)
        {
            // The canvas is a private field, read by reflection; OpenHdr waits on its image to
            // know a run has drawn.
            return (ImageCanvas) typeof(ToneMapForm).GetField("canvas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Opens the Radiance file in a result window and waits for its first tone-mapping run.
        /// </summary>
        private static ToneMapForm OpenHdr(HDRMainForm main, string path)
        {
            LoadRequest job = new LoadRequest();
            job.Kind = ImageKind.HDR;
            job.FileName = path;
            // OpenImage hands back the form without waiting for its run, hence the Pump on the
            // canvas image.
            ToneMapForm form = main.OpenImage(job);
            Pump(() => CanvasOf(form).GetImage() != null);
            return form;
        }

        [Fact]
        public void MainWindow_OpensHdrFileIntoToneMappedResultWindow()
        {
            HDRMainForm main = ShowMainWindow();
            try
            {
                // The ampersands mark the menus' access keys.
                Assert.Equal(new[] { "&File", "&Tools", "&Help" }, new[] { main.MainMenuStrip.Items[0].Text, main.MainMenuStrip.Items[1].Text, main.MainMenuStrip.Items[2].Text });

                ToneMapForm form = OpenHdr(main, WriteRedAndGrey());
                ImageCanvas canvas = CanvasOf(form);

                Assert.Same(main, form.MdiParent);
                Assert.Equal(32, form.Document.Width);
                Assert.Equal("Running Tone Mapping...", form.GetSession().Message);
                // Column 4 lies in the red half and column 24 in the grey half of the
                // 32-pixel-wide image.
                System.Drawing.Color red = canvas.GetImage().GetPixel(4, 4);
                Assert.True(red.R > 150 && red.G < 40 && red.B < 40, red.ToString());
                System.Drawing.Color grey = canvas.GetImage().GetPixel(24, 4);
                Assert.True(Math.Abs(grey.R - grey.B) < 8 && Math.Abs(grey.G - grey.B) < 8, grey.ToString());
                form.Close();
                Pump(() => form.IsDisposed);
                // The closer timer keeps running while the result window closes, so a start form
                // shown then would raise the count above 1.
                Assert.Equal(1, startForms);
            }
            finally
            {
                // Closing in finally keeps a failed test from leaving its main window open for the
                // next one.
                main.Close();
                main.Dispose();
            }
        }

        [Fact]
        public void Save48BitTiff_ScalesLevelsByChannelsAndClamps()
        {
            // The form is never shown; setting Document is enough for the private save and copy
            // methods.
            ToneMapForm form = new ToneMapForm();
            form.Document = ImageDocument.LoadHdr(WriteRedAndGrey(), null);
            ImageDocument document = form.Document;
            // Pixel 0 (top left): level above the white point, channels 0.25, 0.5 and 2 (too bright).
            // Pixel 1: level 128 of 0..255, all channels 1. Pixel 2: level below the black point.
            for (int i = 0; i < 32 * 16; i++)
            {
                // Zero levels for every pixel, so only pixels 0 and 1 carry the values set below.
                document.Pixels[i] = 0f;
            }
            document.Pixels[0] = 300f;
            document.Data.RedPlane[0] = 0.25f;
            document.Data.GreenPlane[0] = 0.5f;
            document.Data.BluePlane[0] = 2f;
            document.Pixels[1] = 128f;
            document.Data.RedPlane[1] = 1f;
            document.Data.GreenPlane[1] = 1f;
            document.Data.BluePlane[1] = 1f;
            // Gamma 1 keeps the mapping linear, and black 0 with white 255 spreads the levels over
            // the full 16-bit range.
            document.Gamma = 1f;
            document.BlackPoint = 0f;
            document.WhitePoint = 255f;
            document.RedBalance = 0f;
            document.GreenBalance = 1f;
            document.BlueBalance = -1f;
            string path = Path.Combine(directory, "out.tif");

            // The expected top row works out as: level 128 of 255 gives 128 × 257 = 32896, and a
            // balance of 1 moves a sample by 256, so pixel 1 expects 32896 − 256, 32896 + 256 and
            // 32896; pixel 0 expects 65535 for its ratio of 2, and 32768 + 256 and 16384 for 0.5
            // and 0.25, as a full level would give; pixel 2 at level 0 keeps only the green
            // balance's 256, the blue one's −256 ending at 0.
            Call(form, "Save48BitTiff", path);

            // The saved file is reopened as a handle that must be closed, which the finally block
            // does.
            uint tiff = TiffWriter.OpenImage(path);
            try
            {
                Assert.Equal(48u, TiffWriter.GetBPP(tiff));
                ushort[] top = new ushort[9];
                unsafe
                {
                    // FreeImage keeps rows bottom-up: the top row of the picture is the last one.
                    ushort* row = (ushort*) global::Color.MemoryUtil.RowPointer(tiff, 15).ToPointer();
                    // Nine samples are the three samples of each of the first three pixels.
                    for (int i = 0; i < 9; i++)
                    {
                        top[i] = row[i];
                    }
                }
                // Samples are R, G, B; the file's red is the blue plane, with the blue balance.
                Assert.Equal(new ushort[] { 65535, 32768 + 256, 16384, 32896 - 256, 32896 + 256, 32896, 0, 256, 0 }, top);
            }
            finally
            {
                TiffWriter.CloseImage(tiff);
            }
        }

        [Fact]
        public void CopyToClipboard_RefusesMoreThan4194304Pixels()
        {
            ToneMapForm form = new ToneMapForm();
            form.Document = ImageDocument.LoadHdr(WriteRedAndGrey(), null);
            form.Document.Preview = new Bitmap(2049, 2048);
            // 2049 × 2048 = 4196352 pixels passes the limit of 4194304 = 2048 × 2048, while 2048 ×
            // 2048 sits exactly on it and is copied.
            Assert.False((bool) Call(form, "CopyToClipboard"));
            form.Document.Preview = new Bitmap(2048, 2048);
            Assert.True((bool) Call(form, "CopyToClipboard"));
        }

        [Fact]
        public void InfoBox_ShowsHistogramBesideTheWindowAndHides()
        {
            Form owner = new Form();
            owner.Show();
            int painted = 0;
            PaintEventHandler paint = delegate { painted++; };
            try
            {
                // Toggling the same owner three times shows, hides and shows the box again; the
                // paint handler passed with a toggle is called when the box paints.
                AppHost.InfoBox.Toggle(owner, false, paint);
                Pump(() => painted > 0);
                Assert.True(painted > 0);
                Form toolbox = FindToolbox();
                Assert.True(toolbox.Visible);
                AppHost.InfoBox.Toggle(owner, false, paint);
                Assert.False(toolbox.Visible);
                AppHost.InfoBox.Toggle(owner, false, paint);
                Assert.True(toolbox.Visible);
                // Another window's toggle takes the box over; its closing hides it, the first
                // window's closing leaves it alone.
                Form other = new Form();
                int otherPainted = 0;
                AppHost.InfoBox.Toggle(other, false, delegate { otherPainted++; });
                Pump(() => otherPainted > 0);
                Assert.True(toolbox.Visible && otherPainted > 0);
                AppHost.InfoBox.Toggle(owner, true, null);
                Assert.True(toolbox.Visible);
                AppHost.InfoBox.Toggle(other, true, null);
                Assert.False(toolbox.Visible);
            }
            finally
            {
                owner.Close();
            }

            // A result window's box repaints with the histogram of each new run.
            HDRMainForm main = ShowMainWindow();
            try
            {
                ToneMapForm form = OpenHdr(main, WriteRedAndGrey());
                // The button shows the histogram box for this result window; the panel's Paint
                // handler added next counts its repaints.
                form.infoBoxButton.PerformClick();
                int repainted = 0;
                ((HistogramToolbox) FindToolbox()).HistogramPanel().Paint += delegate { repainted++; };
                Pump(() => repainted > 0);
                // A copy of the histogram bitmap keeps its current pixels to compare with after
                // the darker run.
                Bitmap before = (Bitmap) form.Document.HdrHistogramImage.Clone();
                repainted = 0;
                ParameterSet darker = ParameterSet.Clone(form.Document.Settings);
                // Lum is lowered to -30 and flagged for update in the cloned settings, which
                // RunToneMapping then receives directly.
                darker.GetParameter("Lum").SetValue(-30);
                darker.GetParameter("Lum").NeedsUpdate = true;
                Call(form, "RunToneMapping", new SettingsRequest(darker, true));
                // Waits for both a canvas image and a repaint of the panel after the run.
                Pump(() => CanvasOf(form).GetImage() != null && repainted > 0);
                Assert.True(repainted > 0, "repainted");
                int changed = 0;
                // Any differing pixel in the 256 × 100 area counts as a changed histogram.
                for (int x = 0; x < 256; x++)
                {
                    for (int y = 0; y < 100; y++)
                    {
                        if (before.GetPixel(x, y) != form.Document.HdrHistogramImage.GetPixel(x, y))
                            changed++;
                    }
                }
                Assert.True(changed > 0, "changed");
            }
            finally
            {
                main.Close();
                main.Dispose();
            }
        }

        [Fact]
        public void Histogram_OfOnlyBlackAndWhiteDrawsTheirBarsAndOutlines()
        {
            HistogramPanel histogram = new HistogramPanel();
            // Only bins 0 and 255 hold counts, so column 128 in the middle of the area shows
            // background.
            histogram.Luminance[0] = histogram.Red[0] = histogram.Green[0] = histogram.Blue[0] = 10;
            histogram.Luminance[255] = histogram.Red[255] = histogram.Green[255] = histogram.Blue[255] = 10;
            using (Bitmap image = new Bitmap(256, 100))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    histogram.DrawHistogram(graphics, new Rectangle(0, 0, 256, 100), true, true);
                }
                // The bar of bin 0 and the outline from bin 0 to bin 1 rise over the background.
                Assert.NotEqual(image.GetPixel(128, 50), image.GetPixel(0, 50));
                Assert.NotEqual(image.GetPixel(128, 50), image.GetPixel(1, 50));
            }
        }

        private static Form FindToolbox()
        {
            // Returns the first open HistogramToolbox, or null when none is open, in which case a
            // caller's Visible check throws.
            foreach (Form open in Application.OpenForms)
            {
                if (open is HistogramToolbox)
                    return open;
            }
            return null;
        }
    }
}
