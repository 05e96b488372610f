/*
 * Checks how preferences are stored and restored: typed values in SettingsFile and its handling of
 * missing or malformed XML, the keys and defaults ImageContext writes, OptionsForm accept and
 * cancel, the save done by Progress, and the defaults and ranges Parameter takes from preferences.
 * It also covers ImageHistory undo and redo and the NativeMemory helpers. Preference tests read
 * back through a fresh SettingsFile or ImageContext on the same directory, so a value counts as
 * saved only once it is in the file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Core;
using DicomImport;
using JpegTransforms;
using ToneMapping;
using Xunit;

namespace HdrToneMapping.Tests
{
    /// <summary>
    /// Shares the collection with PreviewTests, so tests that set Imaging2.ImageState.Context never
    /// run alongside them.
    /// </summary>
    [Collection("ImageState")]
    public class SettingsTests : FolderTests
    {
        [Fact]
        public void SettingsFile_RoundTripsTypedValues()
        {
            string path = Path.Combine(directory, FileName);
            SettingsFile file = new SettingsFile(path);
            file.SetValue("General", "Count", -12);
            file.SetValue("General", "Flag", true);
            // A path holding a slash and a space must come back unchanged.
            file.SetValue("Paths", "Folder", "/tmp/a b");
            file.Save();

            SettingsFile reread = new SettingsFile(path);
            Assert.Equal(-12, reread.GetInt("General", "Count"));
            Assert.Equal(true, reread.GetBool("General", "Flag"));
            Assert.Equal("/tmp/a b", reread.GetString("Paths", "Folder"));
            // An absent key and an absent section both read as null rather than a default.
            Assert.Null(reread.GetInt("General", "Absent"));
            Assert.Null(reread.GetBool("Absent", "Flag"));
            // A value that does not read as the type asked for counts as absent.
            Assert.Null(reread.GetInt("Paths", "Folder"));
        }

        [Fact]
        public void SettingsFile_MissingOrUnreadableFileStartsEmpty()
        {
            string missing = Path.Combine(directory, "missing.xml");
            Assert.Null(new SettingsFile(missing).GetString("General", "CurrentPath"));

            string broken = Path.Combine(directory, "broken.xml");
            // The truncated XML never closes its elements, yet the constructor must not throw; the
            // file then behaves as empty, and Save replaces it with one that reads back.
            File.WriteAllText(broken, "<Preferences><General><CurrentPath>x");
            SettingsFile file = new SettingsFile(broken);
            Assert.Null(file.GetString("General", "CurrentPath"));
            file.SetValue("General", "CurrentPath", "y");
            file.Save();
            Assert.Equal("y", new SettingsFile(broken).GetString("General", "CurrentPath"));
        }

        [Fact]
        public void Initialize_StoresEveryKeyInTheFile()
        {
            // The context is given a subdirectory, and the file is read back from directory/sub,
            // so Save must write it there.
            ImageContext context = new ImageContext(Path.Combine(directory, "sub"), FileName);
            context.GeneralSettings.Initialize();
            context.ViewSettings.Initialize();
            context.FileSettings.Initialize();
            context.UsageSettings.Initialize();
            context.Save();

            SettingsFile file = new SettingsFile(Path.Combine(directory, "sub", FileName));
            string[] keys =
            {
                "General/CurrentPath", "General/PreferExifData", "General/EnableInvertMouseZoom",
                "General/AlignDragNDrop", "General/PromptForSingleRaw", "General/PreviewImageNumber",
                "ToneMapping/ToneMappingOperator", "ToneMapping/StrengthOrContrast", "ToneMapping/Brightness",
                "ToneMapping/Saturation", "ToneMapping/FillLight",
                "Advanced/RawImageColorInterpolationQuality", "Advanced/SingleRawImageDynRange",
                "License/UserName", "License/CompanyName", "License/Email", "License/LicenseNumber",
                "License/License", "GUI/PromptForPreviewChanged",
            };
            foreach (string key in keys)
            {
                string[] parts = key.Split('/');
                Assert.True(file.GetString(parts[0], parts[1]) != null, key + " missing");
            }
            // Values come back as strings; Initialize writes defaults such as 42 for strength and
            // 8 for the single raw dynamic range.
            Assert.Equal("42", file.GetString("ToneMapping", "StrengthOrContrast"));
            Assert.Equal("8", file.GetString("Advanced", "SingleRawImageDynRange"));
        }

        [Fact]
        public void OptionsForm_ChangedOptionSurvivesRestart()
        {
            // The form is changed through controls found by name and accepted through its
            // AcceptButton; a new ImageContext on the same directory must then read 12 and true
            // from the file.
            using (OptionsForm form = new OptionsForm(2))
            {
                form.Show();
                ((NumericUpDown)form.Controls.Find("dynamicRangeUpDown", true)[0]).Value = 12;
                ((ComponentFactory.Krypton.Toolkit.KryptonCheckBox)form.Controls.Find("promptForSingleRawCheckBox", true)[0]).Checked = true;
                form.AcceptButton.PerformClick();
            }

            ImageContext restarted = new ImageContext(directory, FileName);
            Assert.Equal(12, restarted.singleRawDynamicRange.GetValue());
            Assert.True(restarted.promptForSingleRaw.GetValue());
        }

        [Fact]
        public void Progress_SavesPreferencesThenEndsTheRun()
        {
            // The value is set only on the shared Context; Application.Run blocks until the
            // Progress form closes, and a fresh ImageContext must then find 7 in the file.
            Imaging2.ImageState.Context.brightness.SetValue(7);

            Application.Run(new Progress());

            Assert.Equal(7, new ImageContext(directory, FileName).brightness.GetValue());
        }

        [Fact]
        public void OptionsForm_CancelLeavesPreferences()
        {
            // Cancelling after setting brightness to 25 must leave the shared Context at 0 and
            // write no file.
            using (OptionsForm form = new OptionsForm())
            {
                form.Show();
                ((NumericUpDown)form.Controls.Find("brightnessUpDown", true)[0]).Value = 25;
                form.CancelButton.PerformClick();
            }

            Assert.Equal(0, Imaging2.ImageState.Context.brightness.GetValue());
            Assert.False(File.Exists(Path.Combine(directory, FileName)));
        }

        [Fact]
        public void Parameters_TakeDefaultsFromPreferencesWithinTheirRanges()
        {
            Imaging2.ImageState.Context.brightness.SetValue(-7);
            Imaging2.ImageState.Context.toneMappingOperator.SetValue(1);

            // With brightness at -7 and operator 1 in the preferences, new parameters start from
            // those values; Lum ranges from -30 to 30 and the other three from 0 to 100, with
            // Strength starting at 42 and Gamma at 60.
            Parameter lum = Parameter.CreateLum();
            Assert.Equal(-7, lum.GetIntValue());
            Assert.Equal(-30, lum.Minimum);
            Assert.Equal(30, lum.Maximum);
            Assert.Equal(1, Parameter.CreateTmoIndex().GetIntValue());
            foreach (Parameter p in new[] { Parameter.CreateStrength(), Parameter.CreateGamma(), Parameter.CreateFillLight() })
            {
                Assert.Equal(0, p.Minimum);
                Assert.Equal(100, p.Maximum);
            }
            Assert.Equal(42, Parameter.CreateStrength().GetIntValue());
            Assert.Equal(60, Parameter.CreateGamma().GetIntValue());
        }

        private static ParameterSet Step(int strength)
        {
            ParameterSet set = new ParameterSet();
            Parameter tmo = Parameter.CreateTmoIndex();
            // TMOIndex is committed with its flag cleared so the undo test can see that undo sets
            // it again.
            tmo.NeedsUpdate = false;
            set.Add("TMOIndex", tmo);
            Parameter p = Parameter.CreateStrength();
            p.SetValue(strength);
            set.Add("Strength", p);
            return set;
        }

        [Fact]
        public void ImageHistory_UndoAndRedoSteps()
        {
            ImageHistory history = new ImageHistory();
            // Four commits leave 40 current with 10, 20 and 30 to undo; UndoSteps(2) then gives
            // 20, with 10 left to undo and 30 and 40 to redo.
            for (int i = 1; i <= 4; i++)
            {
                history.Commit(Step(i * 10), true);
            }

            history.UndoSteps(2);
            Assert.Equal(20, history.Current.GetParameter("Strength").GetIntValue());
            Assert.True(history.Current.GetParameter("TMOIndex").NeedsUpdate);
            Assert.Equal(1, history.UndoCount());
            Assert.Equal(2, history.RedoCount());

            history.RedoSteps(1);
            Assert.Equal(30, history.Current.GetParameter("Strength").GetIntValue());

            // Steps beyond the stack stop at its end; below 1 nothing happens.
            history.UndoSteps(9);
            // UndoSteps(9) stops at 10 with nothing left to undo, and RedoSteps(0) changes
            // nothing, so all three later steps remain to redo.
            Assert.Equal(10, history.Current.GetParameter("Strength").GetIntValue());
            history.RedoSteps(0);
            Assert.Equal(10, history.Current.GetParameter("Strength").GetIntValue());
            Assert.Equal(3, history.RedoCount());

            // A history that never had a step disposes without a current preview.
            new ImageHistory().Dispose();
        }

        [Fact]
        public void ImageHistory_CommitClearsRedoOnlyForANewStep()
        {
            ImageHistory history = new ImageHistory();
            history.Commit(Step(10), true);
            history.Commit(Step(20), true);
            history.Undo();
            Assert.True(history.CanRedo());

            // Committing with false replaces the current step without pushing the previous one, so
            // redo survives and the undo count stays 0; committing 30 with true pushes 15 and
            // clears redo, so Undo returns to 15.
            history.Commit(Step(15), false);
            Assert.True(history.CanRedo());
            Assert.Equal(0, history.UndoCount());

            history.Commit(Step(30), true);
            Assert.False(history.CanRedo());
            Assert.Equal(1, history.UndoCount());
            history.Undo();
            Assert.Equal(15, history.Current.GetParameter("Strength").GetIntValue());
        }

        [Fact]
        public unsafe void NativeMemory_AllocatesZeroedBlocksAndCopies()
        {
            IntPtr a = NativeMemory.AllocateMemory(4096);
            IntPtr b = NativeMemory.AllocateMemory(4096);
            byte* pa = (byte*)a.ToPointer();
            byte* pb = (byte*)b.ToPointer();
            // Each fresh byte must be 0, and the fill i % 251 + 1 never writes 0, so the copy and
            // the later ZeroMemory both show: byte 4095 holds 4095 % 251 + 1 = 80 in both blocks.
            for (int i = 0; i < 4096; i++)
            {
                Assert.Equal(0, pa[i]);
                pa[i] = (byte)(i % 251 + 1);
            }
            NativeMemory.CopyMemory(b, a, 4096);
            Assert.Equal(pa[4095], pb[4095]);
            NativeMemory.ZeroMemory(a, 4096);
            Assert.Equal(0, pa[100]);
            NativeMemory.FreeMemory(a, 4096);
            NativeMemory.FreeMemory(b, 4096);
            // Total physical memory must exceed 1 << 20 bytes, which is 1 MiB.
            Assert.True(NativeMemory.GetTotalPhysicalMemory() > (ulong)1 << 20);
        }
    }
}
