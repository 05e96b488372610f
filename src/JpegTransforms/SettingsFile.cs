using System;
using System.Globalization;
using System.Xml;

namespace JpegTransforms {
	/// <summary>
	/// The XML preferences file behind every setting: one element per section under the root,
	/// one element per key under its section, the value as the key's text. The getters return
	/// null for an absent key, and for a value that does not read as the type asked for, so the
	/// setting falls back to its default. A missing or unreadable file starts empty; Save writes
	/// the whole file.
	/// </summary>
	public class SettingsFile
	{
		public SettingsFile(string path)
		{
			this.path = path;
			this.document = new XmlDocument();
			try
			{
				this.document.Load(path);
			}
			catch (Exception)
			{
				this.document = new XmlDocument();
			}
			if (this.document.DocumentElement == null || this.document.DocumentElement.Name != RootName)
			{
				this.document = new XmlDocument();
				this.document.AppendChild(this.document.CreateXmlDeclaration("1.0", "utf-8", null));
				this.document.AppendChild(this.document.CreateElement(RootName));
			}
		}

		public int? GetInt(string section, string key)
		{
			string text = this.GetString(section, key);
			int value;
			if (text == null || !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return null;
			}
			return value;
		}

		public bool? GetBool(string section, string key)
		{
			string text = this.GetString(section, key);
			bool value;
			if (text == null || !bool.TryParse(text, out value))
			{
				return null;
			}
			return value;
		}

		public string GetString(string section, string key)
		{
			lock (this.document)
			{
				XmlElement sectionElement = this.document.DocumentElement[section];
				if (sectionElement == null)
				{
					return null;
				}
				XmlElement keyElement = sectionElement[key];
				if (keyElement == null)
				{
					return null;
				}
				return keyElement.InnerText;
			}
		}

		public void SetValue(string section, string key, int value)
		{
			this.SetValue(section, key, XmlConvert.ToString(value));
		}

		public void SetValue(string section, string key, bool value)
		{
			this.SetValue(section, key, XmlConvert.ToString(value));
		}

		public void SetValue(string section, string key, string value)
		{
			lock (this.document)
			{
				XmlElement sectionElement = this.document.DocumentElement[section];
				if (sectionElement == null)
				{
					sectionElement = this.document.CreateElement(section);
					this.document.DocumentElement.AppendChild(sectionElement);
				}
				XmlElement keyElement = sectionElement[key];
				if (keyElement == null)
				{
					keyElement = this.document.CreateElement(key);
					sectionElement.AppendChild(keyElement);
				}
				keyElement.InnerText = value;
			}
		}

		/// <summary>
		/// Writes every section and key to the path given at construction.
		/// </summary>
		public void Save()
		{
			lock (this.document)
			{
				this.document.Save(this.path);
			}
		}

		private const string RootName = "Preferences";

		private readonly string path;

		private XmlDocument document;
	}
}
