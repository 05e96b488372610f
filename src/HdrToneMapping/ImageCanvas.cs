using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DicomImport;
using Imaging2;

namespace HdrToneMapping
{
  /// <summary>
  /// The picture area of a result window. It shows the tone-mapped bitmap, or while there is
  /// none the loading placeholder with the latest status line of its session under it. When
  /// interactive, the mouse wheel zooms (the other way round when enableInvertMouseZoom is set)
  /// and dragging pans.
  /// </summary>
  public class ImageCanvas : UserControl
  {
    private const float ZoomStep = 1.25f;
    private const float MinZoom = 1f / 16f;
    private const float MaxZoom = 16f;

    private ImageSession session;
    private Bitmap image;
    private Bitmap placeholder;
    private Size imageSize = Size.Empty;
    private bool interactive;
    // Until the user zooms, the picture is fitted to the canvas (never enlarged).
    private bool fitToCanvas = true;
    private float zoom = 1f;
    // The picture centre's distance from the canvas centre, in canvas pixels.
    private Point pan = Point.Empty;
    private bool dragging;
    private Point dragStart;

    public ImageCanvas()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
      session = new ImageSession(this);
    }

    public ImageSession GetSession()
    {
      return session;
    }

    public Bitmap GetImage()
    {
      return image;
    }

    /// <summary>
    /// Shows the bitmap, which the canvas then owns: the one shown before is disposed. A picture
    /// of another size than the last one is fitted anew.
    /// </summary>
    public void SetImage(Bitmap bitmap)
    {
      if (image != null)
        image.Dispose();
      image = bitmap;
      if (image != null && image.Size != imageSize)
      {
        imageSize = image.Size;
        fitToCanvas = true;
        pan = Point.Empty;
      }
      Invalidate();
    }

    /// <summary>
    /// The picture shown, with the latest status line, while there is no image.
    /// </summary>
    public void ShowPlaceholder(Bitmap bitmap)
    {
      placeholder = bitmap;
      Invalidate();
    }

    public void SetInteractive(bool enabled)
    {
      interactive = enabled;
      dragging = false;
      Cursor = enabled ? Cursors.Hand : Cursors.Default;
    }

    /// <summary>
    /// Frees the shown bitmap and detaches the session, as the window closes; the placeholder is
    /// shared and stays.
    /// </summary>
    public void Release()
    {
      session.Release();
      SetImage(null);
      placeholder = null;
    }

    private float CurrentZoom()
    {
      if (!fitToCanvas || image == null)
        return zoom;
      float fit = Math.Min((float) ClientSize.Width / image.Width, (float) ClientSize.Height / image.Height);
      return fit < 1f && fit > 0f ? fit : 1f;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Graphics g = e.Graphics;
      if (image != null)
      {
        float scale = CurrentZoom();
        int width = (int) (image.Width * scale);
        int height = (int) (image.Height * scale);
        int x = (ClientSize.Width - width) / 2 + pan.X;
        int y = (ClientSize.Height - height) / 2 + pan.Y;
        g.InterpolationMode = scale < 1f ? InterpolationMode.HighQualityBilinear : InterpolationMode.NearestNeighbor;
        g.PixelOffsetMode = PixelOffsetMode.Half;
        g.DrawImage(image, new Rectangle(x, y, width, height));
      }
      else if (placeholder != null)
      {
        int x = (ClientSize.Width - placeholder.Width) / 2;
        int y = (ClientSize.Height - placeholder.Height) / 2;
        g.DrawImage(placeholder, x, y, placeholder.Width, placeholder.Height);
        string message = session.Message;
        if (!string.IsNullOrEmpty(message))
        {
          using (StringFormat format = new StringFormat())
          {
            format.Alignment = StringAlignment.Center;
            g.DrawString(message, Font, SystemBrushes.ControlText, new RectangleF(0, y + placeholder.Height + 8, ClientSize.Width, Font.Height * 2), format);
          }
        }
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      if (interactive)
        Focus();
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      if (!interactive || image == null || e.Delta == 0)
        return;
      bool zoomIn = e.Delta > 0;
      if (ImageState.Context.enableInvertMouseZoom.GetValue())
        zoomIn = !zoomIn;
      float factor = zoomIn ? ZoomStep : 1f / ZoomStep;
      float current = CurrentZoom();
      float next = Math.Max(MinZoom, Math.Min(MaxZoom, current * factor));
      factor = next / current;
      // Scaling the offset with the picture keeps the point at the canvas centre in place.
      pan = new Point((int) (pan.X * factor), (int) (pan.Y * factor));
      zoom = next;
      fitToCanvas = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (!interactive || e.Button != MouseButtons.Left)
        return;
      Focus();
      dragging = true;
      dragStart = e.Location;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (!dragging)
        return;
      pan.Offset(e.X - dragStart.X, e.Y - dragStart.Y);
      dragStart = e.Location;
      Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      dragging = false;
    }
  }
}
