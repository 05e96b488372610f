/*
 * Keeps a second settings file apart from the one ImageContext uses, with the same folder-creation
 * and Save pattern. It holds two tone-mapping sets: ToneMapping under the same keys and defaults
 * as ImageContext, and ToneMapping2 for a second set. The defaults come from ImageContext's static
 * fields, so no ImageContext instance is needed.
 */
using System.IO;

using JpegTransforms;
using DicomImport;

namespace Metadata {
	public class SecondaryPreferences
	{
		public IntSetting previewImageNumber;

		public IntSetting toneMappingOperator;

		public IntSetting strengthOrContrast;

		public IntSetting brightness;

		public IntSetting saturation;

		public IntSetting fillLight;

		public IntSetting secondaryToneMappingOperator;

		public IntSetting secondaryStrengthOrContrast;

		public IntSetting secondaryBrightness;

		public IntSetting secondarySaturation;

		public IntSetting secondaryFillLight;

		private string settingsPath;

		private SettingsFile settingsFile;

		/// <summary>
		/// Writes out the one SettingsFile that all eleven settings here share.
		/// </summary>
		public void Save()
		{
			this.settingsFile.Save();
		}

		public SecondaryPreferences(string directory, string fileName)
		{
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			this.settingsPath = Path.Combine(directory, fileName);
			this.settingsFile = new SettingsFile(this.settingsPath);
			// Defaults to 2 here, against 1 in ImageContext.
			this.previewImageNumber = new IntSetting("General", "PreviewImageNumber", 2, this.settingsFile);
			this.toneMappingOperator = new IntSetting("ToneMapping", "ToneMappingOperator", ImageContext.DefaultToneMappingOperator, this.settingsFile);
			this.strengthOrContrast = new IntSetting("ToneMapping", "StrengthOrContrast", ImageContext.DefaultStrengthOrContrast, this.settingsFile);
			this.brightness = new IntSetting("ToneMapping", "Brightness", ImageContext.DefaultBrightness, this.settingsFile);
			this.saturation = new IntSetting("ToneMapping", "Saturation", ImageContext.DefaultSaturation, this.settingsFile);
			this.fillLight = new IntSetting("ToneMapping", "FillLight", ImageContext.DefaultFillLight, this.settingsFile);
			// With the default operator 0 this gives 1, so the second set starts on a different
			// operator; if the shared default became 1, this one would become 0.
			this.secondaryToneMappingOperator = new IntSetting("ToneMapping2", "ToneMappingOperator", 1 - ImageContext.DefaultToneMappingOperator, this.settingsFile);
			// The rest of ToneMapping2 starts from the same defaults as the first set, for example
			// strength 42 and saturation 60.
			this.secondaryStrengthOrContrast = new IntSetting("ToneMapping2", "StrengthOrContrast", ImageContext.DefaultStrengthOrContrast, this.settingsFile);
			this.secondaryBrightness = new IntSetting("ToneMapping2", "Brightness", ImageContext.DefaultBrightness, this.settingsFile);
			this.secondarySaturation = new IntSetting("ToneMapping2", "Saturation", ImageContext.DefaultSaturation, this.settingsFile);
			this.secondaryFillLight = new IntSetting("ToneMapping2", "FillLight", ImageContext.DefaultFillLight, this.settingsFile);
		}
	}
}
