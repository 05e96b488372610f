using System;
using System.Windows.Forms;

namespace DicomImport
{
  /// <summary>
  /// The status channel of one result window. Loaders and tone mapping report on it from any
  /// thread; the latest message is kept and the canvas is asked, on its own thread, to redraw
  /// it under the placeholder.
  /// </summary>
  public class ImageSession
  {
    private Control canvas;
    private string message = "";

    internal ImageSession(Control canvas)
    {
      this.canvas = canvas;
    }

    /// <summary>
    /// The latest message, drawn by the canvas.
    /// </summary>
    internal string Message
    {
      get
      {
        return message;
      }
    }

    public void ShowStatus(object sender, string message)
    {
      this.message = message;
      Control target = canvas;
      if (target == null || target.IsDisposed || !target.IsHandleCreated)
        return;
      if (target.InvokeRequired)
      {
        try
        {
          target.BeginInvoke(new MethodInvoker(target.Invalidate));
        }
        catch (InvalidOperationException)
        {
          // The window closed while the message was on its way.
        }
      }
      else
      {
        target.Invalidate();
        target.Update();
      }
    }

    /// <summary>
    /// Detaches the closed canvas; later messages are kept but drawn nowhere.
    /// </summary>
    internal void Release()
    {
      canvas = null;
    }
  }
}
