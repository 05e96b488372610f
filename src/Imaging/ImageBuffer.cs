/*
 * Holds an image as four equal-sized planes (red, green, blue, alpha) plus range, gamma, exposure
 * and duration values that travel with it. The three colour planes are FloatImage, or
 * ScaledUShortImage when the three-argument constructor gets true; alpha is always FloatImage.
 * ScaleToFit and ReduceForPreview each build a smaller buffer by sampling every factor-th pixel,
 * and their results use FloatImage planes.
 */
namespace Imaging
{
    public class ImageBuffer : System.IDisposable
    {

        public readonly int Width;
        public readonly int Height;

        internal global::JpegTransforms.FloatImage RedPlane;
        internal global::JpegTransforms.FloatImage GreenPlane;
        internal global::JpegTransforms.FloatImage BluePlane;
        internal global::JpegTransforms.FloatImage AlphaPlane;

        /// <summary>
        /// Both constructors set Maximum to float.MinValue and Minimum to float.MaxValue, so until
        /// these are updated Minimum exceeds Maximum.
        /// </summary>
        public float Maximum;
        public float Minimum;
        public float Gamma;
        public float Exposure;
        public string Description;
        public double Duration;

        /// <summary>
        /// Set only by the three-argument constructor; true means red, green and blue are
        /// ScaledUShortImage planes.
        /// </summary>
        public readonly bool UseFastPlanes;

        public ImageBuffer(int width, int height)
        {
            Width = width;
            this.Height = height;
            UseFastPlanes = false;
            RedPlane = new global::JpegTransforms.FloatImage(Width, this.Height);
            GreenPlane = new global::JpegTransforms.FloatImage(Width, this.Height);
            this.BluePlane = new global::JpegTransforms.FloatImage(Width, this.Height);
            this.AlphaPlane = new global::JpegTransforms.FloatImage(Width, this.Height);
            Maximum = float.MinValue;
            Minimum = float.MaxValue;
        }

        public ImageBuffer(int width, int height, bool useFastPlanes)
        {
            Width = width;
            this.Height = height;
            UseFastPlanes = useFastPlanes;
            if (useFastPlanes)
            {
                RedPlane = new global::Codecs.ScaledUShortImage(Width, this.Height);
                GreenPlane = new global::Codecs.ScaledUShortImage(Width, this.Height);
                this.BluePlane = new global::Codecs.ScaledUShortImage(Width, this.Height);
            }
            else
            {
                RedPlane = new global::JpegTransforms.FloatImage(Width, this.Height);
                GreenPlane = new global::JpegTransforms.FloatImage(Width, this.Height);
                this.BluePlane = new global::JpegTransforms.FloatImage(Width, this.Height);
            }
            this.AlphaPlane = new global::JpegTransforms.FloatImage(Width, this.Height);
            Maximum = float.MinValue;
            Minimum = float.MaxValue;
        }

        /// <summary>
        /// Picks an integer step and keeps every factor-th pixel, without averaging. The step
        /// starts as the larger of Width / maxWidth and Height / maxHeight, and is at least 1; a
        /// zero bound throws DivideByZeroException.
        /// </summary>
        public ImageBuffer ScaleToFit(int maxWidth, int maxHeight)
        {
            int factor = 1;
            int widthFactor = Width / maxWidth;
            if (factor <= widthFactor)
            {
                factor = widthFactor;
            }
            int heightFactor = this.Height / maxHeight;
            if (factor <= heightFactor)
            {
                factor = heightFactor;
            }
            // Backs off until both sides are at least 512 pixels, so the result can exceed the
            // requested bounds. Example: 3000 x 8000 into 4000 x 1000 starts at 8 and backs off to
            // 5, giving 600 x 1600.
            while (factor > 1 && (Width / factor < 512 || this.Height / factor < 512))
            {
                factor--;
            }
            // If one side is already under its bound, the code backs off one more step when that
            // larger result stays under 2,400,000 pixels. Continuing the example, 750 * 8000 / 4 =
            // 1,500,000, so the factor becomes 4 and the result 750 x 2000. The factor > 1 test
            // keeps factor - 1 from being zero.
            if (factor > 1)
            {
                if (Width < maxWidth || this.Height < maxHeight)
                {
                    if (Width / (factor - 1) * this.Height / (factor - 1) < 2400000)
                    {
                        factor--;
                    }
                }
            }
            // Integer division drops trailing rows and columns that do not fill a whole step;
            // Description and UseFastPlanes are not carried over.
            ImageBuffer result = new ImageBuffer(Width / factor, this.Height / factor);
            result.Maximum = Maximum;
            result.Minimum = Minimum;
            result.Gamma = Gamma;
            result.Duration = Duration;
            result.Exposure = Exposure;
            for (int x = 0; x < result.Width; x++)
            {
                for (int y = 0; y < result.Height; y++)
                {
                    result.RedPlane[x, y] = RedPlane[x * factor, y * factor];
                    result.GreenPlane[x, y] = GreenPlane[x * factor, y * factor];
                    result.BluePlane[x, y] = this.BluePlane[x * factor, y * factor];
                    result.AlphaPlane[x, y] = this.AlphaPlane[x * factor, y * factor];
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike ScaleToFit, adds 1 to each quotient and has no 512 floor, so each side of the
        /// preview ends below 1024. Example: 2048 x 1000 gives factors 3 and 1, so the step is 3
        /// and the preview 682 x 333; images under 1024 on both sides are copied at factor 1.
        /// </summary>
        public ImageBuffer ReduceForPreview()
        {
            int maxWidth = 1024;
            int maxHeight = 1024;
            int factor = 1;
            int widthFactor = Width / maxWidth + 1;
            if (factor <= widthFactor)
            {
                factor = widthFactor;
            }
            int heightFactor = this.Height / maxHeight + 1;
            if (factor <= heightFactor)
            {
                factor = heightFactor;
            }
            ImageBuffer result = new ImageBuffer(Width / factor, this.Height / factor);
            result.Maximum = Maximum;
            result.Minimum = Minimum;
            result.Gamma = Gamma;
            result.Duration = Duration;
            result.Exposure = Exposure;
            for (int x = 0; x < result.Width; x++)
            {
                for (int y = 0; y < result.Height; y++)
                {
                    result.RedPlane[x, y] = RedPlane[x * factor, y * factor];
                    result.GreenPlane[x, y] = GreenPlane[x * factor, y * factor];
                    result.BluePlane[x, y] = this.BluePlane[x * factor, y * factor];
                    result.AlphaPlane[x, y] = this.AlphaPlane[x * factor, y * factor];
                }
            }
            return result;
        }

        /// <summary>
        /// Each plane is nulled after disposal, so repeat calls skip it; later pixel access through
        /// the nulled planes throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (RedPlane != null)
            {
                RedPlane.Dispose();
                RedPlane = null;
            }
            if (GreenPlane != null)
            {
                GreenPlane.Dispose();
                GreenPlane = null;
            }
            if (this.BluePlane != null)
            {
                this.BluePlane.Dispose();
                this.BluePlane = null;
            }
            if (this.AlphaPlane != null)
            {
                this.AlphaPlane.Dispose();
                this.AlphaPlane = null;
            }
        }

    }
}
