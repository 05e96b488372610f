/*
 * Drives the tone-mapping preview code against a synthetic HDR image, which LoadGradient writes
 * through RadianceCodec as a 16x16 gradient and reloads as an ImageDocument for each test. The
 * tests apply settings to that document and work the ToneMapPreview pane, ToneMapDialog and
 * GradientSlider. Where a user would act, they reach private fields and protected handlers by
 * reflection. Notifications are observed through handlers subscribed to the static AppHost
 * notifiers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Core;
using DicomImport;
using Imaging;
using Imaging2;
using ToneMapping;
using Xunit;

namespace HdrToneMapping.Tests
{
    /// <summary>
    /// Classes in one xUnit collection never run in parallel with each other; this class shares its
    /// collection with SettingsTests, and its tests subscribe to static AppHost notifiers.
    /// </summary>
    [Collection("ImageState")]
    public class PreviewTests : FolderTests
    {
        /// <summary>
        /// A 16x16 grey HDR image whose luminance doubles every 16 pixels, loaded as the program
        /// loads a .hdr file.
        /// </summary>
        private ImageDocument LoadGradient()
        {
            // The "N" form of a GUID gives each call its own file name, since the dialog tests
            // load two gradients into one directory.
            string path = Path.Combine(directory, Guid.NewGuid().ToString("N") + ".hdr");
            ImageBuffer image = new ImageBuffer(16, 16);
            for (int i = 0; i < 256; i++)
            {
                image.RedPlane[i] = 1f;
                image.GreenPlane[i] = 1f;
                image.BluePlane[i] = 1f;
                // Colour channels stay at 1 and the varying value goes into AlphaPlane as 2^(i/16
                // - 8): i = 0 gives 1/256, i = 16 gives 1/128, i = 128 gives 1 and i = 200 gives
                // 2^4.5, about 22.6, so each step of 16 pixels doubles it.
                image.AlphaPlane[i] = (float)Math.Pow(2.0, i / 16.0 - 8.0);
            }
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                // Because the image is reloaded through ImageDocument.LoadHdr, each test sees it
                // only as it comes back from the .hdr file.
                new RadianceCodec().WriteImage(image, stream, path, null);
            }
            image.Dispose();
            return ImageDocument.LoadHdr(path, null);
        }

        [Fact]
        public void ParameterSetFile_WrittenAndReadBack()
        {
            // Written as ToneMapDialog's Save writes it, read as its Load reads it.
            ParmsKeeper keeper = new ParmsKeeper(directory, "both.wps");
            // AttrCount 2 keeps a left and a right operator set; the two sides get distinct
            // values, including a negative luminance, so swapped or lost fields fail the checks
            // below.
            keeper.AttrCount.SetValue(2);
            keeper.TmoModelL.SetValue(0);
            keeper.StrengthL.SetValue(30);
            keeper.LuminanceL.SetValue(-12);
            keeper.GammaL.SetValue(75);
            keeper.FillLightL.SetValue(5);
            keeper.TmoModelR.SetValue(1);
            keeper.StrengthR.SetValue(80);
            keeper.LuminanceR.SetValue(25);
            keeper.GammaR.SetValue(40);
            keeper.FillLightR.SetValue(60);
            keeper.Writeout();

            ParmsKeeper reread = new ParmsKeeper(directory, "both.wps");
            Assert.Equal(2, reread.AttrCount.GetValue());
            Assert.Equal(new[] { 0, 30, -12, 75, 5 }, new[] { reread.TmoModelL.GetValue(), reread.StrengthL.GetValue(), reread.LuminanceL.GetValue(), reread.GammaL.GetValue(), reread.FillLightL.GetValue() });
            Assert.Equal(new[] { 1, 80, 25, 40, 60 }, new[] { reread.TmoModelR.GetValue(), reread.StrengthR.GetValue(), reread.LuminanceR.GetValue(), reread.GammaR.GetValue(), reread.FillLightR.GetValue() });
        }

        [Fact]
        public void ParameterSet_ToString_LabelsEachOperator()
        {
            ParameterSet set = new ParameterSet();
            foreach (Parameter parameter in new Parameter[] { Parameter.CreateTmoIndex(), Parameter.CreateStrength(), Parameter.CreateLum(), Parameter.CreateGamma(), Parameter.CreateFillLight() })
            {
                set.Add(parameter.Name, parameter);
            }
            set.GetParameter("Strength").SetValue(30);
            set.GetParameter("Lum").SetValue(-5);
            set.GetParameter("Gamma").SetValue(100);
            set.GetParameter("FillLight").SetValue(25);

            set.GetParameter("TMOIndex").SetValue(0);
            // With operator 0 the label starts "FTB:" and shows Strength as C, Lum as B and Gamma
            // as CS, leaving FillLight 25 out; with operator 1 it starts "DR:", Strength becomes D
            // and FillLight appears as SBU.
            Assert.Equal("FTB:  C30  B-5  CS100", set.ToString());
            set.GetParameter("TMOIndex").SetValue(1);
            Assert.Equal("DR:  D30  B-5  CS100  SBU25", set.ToString());
            // Missing parameters are left out of the label.
            Assert.Equal("", new ParameterSet().ToString());
        }

        [Fact]
        public void ApplySettings_RunsOperatorOnlyWhenToneMappingInputChanges()
        {
            using (ImageDocument doc = LoadGradient())
            {
                // The first apply maps the unchanged settings, and pixel 200 (row 12, column 8,
                // input about 22.6) is kept as the reference.
                doc.ApplySettings(new SettingsRequest(ParameterSet.Clone(doc.Settings), false));
                float mapped = doc.Pixels[200];
                // The operator never writes a negative level, so this mark shows whether it ran.
                doc.Pixels[200] = -1f;

                // Only BlackPoint is flagged: the document's BlackPoint becomes 10 but the marked
                // pixel stays -1, so a levels change must not rerun the tone-mapping operator.
                ParameterSet levels = ParameterSet.Clone(doc.Settings);
                levels.GetParameter("BlackPoint").SetValue(10);
                levels.GetParameter("BlackPoint").NeedsUpdate = true;
                doc.ApplySettings(new SettingsRequest(levels, false));
                Assert.Equal(-1f, doc.Pixels[200]);
                Assert.Equal(10f, doc.BlackPoint);

                // Flagging Strength without changing its value is enough to rerun the operator,
                // which restores the same mapped value and clears the flag in the committed
                // settings.
                ParameterSet strength = ParameterSet.Clone(doc.Settings);
                strength.GetParameter("Strength").NeedsUpdate = true;
                doc.ApplySettings(new SettingsRequest(strength, false));
                Assert.Equal(mapped, doc.Pixels[200]);
                Assert.False(doc.Settings.GetParameter("Strength").NeedsUpdate);
            }
        }

        [Fact]
        public void ApplySettings_DrRefusalCommitsNothingAndKeepsFlags()
        {
            using (ImageDocument doc = LoadGradient())
            {
                doc.ApplySettings(new SettingsRequest(ParameterSet.Clone(doc.Settings), false));
                // Switching to operator 1 with true as the request's second argument must throw.
                ParameterSet dr = ParameterSet.Clone(doc.Settings);
                dr.GetParameter("TMOIndex").SetValue(1);
                dr.GetParameter("TMOIndex").NeedsUpdate = true;

                Assert.ThrowsAny<Exception>(() => doc.ApplySettings(new SettingsRequest(dr, true)));
                // The failed apply leaves the caller's flag set, keeps operator 0 in the document
                // and records no undo step.
                Assert.True(dr.GetParameter("TMOIndex").NeedsUpdate);
                Assert.Equal(0, doc.Settings.GetParameter("TMOIndex").GetIntValue());
                Assert.Equal(0, doc.History.UndoCount());
            }
        }

        [Fact]
        public void Preview_ApplySendsPaneValuesFromItsFormThenClose()
        {
            List<string> events = new List<string>();
            ParameterSet applied = null;
            object applySender = null;
            Notifier<bool>.Handler changed = (sender, value) => events.Add("changed");
            Notifier<ParameterSet>.Handler apply = (sender, set) => { events.Add("apply"); applied = set; applySender = sender; };
            Notifier<object>.Handler close = (sender, value) => events.Add("close");
            using (Form form = new Form())
            {
                // The pane sits inside a real Form so the sender of the apply notification can be
                // traced back to it with FindForm.
                ToneMapPreview pane = new ToneMapPreview();
                form.Controls.Add(pane);
                ImageDocument doc = LoadGradient();
                pane.LoadDocument(doc);
                AppHost.ParametersChanged.Subscribe(changed);
                AppHost.ParameterEvents.Subscribe(apply);
                AppHost.CloseRequested.Subscribe(close);
                try
                {
                    ParameterSet loaded = ParameterSet.Clone(doc.Settings);
                    loaded.GetParameter("Strength").SetValue(70);
                    loaded.GetParameter("Strength").NeedsUpdate = true;
                    // The flagged Strength of 70 reaches the pane's document, and Enter then
                    // raises changed, then apply with the pane's values, then close, in that
                    // order.
                    pane.SetParameters(loaded);
                    Assert.Equal(70, pane.Document.Settings.GetParameter("Strength").GetIntValue());
                    pane.HandleKeyShortcut(Keys.Enter);
                }
                finally
                {
                    pane.ReleaseResources();
                }
                Assert.Equal(new[] { "changed", "apply", "close" }, events.ToArray());
                Assert.Equal(70, applied.GetParameter("Strength").GetIntValue());
                // The apply sender must be a control hosted in this form.
                Assert.Same(form, ((Control)applySender).FindForm());
            }
        }

        [Fact]
        public void Dialog_AsksBeforeClosingOnlyAfterAChange()
        {
            // The timer answers for the user, closing each visible ExitConfirmDialog every 50 ms
            // and counting it. Its ticks run on this thread's message loop, so they act only while
            // a loop is pumping.
            int asked = 0;
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
            answer.Interval = 50;
            answer.Tick += delegate
            {
                // Application.OpenForms is copied first because closing a form removes it from
                // that collection during the loop.
                foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
                {
                    if (open is ExitConfirmDialog && open.Visible)
                    {
                        asked++;
                        open.Close();
                    }
                }
            };
            answer.Start();
            try
            {
                // The first pass closes an untouched dialog and expects no question; the second
                // changes Lum to 15 through the private ChangeValue of the zz_preview pane and
                // expects exactly one.
                foreach (bool change in new[] { false, true })
                {
                    using (ToneMapDialog dialog = new ToneMapDialog())
                    {
                        dialog.ComputeLayout(16, 16);
                        dialog.ApplyResults(LoadGradient(), LoadGradient(), 2);
                        dialog.Show();
                        if (change)
                        {
                            object pane = typeof(ToneMapDialog).GetField("zz_preview", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                            typeof(ToneMapPreview).GetMethod("ChangeValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pane, new object[] { "Lum", 15 });
                        }
                        dialog.Close();
                        // Asked and not confirmed, the dialog stays open.
                        Assert.Equal(change ? 1 : 0, asked);
                        Assert.Equal(change, dialog.Visible);
                    }
                }
            }
            finally
            {
                answer.Stop();
            }
        }

        [Fact]
        public void Dialog_ShortcutKeyOnAPaneAppliesTheFirstPane()
        {
            int applied = 0;
            Notifier<ParameterSet>.Handler apply = (sender, set) => applied++;
            AppHost.ParameterEvents.Subscribe(apply);
            using (ToneMapDialog dialog = new ToneMapDialog())
            {
                dialog.ComputeLayout(16, 16);
                dialog.ApplyResults(LoadGradient(), LoadGradient(), 2);
                dialog.Show();
                // The key goes to zz_preview2, the second pane, yet exactly one apply and a closed
                // dialog are expected. Reading Handle gives the pane a window, and
                // ProcessKeyMessage receives a message carrying Keys.Enter.
                Control pane = (Control) typeof(ToneMapDialog).GetField("zz_preview2", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                object[] message = { Message.Create(pane.Handle, 0x0100, (IntPtr) Keys.Enter, IntPtr.Zero) };
                typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pane, message);
                Assert.Equal(1, applied);
                Assert.False(dialog.Visible);
            }
        }

        [Fact]
        public void Slider_ThumbsTogetherAt255StillMove()
        {
            using (GradientSlider slider = new GradientSlider())
            {
                slider.Width = 300;
                // Setting lowerPosition to 255 puts both thumbs at the right end, since
                // upperPosition is asserted to be 255 as well.
                slider.lowerPosition = 255;
                // The bar starts at 22 and the arrows 4 pixels left of their position, 18 below the top.
                foreach (string mouse in new[] { "OnMouseDown", "OnMouseMove", "OnMouseUp" })
                {
                    // The press lands at x = 22 + 255 = 277, on both stacked arrows, and the move
                    // and release go to x = 122, position 100; y = 20 lies 2 pixels below the
                    // arrows' top. The lower thumb must follow, otherwise the two thumbs at 255
                    // could not separate.
                    MouseEventArgs at = new MouseEventArgs(MouseButtons.Left, 1, mouse == "OnMouseDown" ? 22 + 255 : 22 + 100, 20, 0);
                    typeof(Control).GetMethod(mouse, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(slider, new object[] { at });
                }
                Assert.Equal(100, slider.lowerPosition);
                Assert.Equal(255, slider.upperPosition);
            }
        }

        [Fact]
        public void ComputeLayout_PicksLayoutsBySideRatio()
        {
            using (ImageDocument first = LoadGradient())
            using (ImageDocument second = LoadGradient())
            using (ToneMapDialog dialog = new ToneMapDialog())
            {
                // A 100000x10 size is very wide: 1 gives ColumnsSingle and 2 gives RowsTwo, and
                // the tall 10x100000 size mirrors this with RowsSingle and ColumnsTwo. Assert.Same
                // expects the shared SplitLayout instances.
                dialog.ComputeLayout(100000, 10);
                dialog.ApplyResults(first, second, 1);
                Assert.Same(SplitLayout.ColumnsSingle, dialog.currentLayout);
                dialog.ApplyResults(first, second, 2);
                Assert.Same(SplitLayout.RowsTwo, dialog.currentLayout);

                dialog.ComputeLayout(10, 100000);
                dialog.ApplyResults(first, second, 1);
                Assert.Same(SplitLayout.RowsSingle, dialog.currentLayout);
                dialog.ApplyResults(first, second, 2);
                Assert.Same(SplitLayout.ColumnsTwo, dialog.currentLayout);
            }
        }
    }
}
