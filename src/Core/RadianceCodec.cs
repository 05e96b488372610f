/*
 * Reads and writes Radiance RGBE images, where three mantissa bytes share one exponent byte. A
 * static table maps each exponent byte to a scale factor. ReadHeader parses the size line and
 * returns it with the reader's data offset. ReadPixels seeks to an offset and undoes each
 * scanline's run-length coding. It stores colour planes as each channel divided by a weighted sum,
 * and puts the scaled luminance in the alpha plane. WriteImage reverses this, multiplying colour
 * by alpha, and WriteRuns run-length codes each plane.
 */
using System;
using System.IO;
using System.Text;

namespace Core
{
	internal sealed class RadianceCodec : Codecs.ImageCodec
	{
		/// <summary>
		/// Fills exponentScale[e] = 2^(e-128)/256; e = 128 gives 1/256, so a mantissa of 128 reads
		/// as 0.5. A byte counter can never pass 255, so the loop stops at 254 and entry 255 is set
		/// afterwards. Entries unequal to themselves are NaN and become Epsilon.
		/// </summary>
		static RadianceCodec()
		{
			exponentScale = new float[256];
			for (byte exponent = 0; exponent < 255; ++exponent)
			{
				exponentScale[exponent] = System.Convert.ToSingle(System.Math.Pow(2.0, exponent - 128.0) / 256.0);
				if ((double)exponentScale[exponent] != (double)exponentScale[exponent])
				{
					exponentScale[exponent] = HdrMerge.Tolerances.Epsilon;
				}
			}
			exponentScale[255] = System.Convert.ToSingle(System.Math.Pow(2.0, 127.0) / 256.0);
			if ((double)exponentScale[255] != (double)exponentScale[255])
			{
				exponentScale[255] = HdrMerge.Tolerances.Epsilon;
			}
		}

		/// <summary>
		/// Accepts "#?" at the start of the first or second line, then skips header lines unread up
		/// to the first empty line; the next line must be the size line.
		/// </summary>
		internal override Imaging.IndexTriple ReadHeader(Stream stream, DicomImport.ImageSession session)
		{
			string firstLine, headerLine, sizeLine;
			string[] sizeParts;
			Imaging.IndexTriple header;

			using (HdrMerge.PnmReader reader = new HdrMerge.PnmReader(stream))
			{
				firstLine = reader.ReadLine();
				if (!firstLine.StartsWith("#?"))
				{
					firstLine = reader.ReadLine();
					if (!firstLine.StartsWith("#?"))
					{
						throw new System.Exception("cannot find file mark #?");
					}
				}
				headerLine = reader.ReadLine();
				while (!headerLine.Equals(""))
				{
					headerLine = reader.ReadLine();
				}
				sizeLine = reader.ReadLine();
				// The size line is split on single spaces and read as "-Y height +X width", the
				// form WriteImage emits, so "-Y 480 +X 640" yields the triple 640, 480 and the
				// data offset.
				sizeParts = sizeLine.Split(new char[] { ' ' });
				header = new Imaging.IndexTriple(int.Parse(sizeParts[3]), int.Parse(sizeParts[1]), reader.GetDataOffset());
			}
			return header;
		}

