/*
 * Binds one section and key of a shared SettingsFile to an int. GetValue unboxes the object GetInt
 * returns, or gives the constructor's default when that object is null; SetValue writes through to
 * the file.
 */
using JpegTransforms;

namespace Metadata {
	public class IntSetting
	{
		public IntSetting(string section, string key, int defaultValue, SettingsFile settingsFile)
		{
			this.section = section;
			this.key = key;
			this.defaultValue = defaultValue;
			this.settingsFile = settingsFile;
		}

		public void SetValue(int value)
		{
			this.settingsFile.SetValue(this.section, this.key, value);
		}

		public int GetValue()
		{
			object obj = this.settingsFile.GetInt(this.section, this.key);
			if (obj == null)
			{
				return this.defaultValue;
			}
			return (int)obj;
		}

		private readonly int defaultValue;

		private readonly string key;

		private readonly string section;

		private readonly SettingsFile settingsFile;
	}
}
