/*
 * Binds one section and key of a shared SettingsFile to a string. GetValue returns the stored
 * object through ToString, or the constructor's default when GetString yields null; SetValue
 * writes straight through to the file.
 */
using JpegTransforms;

namespace Color {
	public class StringSetting
	{
		public StringSetting(string section, string key, string defaultValue, SettingsFile settingsFile)
		{
			this.section = section;
			this.key = key;
			this.defaultValue = defaultValue;
			this.settingsFile = settingsFile;
		}

		public void SetValue(string value)
		{
			this.settingsFile.SetValue(this.section, this.key, value);
		}

		public string GetValue()
		{
			object obj = this.settingsFile.GetString(this.section, this.key);
			if (obj == null)
			{
				return this.defaultValue;
			}
			return obj.ToString();
		}

		private readonly string defaultValue;

		private readonly string key;

		private readonly string section;

		private readonly SettingsFile settingsFile;
	}
}
