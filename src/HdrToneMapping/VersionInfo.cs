namespace HdrToneMapping {
	public class VersionInfo
	{
		/// <summary>
		/// These are static readonly, not const, so other assemblies read the values at run time.
		/// </summary>
		public static readonly int Major = 1;

		public static readonly int Minor = 0;

		public static readonly int Build = 625;

		public static readonly long Revision = 191124L;

		/// <summary>
		/// Builds "Major.Minor.Build", currently "1.0.625". Revision is not part of the string.
		/// </summary>
		public static string GetVersionString()
		{
			string[] array = new string[6];
			int num = 0;
			array[num] = "";
			int num2 = 1;
			int major = VersionInfo.Major;
			array[num2] = major.ToString();
			array[2] = ".";
			int num3 = 3;
			int minor = VersionInfo.Minor;
			array[num3] = minor.ToString();
			array[4] = ".";
			int num4 = 5;
			int build = VersionInfo.Build;
			array[num4] = build.ToString();
			return string.Concat(array);
		}
	}
}
