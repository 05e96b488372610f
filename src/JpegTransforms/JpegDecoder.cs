using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace JpegTransforms
{
	/// <summary>
	/// Reads camera raw files through the dcraw program: the header through its identify mode,
	/// the pixels as 16-bit linear RGB. A file dcraw cannot read throws.
	/// </summary>
	internal static class JpegDecoder
	{
		/// <summary>
		/// Runs dcraw with the given arguments and returns the process with its output still to
		/// be read.
		/// </summary>
		private static Process StartDcraw(string arguments, string path)
		{
			ProcessStartInfo start = new ProcessStartInfo("dcraw", arguments + " \"" + path + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			return Process.Start(start);
		}

		/// <summary>
		/// Returns the lines "W: ", "H: ", "Flip: " and "Shutter: " (seconds). W and H are the
		/// size dcraw decodes to, already turned as the camera asks, so Flip is 0.
		/// </summary>
		internal static string ReadHeader(string path)
		{
			string output, errors;
			using (Process dcraw = StartDcraw("-i -v", path))
			{
				output = dcraw.StandardOutput.ReadToEnd();
				errors = dcraw.StandardError.ReadToEnd();
				dcraw.WaitForExit();
				if (dcraw.ExitCode != 0)
				{
					throw new Exception("dcraw cannot read " + path + ": " + errors.Trim());
				}
			}
			int width = 0, height = 0;
			double shutter = 0.0;
			foreach (string line in output.Split('\n'))
			{
				if (line.StartsWith("Output size:"))
				{
					// "Output size: W x H"
					string[] size = line.Substring(12).Split('x');
					width = int.Parse(size[0].Trim(), CultureInfo.InvariantCulture);
					height = int.Parse(size[1].Trim(), CultureInfo.InvariantCulture);
				}
				else if (line.StartsWith("Shutter:"))
				{
					// dcraw writes "1/125.0 sec" below one second and "2.0 sec" above.
					string value = line.Substring(8).Replace("sec", "").Trim();
					if (value.StartsWith("1/"))
					{
						shutter = 1.0 / double.Parse(value.Substring(2), CultureInfo.InvariantCulture);
					}
					else
					{
						shutter = double.Parse(value, CultureInfo.InvariantCulture);
					}
				}
			}
			StringBuilder header = new StringBuilder();
			header.Append("W: ").Append(width).Append('\n');
			header.Append("H: ").Append(height).Append('\n');
			header.Append("Flip: 0\n");
			header.Append("Shutter: ").Append(shutter).Append('\n');
			return header.ToString();
		}

		/// <summary>
		/// Fills three planes of the size ReadHeader gives with the 16-bit linear pixels of raw
		/// image number shot. As in the other loaders, the first sample of each RGB pixel goes
		/// to the blue plane and the third to the red plane.
		/// </summary>
		internal static unsafe void DecodeChannels(string path, ushort* red, ushort* green, ushort* blue, int shot)
		{
			using (Process dcraw = StartDcraw("-4 -c -s " + shot, path))
			{
				int width, height;
				Stream data = new BufferedStream(dcraw.StandardOutput.BaseStream, 32768);
				using (HdrMerge.PnmReader reader = new HdrMerge.PnmReader(data))
				{
					string line = reader.ReadLine();
					if (line != "P6")
					{
						throw new Exception("dcraw cannot decode " + path + ": " + dcraw.StandardError.ReadToEnd().Trim());
					}
					line = reader.ReadLine();
					string[] size = line.Split(' ');
					width = int.Parse(size[0]);
					height = int.Parse(size[1]);
					reader.ReadLine();
					// PPM samples above 255 are two bytes, most significant first.
					for (int pixel = 0; pixel < width * height; pixel++)
					{
						blue[pixel] = ReadSample(data);
						green[pixel] = ReadSample(data);
						red[pixel] = ReadSample(data);
					}
				}
				dcraw.WaitForExit();
			}
		}

		private static ushort ReadSample(Stream data)
		{
			int high = data.ReadByte();
			int low = data.ReadByte();
			if (low < 0)
			{
				throw new Exception("dcraw output ends early");
			}
			return (ushort)((high << 8) | low);
		}
	}
}