		/// <summary>
		/// Decodes scanlines starting at offset into a new width by height buffer; any failure
		/// disposes that buffer and is rethrown wrapped.
		/// </summary>
		internal override Imaging.ImageBuffer ReadPixels(int width, int height, int offset, Stream stream, string path, DicomImport.ImageSession session)
		{
			Imaging.ImageBuffer buffer = null;
			try
			{
				// The upper bound keeps width * 4, the scanline byte count, from overflowing int.
				if (width <= 0 || height <= 0 || width > int.MaxValue / 4)
				{
					throw new System.Exception("invalid image dimensions");
				}
				buffer = new Imaging.ImageBuffer(width, height);
				using (BinaryReader reader = new BinaryReader(new BufferedStream(stream, 32768)))
				{
					reader.BaseStream.Position = offset;
					byte[] scanline = new byte[width * 4];

					if (session != null)
					{
						session.ShowStatus(this, "Reading HDR File");
					}

					float blue, green, red;
					double luminance;
					// Gives about twenty progress updates: with height 200 the step is 10 and row
					// 100 reports 50%; heights under 20 use step 1.
					int progressStep = System.Math.Max(1, height / 20);

					for (int row = 0; row < height; ++row)
					{
						if (row % progressStep == 0)
						{
							if (session != null)
							{
								session.ShowStatus(this, "Reading HDR File - " + (5 * row / progressStep) + "%");
							}
						}
						// Skips the four-byte scanline marker that WriteImage writes as 2, 2 and
						// the width's high and low bytes; its contents are not checked.
						reader.ReadBytes(4);
						int position;
						try
						{
							for (position = 0; position < 4 * width; )
							{
								byte value, count = reader.ReadByte();
								// A count byte above 128 is a run whose low seven bits (1 to 127)
								// repeat the next byte; counts up to 128 are followed by that many
								// literal bytes.
								if (count > 128)
								{
									count = (byte)(count & 127);
									// Rejects counts longer than the bytes left in the row, so no
									// count can write past the scanline array.
									if (count > 4 * width - position)
									{
										throw new System.Exception("run exceeds scanline length");
									}
									value = reader.ReadByte();
									do
									{
										scanline[position++] = value;
									}
									while (--count > 0);
								}
								else
								{
									if (count > 4 * width - position)
									{
										throw new System.Exception("run exceeds scanline length");
									}
									byte[] literal = reader.ReadBytes(count);
									// ReadBytes returns a short array at end of stream instead of
									// throwing, so this check turns truncation into an error.
									if (literal.Length < count)
									{
										throw new EndOfStreamException();
									}
									literal.CopyTo(scanline, position);
									position += count;
								}
							}
						}
						catch (System.Exception exception)
						{
							throw new System.Exception("HDR Parser failed", exception);
						}
						int blueIndex = 0;
						int greenIndex = width;
						int redIndex = width * 2;
						int exponentIndex = width * 3;
						// Scanlines are stored as four planes, the file's red, green, blue, then
						// exponent, each width bytes long, so the plane stride equals width and
						// this is row * width. The file's red goes to the blue plane, which renders
						// as byte 2 of a 24bpp pixel (red), so it takes red's luminance weight.
						int pixel = (greenIndex - blueIndex) * row;
						while (blueIndex < width)
						{
							blue = scanline[blueIndex];
							green = scanline[greenIndex];
							red = scanline[redIndex];
							// The weights sum to 1.0. Example: mantissas 128, 128, 128 with
							// exponent byte 129 give luminance 128, each colour plane 1.0 and
							// alpha 128 * 2/256 = 1.0.
							luminance = 0.114 * red + 0.587 * green + 0.299 * blue;
							if (luminance != 0.0)
							{
								// Colour planes keep ratios independent of the exponent; only the
								// alpha plane carries absolute brightness.
								double inverse = 1.0 / luminance;
								buffer.RedPlane[pixel] = System.Convert.ToSingle(red * inverse);
								buffer.GreenPlane[pixel] = System.Convert.ToSingle(green * inverse);
								buffer.BluePlane[pixel] = System.Convert.ToSingle(blue * inverse);
								luminance *= exponentScale[scanline[exponentIndex]];
								if (luminance > buffer.Maximum)
								{
									buffer.Maximum = System.Convert.ToSingle(luminance);
								}
								if (luminance < buffer.Minimum)
								{
									buffer.Minimum = System.Convert.ToSingle(luminance);
								}
								buffer.AlphaPlane[pixel] = System.Convert.ToSingle(luminance);
							}
							else
							{
								// Black pixels get Epsilon in every plane instead of a division by
								// zero, and Minimum drops to Epsilon if it was higher.
								buffer.RedPlane[pixel] = HdrMerge.Tolerances.Epsilon;
								buffer.GreenPlane[pixel] = HdrMerge.Tolerances.Epsilon;
								buffer.BluePlane[pixel] = HdrMerge.Tolerances.Epsilon;
								buffer.AlphaPlane[pixel] = HdrMerge.Tolerances.Epsilon;
								if ((double)buffer.Minimum > (double)HdrMerge.Tolerances.Epsilon)
								{
									buffer.Minimum = HdrMerge.Tolerances.Epsilon;
								}
							}
							++blueIndex;
							++greenIndex;
							++redIndex;
							++exponentIndex;
							++pixel;
						}
					}
				}
				return buffer;
			}
			catch (System.Exception exception)
			{
				if (buffer != null)
				{
					buffer.Dispose();
				}
				throw new System.Exception("RGBE file parsing error", exception);
			}
		}

		/// <summary>
		/// Writes the text header, then each row as four run-length coded planes, and returns the
		/// stream position just after the size line, where pixel data starts.
		/// </summary>
		internal override unsafe int WriteImage(Imaging.ImageBuffer image, Stream stream, string path, DicomImport.ImageSession session)
		{
			BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII);
			byte newline = System.Convert.ToByte('\n');

			writer.Write("#?RADIANCE".ToCharArray());
			writer.Write(newline);
			writer.Write("Generated with software from Example Software Co.".ToCharArray());
			writer.Write(newline);
			writer.Write("FORMAT=32-bit_rle_rgbe".ToCharArray());
			writer.Write(newline);
			writer.Write(newline);
			writer.Write(string.Format("-Y {0} +X {1}", image.Height, image.Width).ToCharArray());
			writer.Write(newline);

			int width = image.Width;
			int headerLength = System.Convert.ToInt32(writer.BaseStream.Position);

