/*
 * Binds one section and key of a shared SettingsFile to a bool. GetValue unboxes what GetBool
 * returns, falling back to the constructor's default when it is null; SetValue writes straight
 * through.
 */
using System.Windows.Forms;

namespace JpegTransforms {
	public class BoolSetting
	{
		public BoolSetting(string section, string key, bool defaultValue, SettingsFile settingsFile)
		{
			this.section = section;
			this.key = key;
			this.defaultValue = defaultValue;
			this.settingsFile = settingsFile;
		}

		public void SetValue(bool value)
		{
			this.settingsFile.SetValue(this.section, this.key, value);
		}

		public bool GetValue()
		{
			object obj = this.settingsFile.GetBool(this.section, this.key);
			if (obj == null)
			{
				return this.defaultValue;
			}
			return (bool)obj;
		}

		private readonly bool defaultValue;

		private readonly string key;

		private readonly string section;

		private readonly SettingsFile settingsFile;
	}
}
