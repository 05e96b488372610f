using System;
using System.IO;
using System.Text;

namespace HdrMerge
{
	/// <summary>
	/// Reads the ASCII header lines of a Radiance or PNM file one byte at a time, so the count of
	/// bytes read is the offset where the binary pixel data starts. Dispose closes the stream.
	/// </summary>
	internal sealed class PnmReader : IDisposable
	{
		private Stream stream;
		private int offset;

		internal PnmReader(Stream stream)
		{
			this.stream = stream;
		}

		internal PnmReader(string path)
			: this(new FileStream(path, FileMode.Open, FileAccess.Read))
		{
		}

		/// <summary>
		/// Returns the bytes up to the next newline, without it, or up to the end of the stream;
		/// at the end an empty line.
		/// </summary>
		internal string ReadLine()
		{
			StringBuilder line = new StringBuilder();
			int value = stream.ReadByte();
			while (value >= 0)
			{
				++offset;
				if (value == '\n')
				{
					break;
				}
				line.Append((char)value);
				value = stream.ReadByte();
			}
			return line.ToString();
		}

		/// <summary>
		/// The number of bytes the lines read so far take: after the last header line, the
		/// offset of the pixel data.
		/// </summary>
		internal int GetDataOffset()
		{
			return offset;
		}

		public void Dispose()
		{
			if (stream != null)
			{
				stream.Close();
				stream = null;
			}
		}
	}
}