			for (int row = 0; row < image.Height; ++row)
			{
				writer.Write((byte)2);
				writer.Write((byte)2);
				writer.Write((byte)(image.Width >> 8));
				writer.Write((byte)(image.Width & 255));

				byte[] blueBytes = new byte[width];
				byte[] greenBytes = new byte[width];
				byte[] redBytes = new byte[width];
				byte[] exponentBytes = new byte[width];

				for (int column = 0; column < width; ++column)
				{
					int pixel = row * width + column;
					// Multiplying ratio by luminance restores the absolute channel value that
					// ReadPixels split apart.
					float red = image.RedPlane[pixel] * image.AlphaPlane[pixel];
					float green = image.GreenPlane[pixel] * image.AlphaPlane[pixel];
					float blue = image.BluePlane[pixel] * image.AlphaPlane[pixel];
					float maximum = red;
					if (maximum < green)
					{
						maximum = green;
					}
					if (maximum < blue)
					{
						maximum = blue;
					}

					double scale = 0.0;
					sbyte exponent = 0;
					// Values at or below 1e-32 become all-zero bytes, which ReadPixels reads back
					// as Epsilon.
					if (maximum > 1E-32)
					{
						// Reads the float's IEEE 754 bits; dropping the 23 mantissa bits and
						// subtracting the bias 127 gives floor(log2(maximum)) for normal values.
						uint bits = *(uint*)(&maximum);
						bits = (bits >> 23 & 255u) - 127u;
						exponent = *(sbyte*)(&bits);

						// Adding one keeps maximum * 2^(8 - exponent) below 256 so each channel
						// fits a byte. Example: maximum 3.0 gives exponent 2, scale 64, byte 192
						// and stored exponent 130; reading gives 192 * 4/256 = 3.0.
						exponent++;
						scale = System.Math.Pow(2.0, 8 - exponent);
						blueBytes[column] = (byte)(blue * scale);
						greenBytes[column] = (byte)(green * scale);
						redBytes[column] = (byte)(red * scale);
						exponentBytes[column] = (byte)(exponent + 128);
					}
					else
					{
						blueBytes[column] = 0;
						greenBytes[column] = 0;
						redBytes[column] = 0;
						exponentBytes[column] = 0;
					}
				}

				// The buffer's blue plane fills the file's first plane, matching the order
				// ReadPixels uses, so planes round-trip.
				WriteRuns(writer, blueBytes, width, 0);
				WriteRuns(writer, greenBytes, width, 0);
				WriteRuns(writer, redBytes, width, 0);
				WriteRuns(writer, exponentBytes, width, 0);
			}

			// Closing the BinaryWriter also closes the caller's stream.
			writer.Close();

			return headerLength;
		}

		/// <summary>
		/// Looks ahead for the next run of four or more equal bytes and writes the bytes before it
		/// as a short run or as literal chunks. It then writes the long run as 128 + length
		/// followed by the byte. Example: A A B B B B B gives (130, A) then (133, B).
		/// </summary>
		internal void WriteRuns(BinaryWriter writer, byte[] data, int length, int reserved)
		{
			int position = 0;
			int runStart, runLength, previousRunLength, count;
			byte[] buffer = new byte[2];

			while (position < length)
			{
				runStart = position;
				runLength = 0;
				previousRunLength = 0;
				while (runLength < 4 && runStart < length)
				{
					runStart += runLength;
					previousRunLength = runLength;
					runLength = 1;
					// Runs stop at 127 so 128 + length still fits a byte and stays above the
					// literal counts.
					while (runStart + runLength < length && runLength < 127 && data[runStart] == data[runStart + runLength])
					{
						runLength++;
					}
				}
				// When the bytes before the long run form one run of two or three, they are
				// written as a two-byte run instead of literals.
				if (previousRunLength > 1 && previousRunLength == runStart - position)
				{
					buffer[0] = System.Convert.ToByte(128 + previousRunLength);
					buffer[1] = data[position];
					writer.Write(buffer, 0, 2);
					position = runStart;
				}
				else
				{
					while (position < runStart)
					{
						count = runStart - position;
						// Literal chunks are capped at 128, the largest count ReadPixels reads as
						// literal.
						if (count > 128)
						{
							count = 128;
						}
						buffer[0] = System.Convert.ToByte(count);
						writer.Write(buffer, 0, 1);
						writer.Write(data, position, count);
						position += count;
					}
				}
				if (runLength >= 4)
				{
					buffer[0] = System.Convert.ToByte(128 + runLength);
					buffer[1] = data[runStart];
					writer.Write(buffer, 0, 2);
					position += runLength;
				}
			}
		}

		/// <summary>
		/// Indexed by the stored exponent byte; filled once by the static constructor.
		/// </summary>
		private static float[] exponentScale;
	}
}
