/*
 * Carries a set of exposures through weighting, alignment, cropping, highlight filling and merging
 * into one HDR ImageBuffer. The steps share the crop fields and the stack's Width and Height, so
 * each one relies on the one before: AddPhoto for each photo, then NormalizeExposures,
 * AlignPhotos, ComputeBounds, FillSaturatedPixels and BuildHdrImageAtEv. BuildHdrImage instead
 * merges only the first photo at full size. Progress goes to the owning session, and Dispose
 * releases every photo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Codecs;
using Core;
using DicomImport;
using Imaging;

namespace JpegTransforms
{
	class PhotoStack : IDisposable
	{
		ImageSession owner;

		private List<ImageData> ImageQ = new List<ImageData>();

		private double DynamicRange = 0;
		/// <summary>
		/// Crop rectangle in the middle photo's coordinates. minx and miny grow to the largest
		/// offset, and maxx and maxy shrink to the smallest right or bottom edge, so the crop ends
		/// as the overlap of all frames.
		/// </summary>
		private int minx;
		private int maxx;
		private int miny;
		private int maxy;

		internal int Width;
		internal int Height;

		internal PhotoStack(ImageSession o)
		{
			owner = o;
		}

		void SendMessage(string s)
		{
			if (owner != null)
			{
				owner.ShowStatus(this, s);
			}
		}

		internal void AddPhoto(ImageData q)
		{
			q.Bounds = new Rectangle(0, 0, q.Width, q.Height);
			ImageQ.Add(q);
		}

		/// <summary>
		/// Example: three photos give a DynamicRange of 4, so EV is 16. Any range above 12 is
		/// capped at 24.
		/// </summary>
		internal double ComputeTargetEv()
		{
			double EV = 12 + DynamicRange;
			if (EV > 24) EV = 24;
			return EV;
		}

		/// <summary>
		/// Replaces every weight with a fixed ladder after sorting, so each photo weighs a quarter
		/// of the one before. The sort order comes from ImageData's own comparison.
		/// </summary>
		internal void NormalizeExposures()
		{
			bool usesmoothweights = false;
			usesmoothweights = true;
			if (usesmoothweights)
			{
				foreach (ImageData q in ImageQ)
				{
					// The reciprocal shutter is set before Sort and overwritten by the ladder
					// afterward, so it can only affect ImageData's comparison.
					q.AverageLevel = 1.0 / q.Shutter;
				}
				ImageQ.Sort();

				// The ladder starts at 2^Count × 0.001 and quarters at each step: three photos get
				// 0.008, 0.002 and 0.0005.
				double k = (1 << ImageQ.Count) * 0.001;
				foreach (ImageData q in ImageQ)
				{
					q.AverageLevel = k;
					k /= 4.0;
				}
			}
			else
			{
				ImageQ.Sort();
				if (ImageQ.Count > 1)
				{
					int i = ImageQ.Count / 2;
					double k = 0;
					if (ImageQ[i].AverageLevel != 0)
					{
						k = (1.0 / ImageQ[i].AverageLevel) * 0.001;
						foreach (ImageData q in ImageQ)
						{
							q.AverageLevel *= k;
						}
					}
				}
			}
			if (ImageQ.Count == 1)
			{
				DynamicRange = 0;
			}
			else
			{
				// After the ladder, lower/upper is 4^(Count−1), so DynamicRange is 2 × (Count−1),
				// which is 4 for three photos.
				double lower = ImageQ[0].AverageLevel;
				double upper = ImageQ[ImageQ.Count - 1].AverageLevel;
				if (lower == 0 || upper == 0)
				{
					DynamicRange = ImageQ.Count;
				}
				else
				{
					DynamicRange = Math.Log(lower / upper, 2);
				}
			}
			// The crop starts as the full frame of the first photo in sorted order. An empty list
			// throws here.
			minx = 0; maxx = ImageQ[0].Width; miny = 0; maxy = ImageQ[0].Height;
		}

		internal unsafe void AlignPhotos()
		{
			if (ImageQ.Count <= 1) return;

			int photonum = 2;
			// b is the middle index: 1 for three or four photos, 2 for five. That photo keeps its
			// origin bounds, and every other photo is aligned to its neighbor on the side toward
			// it.
			int b = (ImageQ.Count + 1) / 2;
			b--;
			if (b > 0)
			{
				// Walks down from the middle, aligning each photo to the already placed photo
				// above it. Adding that photo's offset keeps every Bounds relative to the middle
				// photo.
				for (int i = b - 1; i >= 0; i--)
				{
					SendMessage("Aligning Photo " + photonum++ + " of " + ImageQ.Count);

					ImageQ[i].Bounds = global::Color.FrameAligner.Align(ImageQ[i + 1].DisplayBuffer.GetPixelPointer(), ImageQ[i].DisplayBuffer.GetPixelPointer(),
						6, ImageQ[i + 1].Width, ImageQ[i + 1].Height);
					ImageQ[i].Bounds.X += ImageQ[i + 1].Bounds.X;
					ImageQ[i].Bounds.Y += ImageQ[i + 1].Bounds.Y;

					if (ImageQ[i].Bounds.X > minx) minx = ImageQ[i].Bounds.X;
					if (ImageQ[i].Bounds.Y > miny) miny = ImageQ[i].Bounds.Y;
					if (ImageQ[i].Bounds.X + ImageQ[i].Width < maxx) maxx = ImageQ[i].Bounds.X + ImageQ[i].Width;
					if (ImageQ[i].Bounds.Y + ImageQ[i].Height < maxy) maxy = ImageQ[i].Bounds.Y + ImageQ[i].Height;

					ImageQ[i].Bounds.Width = ImageQ[i].Width;
					ImageQ[i].Bounds.Height = ImageQ[i].Height;
				}
			}
			// Walks up from the middle, aligning photo i+1 to photo i. With three photos, the
			// first loop aligns photo 0 to photo 1 and this loop aligns photo 2 to photo 1.
			for (int i = b; i < ImageQ.Count-1; i++)
			{
				SendMessage("Aligning Photo " + photonum++ + " of " + ImageQ.Count);

				ImageQ[i + 1].Bounds = global::Color.FrameAligner.Align(ImageQ[i].DisplayBuffer.GetPixelPointer(), ImageQ[i + 1].DisplayBuffer.GetPixelPointer(),
					6, ImageQ[i].Width, ImageQ[i].Height);
				ImageQ[i + 1].Bounds.X += ImageQ[i].Bounds.X;
				ImageQ[i + 1].Bounds.Y += ImageQ[i].Bounds.Y;

				if (ImageQ[i + 1].Bounds.X > minx) minx = ImageQ[i + 1].Bounds.X;
				if (ImageQ[i + 1].Bounds.Y > miny) miny = ImageQ[i + 1].Bounds.Y;
				if (ImageQ[i + 1].Bounds.X + ImageQ[i + 1].Width < maxx) maxx = ImageQ[i + 1].Bounds.X + ImageQ[i + 1].Width;
				if (ImageQ[i + 1].Bounds.Y + ImageQ[i + 1].Height < maxy) maxy = ImageQ[i + 1].Bounds.Y + ImageQ[i + 1].Height;

				ImageQ[i + 1].Bounds.Width = ImageQ[i + 1].Width;
				ImageQ[i + 1].Bounds.Height = ImageQ[i + 1].Height;
			}
		}

		internal void ComputeBounds()
		{
			foreach (ImageData o in ImageQ)
			{
				// This pass also includes photos that AlignPhotos did not move, such as the middle
				// one, before the crop size is fixed.
				if (maxx > o.Bounds.Width + o.Bounds.X) maxx = o.Bounds.Width + o.Bounds.X;
				if (maxy > o.Bounds.Height + o.Bounds.Y) maxy = o.Bounds.Height + o.Bounds.Y;
			}
			this.Width = maxx - minx;
			this.Height = maxy - miny;

			foreach (ImageData o in ImageQ)
			{
				// Gives the crop corner's position inside each photo: with minx 5 and a photo at X
				// 2, OffsetX is 3.
				o.OffsetX = minx - o.Bounds.X;
				o.OffsetY = miny - o.Bounds.Y;
			}
		}

		/// <summary>
		/// To fix the blown out highlights:
		/// once a channel pixel's high byte exceeds 240 in one photo,
		/// that pixel is set to 0xffff in every following photo
		/// </summary>
		internal void FillSaturatedPixels()
		{
			// One flag per crop pixel and channel, shared across all photos. A pixel clipped in
			// one photo is forced to full scale in every later photo in list order, while the
			// photo where the clipping is first seen keeps its own value.
			bool[,]red8bit_clipped = new bool[this.Height, this.Width];
			bool[,]green8bit_clipped = new bool[this.Height, this.Width];
			bool[,]blue8bit_clipped = new bool[this.Height, this.Width];

			foreach (ImageData o in ImageQ)
			{
				for (int y = 0; y < this.Height; y++)
				{
					for (int x = 0; x < this.Width; x++)
					{
						// A high byte above 240 means a value of at least 61,696 (241 × 256). Crop
						// pixel (x, y) maps to the photo's column x + OffsetX and row y + OffsetY.
						int pos = ((y + o.OffsetY) * o.Width + x + o.OffsetX);

						// compensate for RED
						if (red8bit_clipped[y, x] == true)
							o.RedChannel[pos] = 0xffff;
						else if (o.RedChannel[pos] >> 8 > 240)
							red8bit_clipped[y, x] = true;

						// compensate for GREEN
						if (green8bit_clipped[y, x] == true)
							o.GreenChannel[pos] = 0xffff;
						else if (o.GreenChannel[pos] >> 8 > 240)
							green8bit_clipped[y, x] = true;

						// compensate for BLUE
						if (blue8bit_clipped[y, x] == true)
							o.BlueChannel[pos] = 0xffff;
						else if (o.BlueChannel[pos] >> 8 > 240)
							blue8bit_clipped[y, x] = true;
					} // x
				} // y
			} // foreach ImageData

			// Dropping the three grids and collecting at once returns their memory now rather than
			// at a later collection.
			red8bit_clipped = null;
			green8bit_clipped = null;
			blue8bit_clipped = null;
			GC.Collect();
		}

		internal unsafe ImageBuffer BuildHdrImage()
		{
			this.SendMessage("Creating HDR Image");

			// Resets the stack size to the first photo's full frame, with no crop. An empty list
			// throws here.
			ImageData smallest8bit = ImageQ[0];
			this.Height = smallest8bit.Height;
			this.Width = smallest8bit.Width;
			UShortBuffer r = smallest8bit.RedChannel;
			UShortBuffer g = smallest8bit.GreenChannel;
			UShortBuffer b = smallest8bit.BlueChannel;
			int lcw = smallest8bit.Width, lch = smallest8bit.Height;

			// The scale is weight / 25.6, the same as each header's Weight in BuildHdrImageAtEv.
			double scale = smallest8bit.AverageLevel / 25.6;

			ImageBuffer result = new ImageBuffer(lcw,lch);
			try
			{
				// Minimum and Maximum are fields of the result and are pinned so the native code
				// can write them through pointers.
				fixed (float* minPointer = &result.Minimum)
				{
				    fixed (float* maxPointer = &result.Maximum)
				    {
				    	global::Metadata.HdrMerger.CreateHdrFromOne16BitPhoto(minPointer, maxPointer,
				    		(float)scale, lcw,lch,
				    		r.GetPixelPointer(), g.GetPixelPointer(), b.GetPixelPointer(),
				    		result.RedPlane.GetPixelPointer(), result.GreenPlane.GetPixelPointer(),
				    		result.BluePlane.GetPixelPointer(), result.AlphaPlane.GetPixelPointer());
				    }
				}

				global::Metadata.HdrMerger.ProcessHdrImage(result, Imaging2.ImageState.Context.singleRawDynamicRange.GetValue());
			}
			catch (Exception exc)
			{
				throw exc;
			}

			return result;
		}


		/// <summary>
		/// Creates the HDR synthesis based on the aligned images.
		/// </summary>
		/// <param name="ev">The target EV: the stops kept below the maximum.</param>
		internal unsafe ImageBuffer BuildHdrImageAtEv(double ev)
		{
			int sz = ImageQ.Count;
			if (sz <= 0) return new ImageBuffer(0,0);
			this.SendMessage("Creating HDR Image");


			// The output uses the crop size from ComputeBounds. An empty stack returns a 0 × 0
			// image instead.
			ImageBuffer result = new ImageBuffer(Width, Height);

			int rWidth = Width;
			int rHeight = Height;



			try
			{
				WideImageHeader[] headers = new WideImageHeader[ImageQ.Count];
				int i = 0;
				foreach (ImageData iq in ImageQ)
				{
					headers[i] = new WideImageHeader();
					headers[i].OffsetX = iq.OffsetX;
					headers[i].OffsetY = iq.OffsetY;
					headers[i].Width = iq.Width;
					headers[i].Height = iq.Height;
					// The ladder weights 0.008, 0.002 and 0.0005 become 0.0003125, 0.000078125 and
					// about 0.0000195.
					headers[i].Weight = iq.AverageLevel / 25.6;
					headers[i].Red = iq.RedChannel.GetPixelPointer();
					headers[i].Green = iq.GreenChannel.GetPixelPointer();
					headers[i].Blue = iq.BlueChannel.GetPixelPointer();
					i++;
				}

				// Pinning the header array holds its address steady during the native call. The
				// channel pointers inside it already point at native memory.
				fixed (WideImageHeader* headerPointer = headers)
				{
				    fixed (float* minPointer = &result.Minimum)
				    {
				        fixed (float* maxPointer = &result.Maximum)
				        {
				    		global::Metadata.HdrMerger.Merge16BitPhotos(minPointer, maxPointer,
			    				rWidth, rHeight,headers.Length,
			    				headerPointer,
			    				result.RedPlane.GetPixelPointer(), result.GreenPlane.GetPixelPointer(),
			    				result.BluePlane.GetPixelPointer(), result.AlphaPlane.GetPixelPointer());
				        }
				    }
				}

				global::Metadata.HdrMerger.ProcessHdrImage(result, ev);
			}
			catch (Exception exc)
			{
				throw exc;
			}

			return result;
		}



		public void Dispose()
		{
			if (ImageQ != null)
			{
				foreach (ImageData p in ImageQ)
				{
					if (p != null) p.Dispose();
				}
				ImageQ.Clear();
			}
		}
	} // PhotoStack
} // namespace
