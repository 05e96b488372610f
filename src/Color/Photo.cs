using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Color
{
	/// <summary>
	/// One 8-bit photo of a bracketed set (JPEG, PNG, BMP, 8-bit TIFF) as three planes named
	/// after the bytes of a 24bpp pixel: Red is byte 0, Green byte 1, Blue byte 2. Photos sort
	/// by falling weight, so the shortest exposure comes first.
	/// </summary>
	internal class Photo : IComparable<Photo>, IDisposable
	{
		private const int ExposureTimeTag = 33434;

		internal Imaging.ByteBuffer Red;
		internal Imaging.ByteBuffer Green;
		internal Imaging.ByteBuffer Blue;
		internal int Width;
		internal int Height;
		internal Rectangle Bounds;
		internal int OffsetX;
		internal int OffsetY;
		/// <summary>
		/// One over the EXIF exposure time; 0 when the file has none.
		/// </summary>
		internal double Weight;
		/// <summary>
		/// The EXIF exposure time in seconds; without one, the mean level of the green plane
		/// (0 to 1) stands in as a relative exposure, so a brighter photo counts as longer.
		/// </summary>
		internal double ExposureTime;

		internal unsafe Photo(string fileName)
		{
			using (Bitmap picture = new Bitmap(fileName))
			{
				this.Width = picture.Width;
				this.Height = picture.Height;
				this.Bounds = new Rectangle(0, 0, this.Width, this.Height);
				this.Red = new Imaging.ByteBuffer(this.Width, this.Height);
				this.Green = new Imaging.ByteBuffer(this.Width, this.Height);
				this.Blue = new Imaging.ByteBuffer(this.Width, this.Height);
				double level = 0.0;
				BitmapData bits = picture.LockBits(this.Bounds, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				try
				{
					for (int row = 0; row < this.Height; row++)
					{
						byte* source = (byte*)bits.Scan0 + row * bits.Stride;
						for (int pixel = row * this.Width; pixel < (row + 1) * this.Width; pixel++)
						{
							this.Red[pixel] = *source++;
							this.Green[pixel] = *source++;
							this.Blue[pixel] = *source++;
							level += this.Green[pixel];
						}
					}
				}
				finally
				{
					picture.UnlockBits(bits);
				}
				this.ExposureTime = ReadExposureTime(picture);
				if (this.ExposureTime > 0.0)
				{
					this.Weight = 1.0 / this.ExposureTime;
				}
				else
				{
					this.ExposureTime = level / 255.0 / ((double)this.Width * this.Height);
				}
			}
		}

		/// <summary>
		/// The EXIF exposure time (a rational: numerator and denominator, 4 bytes each); 0 when
		/// absent.
		/// </summary>
		private static double ReadExposureTime(Bitmap picture)
		{
			if (Array.IndexOf(picture.PropertyIdList, ExposureTimeTag) < 0)
			{
				return 0.0;
			}
			byte[] value = picture.GetPropertyItem(ExposureTimeTag).Value;
			if (value == null || value.Length < 8)
			{
				return 0.0;
			}
			uint numerator = BitConverter.ToUInt32(value, 0);
			uint denominator = BitConverter.ToUInt32(value, 4);
			if (denominator == 0)
			{
				return 0.0;
			}
			return (double)numerator / denominator;
		}

		public int CompareTo(Photo other)
		{
			return -1 * this.Weight.CompareTo(other.Weight);
		}

		public void Dispose()
		{
			if (Red != null) Red.Dispose();
			Red = null;
			if (Green != null) Green.Dispose();
			Green = null;
			if (Blue != null) Blue.Dispose();
			Blue = null;
		}
	}
}
