using System;
using System.Diagnostics;
using System.IO;

namespace Codecs
{
	/// <summary>
	/// Converts a camera raw file to a 16-bit linear PPM file with the dcraw program.
	/// </summary>
	internal static class RawConverter
	{
		/// <summary>
		/// Returns the path of a temporary PPM file, which the caller deletes, or null when dcraw
		/// cannot convert the file. The colour interpolation quality is the
		/// rawInterpolationQuality setting.
		/// </summary>
		internal static string ConvertToPpm(string path)
		{
			string ppmPath = null;
			try
			{
				ppmPath = Path.GetTempFileName();
				int quality = Imaging2.ImageState.Context.rawInterpolationQuality.GetValue();
				ProcessStartInfo start = new ProcessStartInfo("dcraw", "-4 -q " + quality + " -c \"" + path + "\"");
				start.UseShellExecute = false;
				start.RedirectStandardOutput = true;
				using (Process dcraw = Process.Start(start))
				{
					using (FileStream output = new FileStream(ppmPath, FileMode.Create, FileAccess.Write))
					{
						dcraw.StandardOutput.BaseStream.CopyTo(output);
					}
					dcraw.WaitForExit();
					if (dcraw.ExitCode == 0 && new FileInfo(ppmPath).Length > 0)
					{
						return ppmPath;
					}
				}
			}
			catch (Exception)
			{
			}
			if (ppmPath != null)
			{
				File.Delete(ppmPath);
			}
			return null;
		}
	}
}
