/*
 * Stores each pixel as a 16-bit step across the range 0 to 10 in a managed array. The base
 * constructor calls the AllocateBuffer override, so this array takes the place of FloatImage's
 * native buffer, and the float indexers convert on every read and write.
 */
using System;

namespace Codecs
{
	public class ScaledUShortImage  :JpegTransforms.FloatImage
	{
		private UInt16[] values;

		protected override void AllocateBuffer()
		{
			values = new UInt16[Width*Height];
		}

		public ScaledUShortImage(int Width, int Height)
			: base(Width,Height)
		{
		}

		static float ValueRange = 10.0f;
		static float ValueScale = UInt16.MaxValue / ValueRange;

		public override float this[int arrayIndex]
		{
			get
			{
				return Convert.ToSingle(ValueRange * values[arrayIndex]) / UInt16.MaxValue;
			}
			set
			{
				// Writes below 0 store 0 and writes above 10 store 65535. Example: 5.0 × 6553.5 =
				// 32767.5, which truncates to 32767 and reads back as about 4.99992.
				if (value < 0)
				    values[arrayIndex] = 0;
				else if (value > ValueRange)
				    values[arrayIndex] = UInt16.MaxValue;
				else
				    values[arrayIndex] = (UInt16)(value * ValueScale);
			}
		}

		// 2-d
		public override float this[int x, int y]
		{
			get { return this[x + y*Width]; }
			set { this[x + y*Width] = value; }
		}
	} // ScaledUShortImage
} // namespace
