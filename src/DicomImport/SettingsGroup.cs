using Color;
using JpegTransforms;
using Metadata;

namespace DicomImport {
	/// <summary>
	/// A group of ImageContext settings. Initialize writes each setting's value back through it,
	/// so a key absent from the file is stored with its default and a present key keeps its
	/// value.
	/// </summary>
	public class SettingsGroup
	{
		public SettingsGroup(params object[] settings)
		{
			this.settings = settings;
		}

		public void Initialize()
		{
			foreach (object setting in this.settings)
			{
				IntSetting intSetting = setting as IntSetting;
				if (intSetting != null)
				{
					intSetting.SetValue(intSetting.GetValue());
				}
				BoolSetting boolSetting = setting as BoolSetting;
				if (boolSetting != null)
				{
					boolSetting.SetValue(boolSetting.GetValue());
				}
				StringSetting stringSetting = setting as StringSetting;
				if (stringSetting != null)
				{
					stringSetting.SetValue(stringSetting.GetValue());
				}
			}
		}

		private readonly object[] settings;
	}
}
