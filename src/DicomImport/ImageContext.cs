/*
 * Holds every setting of one settings file, all read and written through a single SettingsFile
 * opened at construction. The constructor makes the folder if needed, then binds each setting
 * object to a section, key and default, and gathers them into four SettingsGroup instances. Each
 * GetValue call asks the file again and falls back to the default when nothing is found; Save
 * writes the shared file out.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Color;
using JpegTransforms;
using Metadata;

namespace DicomImport {
	public class ImageContext
	{
		/// <summary>
		/// Delegates to the shared SettingsFile that every setting object in this instance writes
		/// through.
		/// </summary>
		public void Save()
		{
			this.settingsFile.Save();
		}

		public ImageContext(string directory, string fileName)
		{
			// The folder is created before the path is combined and the SettingsFile opened, so a
			// first run with no folder still gets a place for the file.
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			this.settingsPath = Path.Combine(directory, fileName);
			this.settingsFile = new SettingsFile(this.settingsPath);
			// Defaults to the user's Personal (documents) folder when no path is stored.
			this.currentPath = new StringSetting("General", "CurrentPath", Environment.GetFolderPath(Environment.SpecialFolder.Personal), this.settingsFile);
			this.preferExifData = new BoolSetting("General", "PreferExifData", true, this.settingsFile);
			this.enableInvertMouseZoom = new BoolSetting("General", "EnableInvertMouseZoom", true, this.settingsFile);
			this.alignDragNDrop = new BoolSetting("General", "AlignDragNDrop", false, this.settingsFile);
			this.promptForSingleRaw = new BoolSetting("General", "PromptForSingleRaw", false, this.settingsFile);
			this.previewImageNumber = new IntSetting("General", "PreviewImageNumber", 1, this.settingsFile);
			// The tone-mapping defaults are static so SecondaryPreferences can reuse them without
			// an instance of this class.
			this.toneMappingOperator = new IntSetting("ToneMapping", "ToneMappingOperator", DefaultToneMappingOperator, this.settingsFile);
			this.strengthOrContrast = new IntSetting("ToneMapping", "StrengthOrContrast", DefaultStrengthOrContrast, this.settingsFile);
			this.brightness = new IntSetting("ToneMapping", "Brightness", DefaultBrightness, this.settingsFile);
			this.saturation = new IntSetting("ToneMapping", "Saturation", DefaultSaturation, this.settingsFile);
			this.fillLight = new IntSetting("ToneMapping", "FillLight", DefaultFillLight, this.settingsFile);
			this.rawInterpolationQuality = new IntSetting("Advanced", "RawImageColorInterpolationQuality", 3, this.settingsFile);
			// Stores 4 each time this object is built, so any value saved earlier under this key
			// is replaced at start.
			this.rawInterpolationQuality.SetValue(4);
			this.userName = new StringSetting("License", "UserName", "User Name", this.settingsFile);
			this.companyName = new StringSetting("License", "CompanyName", "", this.settingsFile);
			this.email = new StringSetting("License", "Email", "user@company.example", this.settingsFile);
			this.licenseNumber = new IntSetting("License", "LicenseNumber", 1, this.settingsFile);
			this.licenseText = new StringSetting("License", "License", "", this.settingsFile);
			// DefaultDynamicRange is an instance field, but field initializers run before the
			// constructor body, so 8 is already set here.
			this.singleRawDynamicRange = new IntSetting("Advanced", "SingleRawImageDynRange", this.DefaultDynamicRange, this.settingsFile);
			this.promptForPreviewChanged = new BoolSetting("GUI", "PromptForPreviewChanged", true, this.settingsFile);
			// Groups do not follow sections: licence keys join GeneralSettings, while CurrentPath
			// and PromptForSingleRaw from the General section go into FileSettings, and
			// PreviewImageNumber into ViewSettings.
			this.GeneralSettings = new SettingsGroup(this.preferExifData, this.enableInvertMouseZoom, this.alignDragNDrop, this.userName, this.companyName, this.email, this.licenseNumber, this.licenseText);
			this.ViewSettings = new SettingsGroup(this.previewImageNumber, this.promptForPreviewChanged);
			this.FileSettings = new SettingsGroup(this.currentPath, this.promptForSingleRaw, this.rawInterpolationQuality, this.singleRawDynamicRange);
			this.UsageSettings = new SettingsGroup(this.toneMappingOperator, this.strengthOrContrast, this.brightness, this.saturation, this.fillLight);
		}

		public void Reset()
		{
		}

		public readonly int MaximumStrength = 100;

		public readonly int MinimumLum = -30;

		public readonly int MaximumLum = 30;

		public readonly int MaximumGamma = 100;

		public readonly int MaximumFillLight = 100;

		public readonly int DefaultCountA = 3;

		public readonly int DefaultCountB = 6;

		public readonly int DefaultCountC = 16;

		public readonly int DefaultDynamicRange = 8;

		public static readonly int DefaultToneMappingOperator = 0;

		public static readonly int DefaultStrengthOrContrast = 42;

		public static readonly int DefaultBrightness = 0;

		public static readonly int DefaultSaturation = 60;

		public static readonly int DefaultFillLight = 0;

		public StringSetting currentPath;

		public BoolSetting preferExifData;

		public BoolSetting enableInvertMouseZoom;

		public BoolSetting alignDragNDrop;

		public BoolSetting promptForSingleRaw;

		public IntSetting toneMappingOperator;

		/// <summary>
		/// Never assigned, so it stays 0.
		/// </summary>
		public readonly int MinimumStrength;

		public IntSetting strengthOrContrast;

		public IntSetting brightness;

		/// <summary>
		/// Never assigned, so it stays 0.
		/// </summary>
		public readonly int MinimumGamma;

		public IntSetting saturation;

		/// <summary>
		/// Never assigned, so it stays 0.
		/// </summary>
		public readonly int MinimumFillLight;

		public IntSetting fillLight;

		public IntSetting rawInterpolationQuality;

		public IntSetting previewImageNumber;

		public StringSetting userName;

		public StringSetting companyName;

		public StringSetting email;

		public IntSetting licenseNumber;

		public StringSetting licenseText;

		public IntSetting singleRawDynamicRange;

		public BoolSetting promptForPreviewChanged;

		/// <summary>
		/// The settings in four groups: general and licence; GUI and preview; paths and raw
		/// options; tone-mapping defaults. Program initializes each at start, so the file holds
		/// every key.
		/// </summary>
		public readonly SettingsGroup GeneralSettings;

		public readonly SettingsGroup ViewSettings;

		public readonly SettingsGroup FileSettings;

		public readonly SettingsGroup UsageSettings;

		/// <summary>
		/// Every setting object built in the constructor holds this reference, so replacing it
		/// would leave them on the old file.
		/// </summary>
		private SettingsFile settingsFile;

		private string settingsPath;
	}
}
