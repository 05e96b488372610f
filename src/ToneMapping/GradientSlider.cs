/*
 * A Windows Forms control that draws a 256-pixel bar with arrow thumbs beneath it for a lower and
 * an upper position from 0 to 255. OnPaint fills the bar by mode: a start-to-end gradient,
 * optionally with the inner colour painted outside (InnerGradient) or between (OuterGradient) the
 * thumbs. In Threshold mode it paints the end colour between the thumbs over a start-colour
 * background. Mouse down picks a thumb and captures the mouse, mouse move drags it within bounds,
 * and mouse up raises Changed. The Mode and showUpperThumb setters keep each other consistent.
 */
using System;

namespace ToneMapping
{
	public class GradientSlider : System.Windows.Forms.Control
	{
		private System.Drawing.Pen borderPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
		private System.Drawing.Color startColorValue = System.Drawing.Color.Black;
		private System.Drawing.Color endColorValue = System.Drawing.Color.White;
		private System.Drawing.Color innerColorValue = System.Drawing.Color.Gray;
		private GradientMode modeValue = GradientMode.Gradient;
		private bool showUpperThumbValue = true;
		private System.Drawing.Bitmap arrowBitmap;
		private int lowerPositionValue = 0;
		private int upperPositionValue = 255;
		/// <summary>
		/// One pixel per position, so positions 0 to 255 map directly to x offsets across the bar.
		/// </summary>
		private int barWidth = 256;
		private int barHeight = 15;
		/// <summary>
		/// 0 when no thumb is being dragged, 1 for the lower thumb, 2 for the upper.
		/// </summary>
		private int trackedThumb = 0;
		/// <summary>
		/// Mouse X minus the grabbed thumb's position at press, so the thumb keeps its offset under
		/// the pointer instead of jumping.
		/// </summary>
		private int trackingOffset = 0;
		private System.EventHandler changedHandler;
		public GradientSlider()
		{
			this.HookMouseEvents();
			// Double buffering with all painting in WM_PAINT avoids flicker while dragging;
			// ResizeRedraw repaints on resize so the bar stays centred.
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			System.Reflection.Assembly assembly = this.GetType().Assembly;
			// The arrow comes from an embedded resource; its pure white pixels are made
			// transparent so only the arrow shape shows.
			this.arrowBitmap = new System.Drawing.Bitmap(assembly.GetManifestResourceStream("hdr.Resources.arrow.bmp"));
			arrowBitmap.MakeTransparent(System.Drawing.Color.FromArgb(255, 255, 255));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.borderPen.Dispose();
				this.arrowBitmap.Dispose();
			}
			base.Dispose(disposing);
		}

		private void HookMouseEvents()
		{
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnSliderMouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnSliderMouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnSliderMouseDown);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Graphics graphics = e.Graphics;
			System.Drawing.Rectangle client = this.ClientRectangle;
			System.Drawing.Brush brush;
			int x;
			int y;

			// Centres the bar 2 pixels from the top; a client width of 300 puts it at x = 22.
			// OnSliderMouseDown repeats this geometry, so both must change together.
			x = (client.Right - barWidth) / 2;
			y = 2;
			graphics.DrawRectangle(System.Drawing.Pens.Gray, x - 1, y - 1, barWidth + 1, barHeight + 1);

			switch (modeValue)
			{
				case GradientMode.Gradient:
				case GradientMode.InnerGradient:
				case GradientMode.OuterGradient:
					brush = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Point(x, 0), new System.Drawing.Point(x + barWidth, 0), startColorValue, endColorValue);
					graphics.FillRectangle(brush, x, y, barWidth, barHeight);
					brush.Dispose();
					if (modeValue == GradientMode.InnerGradient)
					{
						brush = new System.Drawing.SolidBrush(innerColorValue);
						// Example: lower 50 and upper 200 cover x to x + 49 and x + 201 to x +
						// 255, leaving the gradient visible from 50 to 200.
						if (lowerPositionValue != 0)
						{
							graphics.FillRectangle(brush, x, y, lowerPositionValue, barHeight);
						}
						if (upperPositionValue != 255)
						{
							graphics.FillRectangle(brush, x + upperPositionValue + 1, y, 255 - upperPositionValue, barHeight);
						}
						brush.Dispose();
					}
					else if (modeValue == GradientMode.OuterGradient)
					{
						brush = new System.Drawing.SolidBrush(innerColorValue);
						// Covers lower through upper inclusive, hence the + 1.
						graphics.FillRectangle(brush, x + lowerPositionValue, y, upperPositionValue - lowerPositionValue + 1, barHeight);
						brush.Dispose();
					}
					break;
				case GradientMode.Threshold:

					// Background
					brush = new System.Drawing.SolidBrush(startColorValue);
					graphics.FillRectangle(brush, x, y, barWidth, barHeight);
					brush.Dispose();

