/*
 * Draws a 256-bin histogram of four channels into a rectangle of a GDI+ surface. Callers fill the
 * four public arrays, then call DrawHistogram. It scales all curves to one shared peak, paints a
 * translucent backdrop, draws each enabled channel as a stepped outline, and then shades it with
 * vertical bars from the baseline. showColors turns on Luminance, Red and Green; showBlue turns on
 * Blue alone.
 */
namespace HdrMerge
{
    public class HistogramPanel
    {
        /// <summary>
        /// Counts per bin, indexed 0 to 255; bin i is plotted at bounds.X + i, so the chart spans
        /// 256 pixels whatever the width of bounds.
        /// </summary>
        public int[] Luminance = new int[256];
        public int[] Red = new int[256];
        public int[] Green = new int[256];
        public int[] Blue = new int[256];
        /// <summary>
        /// Every colour has alpha 50, so overlapping strokes blend and a stroke drawn again over
        /// itself comes out darker.
        /// </summary>
        private System.Drawing.Color redColor = System.Drawing.Color.FromArgb(50, System.Drawing.Color.Red);
        private System.Drawing.Color greenColor = System.Drawing.Color.FromArgb(50, System.Drawing.Color.Green);
        private System.Drawing.Color blueColor = System.Drawing.Color.FromArgb(50, System.Drawing.Color.DarkBlue);
        private System.Drawing.Color blackColor = System.Drawing.Color.FromArgb(50, System.Drawing.Color.Black);
        private System.Drawing.Color backgroundColor = System.Drawing.Color.FromArgb(50, 220, 220, 220);

        public void DrawHistogram(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool showColors, bool showBlue)
        {
            // Clearing comes before SetClip, so the whole surface turns white, not just bounds.
            graphics.Clear(System.Drawing.Color.White);
            int peak = 0;
            // Only bins 2 to 252 set the vertical scale, so spikes at the clipped ends cannot
            // flatten the rest. If all of those bins are zero, the scale is that of a peak of 1.
            for (int i = 2; i < 253; i++)
            {
                if (peak < Luminance[i])
                {
                    peak = Luminance[i];
                }
                if (peak < this.Red[i])
                {
                    peak = this.Red[i];
                }
                if (peak < this.Green[i])
                {
                    peak = this.Green[i];
                }
                if (peak < this.Blue[i])
                {
                    peak = this.Blue[i];
                }
            }
            if (peak == 0)
            {
                peak = 1;
            }
            // Bins 0, 1 and 253 to 255 may exceed peak and plot above bounds.Y; the clip trims
            // them, along with any bins wider than bounds.
            graphics.SetClip(bounds);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // Each array takes the next colour field in order: Luminance is drawn with redColor,
            // Red with greenColor, Green with blueColor and Blue with blackColor.
            System.Drawing.Color luminanceLineColor = redColor;
            System.Drawing.Color redLineColor = greenColor;
            System.Drawing.Color greenLineColor = blueColor;
            System.Drawing.Color blueLineColor = blackColor;
            System.Drawing.Color fillColor = this.backgroundColor;
            using (System.Drawing.SolidBrush fill = new System.Drawing.SolidBrush(fillColor))
            {
                graphics.FillRectangle(fill, bounds);
            }
            System.Drawing.Pen pen = new System.Drawing.Pen(luminanceLineColor, 1);
            if (showColors)
            {
                // Each step is a vertical segment at x = bounds.X + i, from the height of bin i -
                // 1 to that of bin i, so the segments trace a stepped outline. Dividing by 1f
                // makes the scaling float: with Height 100 and peak 400, a count of 200 plots at
                // Bottom - 50.
                for (int i = 1; i < 256; i++)
                {
                    graphics.DrawLine(pen, bounds.X + i, bounds.Bottom - Luminance[i - 1] / 1f * bounds.Height / peak, bounds.X + i, bounds.Bottom - Luminance[i] / 1f * bounds.Height / peak);
                }
                pen.Color = redLineColor;
                for (int i = 1; i < 256; i++)
                {
                    graphics.DrawLine(pen, bounds.X + i, bounds.Bottom - this.Red[i - 1] / 1f * bounds.Height / peak, bounds.X + i, bounds.Bottom - this.Red[i] / 1f * bounds.Height / peak);
                }
                pen.Color = greenLineColor;
                for (int i = 1; i < 256; i++)
                {
                    graphics.DrawLine(pen, bounds.X + i, bounds.Bottom - this.Green[i - 1] / 1f * bounds.Height / peak, bounds.X + i, bounds.Bottom - this.Green[i] / 1f * bounds.Height / peak);
                }
            }
            if (showBlue)
            {
                pen.Color = blueLineColor;
                for (int i = 1; i < 256; i++)
                {
                    graphics.DrawLine(pen, bounds.X + i, bounds.Bottom - this.Blue[i - 1] / 1f * bounds.Height / peak, bounds.X + i, bounds.Bottom - this.Blue[i] / 1f * bounds.Height / peak);
                }
            }
            // Bars run from Bottom up to each bin's height; the second pass lays the same
            // translucent bars over the first, so the fill ends darker than one pass would give.
            for (int pass = 0; pass < 2; pass++)
            {
                if (showColors)
                {
                    pen.Color = luminanceLineColor;
                    for (int i = 0; i < 256; i++)
                    {
                        graphics.DrawLine(pen, bounds.X + i, bounds.Bottom, bounds.X + i, bounds.Bottom - Luminance[i] / 1f * bounds.Height / peak);
                    }
                    pen.Color = redLineColor;
                    for (int i = 0; i < 256; i++)
                    {
                        graphics.DrawLine(pen, bounds.X + i, bounds.Bottom, bounds.X + i, bounds.Bottom - this.Red[i] / 1f * bounds.Height / peak);
                    }
                    pen.Color = greenLineColor;
                    for (int i = 0; i < 256; i++)
                    {
                        graphics.DrawLine(pen, bounds.X + i, bounds.Bottom, bounds.X + i, bounds.Bottom - this.Green[i] / 1f * bounds.Height / peak);
                    }
                }
                if (showBlue)
                {
                    pen.Color = blueLineColor;
                    for (int i = 0; i < 256; i++)
                    {
                        graphics.DrawLine(pen, bounds.X + i, bounds.Bottom, bounds.X + i, bounds.Bottom - this.Blue[i] / 1f * bounds.Height / peak);
                    }
                }
            }
            // The opaque frame appears only when colours are shown without Blue. Width - 1 and
            // Height - 1 keep its right and bottom edges inside bounds, since DrawRectangle covers
            // one extra pixel.
            if (showColors && !showBlue)
            {
                pen.Color = System.Drawing.Color.Black;
                graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
            pen.Dispose();
        }
    }
}
