/*
 * GetVersionString joins Major, Minor and Build with dots, giving "1.0.625" for the values here;
 * Revision is not part of the string.
 */
namespace HdrToneMapping {
	public class VersionInfo
	{
		public static readonly int Major = 1;

		public static readonly int Minor = 0;

		public static readonly int Build = 625;

		public static readonly long Revision = 191124L;

		public static string GetVersionString()
		{
			string[] array = new string[6];
			array[0] = "";
			array[1] = VersionInfo.Major.ToString();
			array[2] = ".";
			array[3] = VersionInfo.Minor.ToString();
			array[4] = ".";
			array[5] = VersionInfo.Build.ToString();
			return string.Concat(array);
		}
	}
}