					// Foreground
					brush = new System.Drawing.SolidBrush(endColorValue);
					graphics.FillRectangle(brush, x + lowerPositionValue, y, upperPositionValue - lowerPositionValue + 1, barHeight);
					brush.Dispose();
					break;
			}


			// Location of arrows
			x = x - 4;
			y = y + 1 + barHeight;

			graphics.DrawImage(this.arrowBitmap, x + lowerPositionValue, y, 9, 6);

			if (this.showUpperThumbValue)
			{
				graphics.DrawImage(this.arrowBitmap, x + upperPositionValue, y, 9, 6);
			}
			base.OnPaint(e);
		}

		private void OnSliderMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Matches OnPaint: each arrow spans 9 by 6 pixels, starting 4 left of its position and
			// 3 + barHeight from the top.
			int left = (this.ClientRectangle.Right - barWidth) / 2 - 4;
			int top = 3 + barHeight;

			if (e.Y >= top && e.Y < top + 6)
			{
				if (e.X >= left + lowerPositionValue && e.X < left + lowerPositionValue + 9)
				{
					trackedThumb = 1;
					this.trackingOffset = e.X - lowerPositionValue;
				}
				// Checked after the lower thumb, so when both arrows overlap the upper thumb wins
				// and can be dragged away from the lower one, unless it stands at 255 and cannot.
				if (showUpperThumbValue && e.X >= left + upperPositionValue && e.X < left + upperPositionValue + 9 && (trackedThumb == 0 || upperPositionValue < 255))
				{
					trackedThumb = 2;
					this.trackingOffset = e.X - upperPositionValue;
				}
				if (trackedThumb != 0)
				{
					// Capture keeps move and up events arriving while the pointer is outside the
					// control, so a drag can end there.
					this.Capture = true;
				}
			}
		}

		private void OnSliderMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Changed fires once per completed drag, not during moves; the position setters never
			// raise it.
			if (trackedThumb != 0)
			{
				this.Capture = false;
				trackedThumb = 0;
				if (changedHandler != null)
				{
					changedHandler.Invoke(this, new System.EventArgs());
				}
			}
		}

		private void OnSliderMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (trackedThumb != 0)
			{
				if (trackedThumb == 1)
				{
					// Lower stays within 0 and upper, and upper within lower and 255, so dragging
					// keeps lower ≤ upper; the property setters do not clamp.
					lowerPositionValue = e.X - trackingOffset;
					lowerPositionValue = System.Math.Max(lowerPositionValue, 0);
					lowerPositionValue = System.Math.Min(lowerPositionValue, upperPositionValue);
				}
				if (trackedThumb == 2)
				{
					upperPositionValue = e.X - trackingOffset;
					upperPositionValue = System.Math.Max(upperPositionValue, lowerPositionValue);
					upperPositionValue = System.Math.Min(upperPositionValue, 255);
				}
				this.Invalidate();
			}
		}

		public event System.EventHandler Changed
		{
			// Synchronized makes each accessor lock the instance while combining or removing
			// handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				changedHandler = (System.EventHandler)System.Delegate.Combine(changedHandler, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				changedHandler = (System.EventHandler)System.Delegate.Remove(changedHandler, value);
			}
		}

		public System.Drawing.Color startColor
		{
			get
			{
				return this.startColorValue;
			}
			set
			{
				startColorValue = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Color endColor
		{
			get
			{
				return this.endColorValue;
			}
			set
			{
				endColorValue = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Color innerColor
		{
			get
			{
				return this.innerColorValue;
			}
			set
			{
				innerColorValue = value;
				this.Invalidate();
			}
		}

		public GradientMode Mode
		{
			get
			{
				return this.modeValue;
			}
			set
			{
				modeValue = value;
				// InnerGradient and OuterGradient use both thumbs, so they force the upper thumb
				// visible.
				if (modeValue != GradientMode.Gradient && modeValue != GradientMode.Threshold)
				{
					showUpperThumb = true;
				}
				this.Invalidate();
			}
		}

		public int lowerPosition
		{
			get
			{
				return this.lowerPositionValue;
			}
			set
			{
				lowerPositionValue = value;
				this.Invalidate();
			}
		}

		public int upperPosition
		{
			get
			{
				return this.upperPositionValue;
			}
			set
			{
				upperPositionValue = value;
				Invalidate();
			}
		}

		public bool showUpperThumb
		{
			get
			{
				return this.showUpperThumbValue;
			}
			set
			{
				showUpperThumbValue = value;
				// Hiding the upper thumb outside Threshold falls back to Gradient. The setters
				// cannot recurse endlessly, since Mode only sets showUpperThumb to true, which
				// never calls Mode back.
				if (showUpperThumbValue == false && modeValue != GradientMode.Threshold)
				{
					Mode = GradientMode.Gradient;
				}
				this.Invalidate();
			}
		}
	}
}
