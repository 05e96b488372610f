using System.IO;

using DicomImport;
using JpegTransforms;
using Metadata;

namespace ToneMapping
{
	/// <summary>
	/// A tone-map parameter set file (.wps): the five values of the left and the right preview
	/// pane, kept in the XML form of the preferences file. An existing file is read on
	/// construction; a missing one gives the defaults. Writeout saves every value that was set.
	/// </summary>
	public class ParmsKeeper
	{
		public IntSetting AttrCount;

		public IntSetting TmoModelL;

		public IntSetting StrengthL;

		public IntSetting LuminanceL;

		public IntSetting GammaL;

		public IntSetting FillLightL;

		public IntSetting TmoModelR;

		public IntSetting StrengthR;

		public IntSetting LuminanceR;

		public IntSetting GammaR;

		public IntSetting FillLightR;

		private SettingsFile settingsFile;

		/// <summary>
		/// The defaults are the tone-mapping defaults of the preferences; the right pane defaults
		/// to the other operator, as the dialog's second pane does.
		/// </summary>
		public ParmsKeeper(string directory, string fileName)
		{
			this.settingsFile = new SettingsFile(Path.Combine(directory, fileName));
			this.AttrCount = new IntSetting("ParameterSet", "AttrCount", 2, this.settingsFile);
			this.TmoModelL = new IntSetting("Left", "ToneMappingOperator", ImageContext.DefaultToneMappingOperator, this.settingsFile);
			this.StrengthL = new IntSetting("Left", "StrengthOrContrast", ImageContext.DefaultStrengthOrContrast, this.settingsFile);
			this.LuminanceL = new IntSetting("Left", "Brightness", ImageContext.DefaultBrightness, this.settingsFile);
			this.GammaL = new IntSetting("Left", "Saturation", ImageContext.DefaultSaturation, this.settingsFile);
			this.FillLightL = new IntSetting("Left", "FillLight", ImageContext.DefaultFillLight, this.settingsFile);
			this.TmoModelR = new IntSetting("Right", "ToneMappingOperator", 1 - ImageContext.DefaultToneMappingOperator, this.settingsFile);
			this.StrengthR = new IntSetting("Right", "StrengthOrContrast", ImageContext.DefaultStrengthOrContrast, this.settingsFile);
			this.LuminanceR = new IntSetting("Right", "Brightness", ImageContext.DefaultBrightness, this.settingsFile);
			this.GammaR = new IntSetting("Right", "Saturation", ImageContext.DefaultSaturation, this.settingsFile);
			this.FillLightR = new IntSetting("Right", "FillLight", ImageContext.DefaultFillLight, this.settingsFile);
		}

		public void Writeout()
		{
			this.settingsFile.Save();
		}
	}
}
