/*
 * Hosts one loaded HDR, EXR, LDR, MDR or DICOM image in an MDI child window, tone maps it, and
 * lets the user save, copy or export the result. The Shown event starts loadWorker with
 * pendingJob. When loading completes, the single Document is stored and the first tone-mapping
 * pass runs on toneMapWorker. Every later change goes through the same worker: dialog parameters,
 * undo and redo all call Document.ApplySettings. The completed handler then refreshes the canvas,
 * the elapsed-time label and the undo/redo menus, and re-enables the toolbar. Nearly every handler
 * wraps its work in try/catch and reports failures through ShowError instead of letting exceptions
 * escape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Core;
using DicomImport;
using HdrMerge;
using Imaging;
using Imaging2;
using JpegTransforms;
using ToneMapping;

namespace HdrToneMapping
{
  public class ToneMapForm : KryptonForm
  {
    /// <summary>
    /// Load request handed to loadWorker when the form is first shown, so it must be assigned
    /// before the form is displayed.
    /// </summary>
    internal LoadRequest pendingJob;
    /// <summary>
    /// True until the first tone-mapping pass completes; that completion maximizes the window once
    /// and then clears this flag.
    /// </summary>
    private bool firstShow = true;
    /// <summary>
    /// Backing field for Document; it can be assigned only once and is disposed and nulled when the
    /// form closes.
    /// </summary>
    private ImageDocument document;
    /// <summary>
    /// Set at the start of FormClosing so other code can tell that this window is shutting down.
    /// </summary>
    public bool isClosing;
    /// <summary>
    /// Captured when a worker run starts; the completed handler subtracts it from the current time
    /// to show the elapsed duration.
    /// </summary>
    private DateTime startTime;
    /// <summary>
    /// Dialog created by ShowToneMapDialog; OnParametersApplied ignores parameter events from any
    /// other form.
    /// </summary>
    private ToneMapDialog toneMapDialog;
    private IContainer components;
    private KryptonManager kryptonManager;
    private StatusStrip statusStrip;
    private ToolStripContainer toolStripContainer;
    private ImageCanvas canvas;
    private BackgroundWorker toneMapWorker;
    private ToolStrip toolStrip;
    private ToolStripStatusLabel basicInfoLabel;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton toneMapButton;
    private ToolStripStatusLabel timeSpentLabel;
    private ToolStripButton saveResultButton;
    private ToolStripDropDownButton exportButton;
    private ToolStripMenuItem cs2MenuItem;
    private ToolStripMenuItem cs3MenuItem;
    private BackgroundWorker loadWorker;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripSplitButton undoButton;
    private ToolStripSplitButton redoButton;
    private ToolStripMenuItem test1MenuItem;
    private ToolStripMenuItem test2MenuItem;
    private ContextMenuStrip contextMenu;
    private ToolStripMenuItem optionsMenuItem;
    private ToolStripMenuItem toneMapMenuItem;
    private ToolStripMenuItem saveResultMenuItem;
    private ToolStripMenuItem copyMenuItem;
    private TableLayoutPanel tableLayoutPanel2;
    private Panel panel1;
    private GradientSlider colorSlider;
    private TableLayoutPanel tableLayoutPanel3;
    private KryptonCheckButton blackPointButton;
    private KryptonCheckButton whitePointButton;
    internal ToolStripButton infoBoxButton;
    private ToolStripMenuItem cs4MenuItem;

    /// <summary>
    /// Builds one message from the exception and up to three nested InnerException levels, joined
    /// by " - ". For example, an outer "A" wrapping "B" becomes "A - B". Deeper levels are dropped.
    /// </summary>
    internal static void ShowError(Exception exception)
    {
      string message = exception.Message;
      if (exception.InnerException != null)
      {
        message = message + " - " + exception.InnerException.Message;
        if (exception.InnerException.InnerException != null)
        {
          message = message + " - " + exception.InnerException.InnerException.Message;
          if (exception.InnerException.InnerException.InnerException != null)
            message = message + " - " + exception.InnerException.InnerException.InnerException.Message;
        }
      }
      MessageBox.Show(message, "Plese report this bug");
    }

    /// <summary>
    /// Runs on the worker thread and picks a loader from job.Kind. HDR, EXR and DICOM take a single
    /// FileName; LDR and MDR take the FileNames list plus Option. On any exception e.Result stays
    /// null, so the completed handler closes the form.
    /// </summary>
    private void LoadWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        LoadRequest job = (LoadRequest) e.Argument;
        switch (job.Kind)
        {
          case ImageKind.HDR:
            e.Result = ImageDocument.LoadHdr(job.FileName, GetSession());
            break;
          case ImageKind.EXR:
            e.Result = ImageDocument.LoadExr(job.FileName, GetSession());
            break;
          case ImageKind.LDR:
            e.Result = ImageDocument.LoadLdr(job.FileNames, job.Option, canvas.GetSession());
            break;
          case ImageKind.MDR:
            e.Result = ImageDocument.LoadMdr(job.FileNames, job.Option, canvas.GetSession());
            break;
          case ImageKind.DICOM:
            e.Result = ImageDocument.LoadDicom(job.FileName, GetSession());
            break;
          default:
            throw new Exception("Internal Error");
        }
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// A null result means loading failed, so the window closes instead of showing an empty
    /// document.
    /// </summary>
    private void LoadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      try
      {
        if (e.Result == null)
          Close();
        else
        {
          Document = e.Result as ImageDocument;
          // Width times height is divided by 10000 and then by 100.0, which gives millions of
          // pixels with two decimals truncated. For example, 3872x2592 = 10,036,224 becomes 1003
          // and is shown as 10.03.
          long pixels = Document.Width * Document.Height;
          pixels /= 10000L;
          basicInfoLabel.Text = " [" + Document.Width.ToString() + "x" + Document.Height.ToString() + "]   " + (pixels / 100.0).ToString() + " million pixels";
          Text = Document.FileName;
          ShowStatus("Running Tone Mapping...");
          // The first pass uses the document's own Settings, so the initial render reflects
          // whatever the loader stored.
          RunToneMapping(new SettingsRequest(Document.Settings, false));
        }
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    public ImageSession GetSession()
    {
      return canvas.GetSession();
    }

    /// <summary>
    /// Does nothing when the canvas has no session yet, so status messages sent before the session
    /// exists are dropped.
    /// </summary>
    private void ShowStatus(string message)
    {
      try
      {
        if (GetSession() == null)
          return;
        GetSession().ShowStatus(this, message);
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Shows a preview bitmap while the file loads in the background. The loading resource is used
    /// when no preview has been set yet.
    /// </summary>
    private void ToneMapForm_Shown(object sender, EventArgs e)
    {
      try
      {
        if (ImageState.Preview == null)
          ImageState.Preview = hdr.Properties.Resources.loading;
        canvas.ShowPlaceholder(ImageState.Preview as Bitmap);
        loadWorker.RunWorkerAsync(pendingJob);
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    public ToneMapForm()
    {
      try
      {
        InitializeComponent();
        canvas.SetInteractive(true);
        // Subscribes to the shared parameter notifier; OnParametersApplied filters events so that
        // only this form's own dialog triggers a rerun.
        AppHost.ParameterEvents.Subscribe(new Notifier<ParameterSet>.Handler(OnParametersApplied));
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    public ImageDocument Document
    {
      get
      {
        return document;
      }
      // Write-once: a second assignment throws. This keeps one ImageDocument per window for its
      // whole lifetime.
      set
      {
        if (document != null)
          throw new Exception("Process Model has already be initialized");
        document = value;
      }
    }

    /// <summary>
    /// Order matters here. First the flag is set and the parent is notified, then the canvas
    /// releases its image, and only after that is the document disposed and a collection forced to
    /// free its large buffers.
    /// </summary>
    private void ToneMapForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      try
      {
        isClosing = true;
        ((HDRMainForm) MdiParent).ChildClosing();
        canvas.Release();
        if (document != null)
        {
          document.Dispose();
          document = null;
          GC.Collect();
        }
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Reacts only when the sender's form is this window's toneMapDialog. TMOIndex is marked as
    /// needing an update so that ApplySettings recomputes the operator and does not reuse cached
    /// output.
    /// </summary>
    private void OnParametersApplied(object sender, ParameterSet parameters)
    {
      try
      {
        if (!((Control) sender).FindForm().Equals(toneMapDialog))
          return;
        parameters.GetParameter("TMOIndex").NeedsUpdate = true;
        RunToneMapping(new SettingsRequest(parameters, true));
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Disables the toolbar and clears the canvas before starting the worker, and the toolbar stays
    /// disabled until the completed handler re-enables it. If the worker is already busy,
    /// RunWorkerAsync throws; the throw is wrapped as "Tone Mapping failed" and reported.
    /// </summary>
    private void RunToneMapping(SettingsRequest request)
    {
      try
      {
        startTime = DateTime.Now;
        toolStrip.Enabled = false;
        canvas.SetImage(null);
        try
        {
          canvas.ShowPlaceholder(ImageState.Preview as Bitmap);
          ShowStatus("Running Tone Mapping...");
          toneMapWorker.RunWorkerAsync(request);
        }
        catch (Exception ex)
        {
          throw new Exception("Tone Mapping failed", ex);
        }
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Same flow as RunToneMapping, except the current canvas image is not cleared first.
    /// </summary>
    private void RunPostProcessing(SettingsRequest request)
    {
      try
      {
        startTime = DateTime.Now;
        toolStrip.Enabled = false;
        try
        {
          canvas.ShowPlaceholder(ImageState.Preview as Bitmap);
          ShowStatus("Running Post Processing...");
          toneMapWorker.RunWorkerAsync(request);
        }
        catch (Exception ex)
        {
          throw new Exception("Post Processing failed", ex);
        }
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Runs on the worker thread. On failure the exception itself is stored as the Result, which is
    /// how the completed handler tells a failed run from a successful one.
    /// </summary>
    private void ToneMapWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        Document.ApplySettings(e.Argument as SettingsRequest);
      }
      catch (Exception ex)
      {
        ShowError(ex);
        e.Result = ex;
      }
    }

    private void ToneMapWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
    }

    /// <summary>
    /// Disposes the previous canvas bitmap and installs a clone of Document.Preview. The canvas
    /// therefore owns a separate copy, and disposing it on the next run leaves the document's
    /// preview untouched.
    /// </summary>
    private void ToneMapWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      try
      {
        if (canvas.GetImage() != null)
        {
          canvas.GetImage().Dispose();
          GC.Collect();
        }
        canvas.SetImage((Bitmap) Document.Preview.Clone());
        AppHost.InfoBox.Repaint(this);
        // DateTime ticks are 100 ns, so dividing by 100000 gives hundredths of a second. For
        // example, 25,000,000 ticks give 250, which is shown as 2.5 seconds.
        int elapsed = (int) ((DateTime.Now.Ticks - startTime.Ticks) / 100000L);
        timeSpentLabel.Text = e.Result != null ? "    Tone Mapping failed" : "    Tone Mapping completed in " + (elapsed / 100.0).ToString() + " seconds";
        toolStrip.Enabled = true;
        bool canUndo = Document.History.UndoCount() > 0;
        undoButton.Enabled = canUndo;
        undoButton.Text = "Undo (" + Document.History.UndoCount().ToString() + ")";
        if (canUndo)
        {
          // Rebuilds the dropdown from scratch on each run. Each item's Name holds its 1-based
          // position, which UndoItem_Click parses to know how many steps to undo.
          undoButton.DropDownItems.Clear();
          ParameterSet[] undoItems = Document.History.UndoItems();
          int undoIndex = 1;
          foreach (ParameterSet item in undoItems)
          {
            ToolStripItem menuItem = new ToolStripMenuItem();
            menuItem.Name = "" + undoIndex++.ToString();
            menuItem.Size = new Size(152, 22);
            menuItem.Text = item.ToString();
            undoButton.DropDownItems.Add(menuItem);
            menuItem.Click += new EventHandler(UndoItem_Click);
          }
        }
        bool canRedo = Document.History.RedoCount() > 0;
        redoButton.Enabled = canRedo;
        redoButton.Text = "Redo (" + Document.History.RedoCount().ToString() + ")";
        if (canRedo)
        {
          // Same scheme as the undo list: the 1-based position is stored in Name and later passed
          // to RedoSteps.
          redoButton.DropDownItems.Clear();
          ParameterSet[] redoItems = Document.History.RedoItems();
          int redoIndex = 1;
          foreach (ParameterSet item in redoItems)
          {
            ToolStripItem menuItem = new ToolStripMenuItem();
            menuItem.Name = "" + redoIndex++.ToString();
            menuItem.Size = new Size(152, 22);
            menuItem.Text = item.ToString();
            redoButton.DropDownItems.Add(menuItem);
            menuItem.Click += new EventHandler(RedoItem_Click);
          }
        }
        ((HDRMainForm) MdiParent).UpdateToolbar();
      }
      catch (Exception)
      {
        ShowError(new Exception("Tone Mapping failed"));
      }
      // Runs outside the try block, so the window is maximized after the first pass even if
      // refreshing the UI failed.
      if (!firstShow)
        return;
      WindowState = FormWindowState.Maximized;
      firstShow = false;
    }

    /// <summary>
    /// Undoes as many steps as the clicked item's 1-based index, then reruns tone mapping on a
    /// clone of the resulting Settings with TMOIndex flagged for update.
    /// </summary>
    private void UndoItem_Click(object sender, EventArgs e)
    {
      try
      {
        if (!(sender is ToolStripItem))
          return;
        int index = int.Parse(((ToolStripItem) sender).Name);
        Document.History.UndoSteps(index);
        ParameterSet parameters = ParameterSet.Clone(Document.Settings);
        parameters.GetParameter("TMOIndex").NeedsUpdate = true;
        RunToneMapping(new SettingsRequest(parameters, false));
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    private void RedoItem_Click(object sender, EventArgs e)
    {
      try
      {
        // Unlike the undo handler, a sender that is not a menu item skips stepping but still
        // reruns tone mapping with the current settings.
        if (sender is ToolStripItem)
        {
          int index = int.Parse(((ToolStripItem) sender).Name);
          Document.History.RedoSteps(index);
        }
        ParameterSet parameters = ParameterSet.Clone(Document.Settings);
        parameters.GetParameter("TMOIndex").NeedsUpdate = true;
        RunToneMapping(new SettingsRequest(parameters, false));
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// The button part of the split button undoes a single step; the dropdown items undo several at
    /// once.
    /// </summary>
    private void UndoButton_ButtonClick(object sender, EventArgs e)
    {
      try
      {
        if (!Document.History.CanUndo())
          return;
        Document.History.Undo();
        ParameterSet parameters = ParameterSet.Clone(Document.Settings);
        parameters.GetParameter("TMOIndex").NeedsUpdate = true;
        RunToneMapping(new SettingsRequest(parameters, false));
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    private void RedoButton_ButtonClick(object sender, EventArgs e)
    {
      try
      {
        if (!Document.History.CanRedo())
          return;
        Document.History.Redo();
        ParameterSet parameters = ParameterSet.Clone(Document.Settings);
        parameters.GetParameter("TMOIndex").NeedsUpdate = true;
        RunToneMapping(new SettingsRequest(parameters, false));
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    private void ToneMapButton_Click(object sender, EventArgs e)
    {
      try
      {
        ShowToneMapDialog();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Rejects images smaller than 256 pixels on either side. It then builds two thumbnails bounded
    /// by the primary screen height, capped at 1600, and shows them side by side in a modal dialog.
    /// </summary>
    private void ShowToneMapDialog()
    {
      try
      {
        int width = Document.Width;
        int height = Document.Height;
        if (width < 256 || height < 256)
          throw new Exception("Image height and width must both be at least 256 pixels to continue.");
        toneMapDialog = new ToneMapDialog();
        toneMapDialog.ComputeLayout(width, height);
        int screenWidth = SystemInformation.PrimaryMonitorSize.Width;
        if (screenWidth > 2000)
          screenWidth = 2000;
        int screenHeight = SystemInformation.PrimaryMonitorSize.Height;
        if (screenHeight > 1600)
          screenHeight = 1600;
        ImageDocument current = Document.CreateSizedThumbnail(screenHeight, screenHeight);
        ImageDocument alternative = Document.CreateSizedThumbnail(screenHeight, screenHeight);
        // The second thumbnail is forced onto a different operator: index 0 if the current one is
        // nonzero, otherwise index 1. For example, a current TMOIndex of 3 pairs with 0, and 0
        // pairs with 1.
        if (current.Settings.GetParameter("TMOIndex").GetIntValue() != 0)
          alternative.Settings.GetParameter("TMOIndex").SetValue(0);
        else
          alternative.Settings.GetParameter("TMOIndex").SetValue(1);
        toneMapDialog.ApplyResults(current, alternative, ImageState.Context.previewImageNumber.GetValue());
        toneMapDialog.WindowState = FormWindowState.Maximized;
        toneMapDialog.ShowDialog();
        toneMapDialog.Dispose();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    private void SaveResultButton_Click(object sender, EventArgs e)
    {
      try
      {
        SaveResultAs();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    public void SaveResultAs()
    {
      try
      {
        ImageDocument image = Document;
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.InitialDirectory = ImageState.Context.currentPath.GetValue();
        dialog.Filter = "Jpeg Files (*.jpg)|*.jpg|Bitmap Files (*.bmp)|*.bmp|Png Files (*.png)|*.png|Tiff Files (*.tif)|*.tif|48bpp Tiff Files (*.tif)|*.tif";
        dialog.FileName = image.FileName;
        if (dialog.ShowDialog(this) != DialogResult.OK)
          return;
        string fileName = dialog.FileName;
        // FilterIndex is 1-based and follows the order of the Filter string. Indexes 1 to 4 save
        // the 8-bit Preview bitmap; index 5 writes 16 bits per channel from the raw data.
        if (dialog.FilterIndex == 1)
        {
          if (!fileName.ToLower().EndsWith(".jpg"))
            fileName += ".jpg";
          using (new WaitCursorScope(this))
          {
            ImageCodecInfo jpegCodec = null;
            // Looks up the JPEG encoder by MIME type so a quality parameter of 100 can be passed;
            // Bitmap.Save with ImageFormat alone gives no quality control.
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
              if (codec.MimeType.Equals("image/jpeg"))
              {
                jpegCodec = codec;
                break;
              }
            }
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, 100L);
            image.Preview.Save(fileName, jpegCodec, parameters);
            ImageState.Context.currentPath.SetValue(Path.GetDirectoryName(fileName));
          }
        }
        else if (dialog.FilterIndex == 2)
        {
          if (!fileName.ToLower().EndsWith(".bmp"))
            fileName += ".bmp";
          using (new WaitCursorScope(this))
          {
            image.Preview.Save(fileName, ImageFormat.Bmp);
            ImageState.Context.currentPath.SetValue(Path.GetDirectoryName(fileName));
          }
        }
        else if (dialog.FilterIndex == 3)
        {
          if (!fileName.ToLower().EndsWith(".png"))
            fileName += ".png";
          using (new WaitCursorScope(this))
          {
            image.Preview.Save(fileName, ImageFormat.Png);
            ImageState.Context.currentPath.SetValue(Path.GetDirectoryName(fileName));
          }
        }
        else if (dialog.FilterIndex == 4)
        {
          if (!fileName.ToLower().EndsWith(".tif"))
            fileName += ".tif";
          using (new WaitCursorScope(this))
          {
            ImageCodecInfo tiffCodec = null;
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
              if (codec.MimeType.Equals("image/tiff"))
              {
                tiffCodec = codec;
                break;
              }
            }
            EncoderParameters parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(Encoder.Compression, 2L);
            parameters.Param[1] = new EncoderParameter(Encoder.ColorDepth, 24L);
            image.Preview.Save(fileName, tiffCodec, parameters);
            ImageState.Context.currentPath.SetValue(Path.GetDirectoryName(fileName));
          }
        }
        else if (dialog.FilterIndex == 5)
        {
          if (!fileName.ToLower().EndsWith(".tif"))
            fileName += ".tif";
          using (new WaitCursorScope(this))
            Save48BitTiff(fileName);
        }
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Writes a 48-bit TIFF directly from Document.Pixels and the per-channel planes, applying
    /// black/white point, gamma and balance offsets. TiffWriter.Free runs in finally, so the native
    /// buffer is released whether the save succeeds or throws.
    /// </summary>
    private unsafe void Save48BitTiff(string fileName)
    {
      uint tiff = 0;
      try
      {
        ImageBuffer data = Document.Data;
        tiff = TiffWriter.Create(data.Width, data.Height);
        int width = data.Width;
        int height = data.Height;
        double gamma = Document.Gamma;
        double level;
        double value;
        float whitePoint = Document.WhitePoint;
        float blackPoint = Document.BlackPoint;
        // Width of the black-to-white window used to stretch luminance into the range 0 to 256.
        float range = whitePoint - blackPoint;
        // Balance values are scaled by 256 so they act as offsets on the same 0 to 65535 scale as
        // the output samples.
        float redOffset = Document.RedBalance * 256f;
        float greenOffset = Document.GreenBalance * 256f;
        float blueOffset = Document.BlueBalance * 256f;
        for (int row = 0; row < height; ++row)
        {
          // Destination rows are filled in reverse: source row 0 goes to TIFF row height-1.
          ushort* pixel = (ushort*) (void*) global::Color.MemoryUtil.RowPointer(tiff, height - 1 - row);
          for (int index = row * width; index < width + row * width; ++index)
          {
            level = Document.Pixels[index];
            // Luminance is clipped to the black/white window and stretched to 0 to 256, then
            // multiplied by 256. For example, black 0, white 1 and pixel 0.5 give 128, then 32768.
            if (level >= whitePoint)
              level = 256.0;
            else if (level <= blackPoint)
              level = 0.0;
            else
              level = 256.0 * (level - blackPoint) / range;
            level *= 256.0;
            // Each channel is level times plane^gamma plus its offset, clamped to 0 to 65535. For
            // example, level 32768, plane 0.25 and gamma 0.5 give 16384 plus the offset. Samples
            // are written in blue, green, red order.
            value = level * Math.Pow(data.BluePlane[index], gamma) + blueOffset;
            if (value > 65535.0)
              value = 65535.0;
            else if (value < 0.0)
              value = 0.0;
            *pixel++ = (ushort) value;
            value = level * Math.Pow(data.GreenPlane[index], gamma) + greenOffset;
            if (value > 65535.0)
              value = 65535.0;
            else if (value < 0.0)
              value = 0.0;
            *pixel++ = (ushort) value;
            value = level * Math.Pow(data.RedPlane[index], gamma) + redOffset;
            if (value > 65535.0)
              value = 65535.0;
            else if (value < 0.0)
              value = 0.0;
            *pixel++ = (ushort) value;
          }
        }
        TiffWriter.Save(fileName, tiff);
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
      finally
      {
        TiffWriter.Free(tiff);
      }
    }

    private void CopyMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        if (!CopyToClipboard())
          MessageBox.Show("System Clipboard can only hold a 24-bit RGB image containing less than 1.3 million pixels", "Copy to Clipboard Failed");
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Writes a uniquely named temporary 48-bit TIFF, opens it through the ps2 Application object
    /// and minimizes the main window. Any failure is replaced by a generic export message.
    /// </summary>
    private void Cs2MenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        using (new WaitCursorScope(ParentForm))
        {
          string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".tif");
          Save48BitTiff(tempFile);
          ps2.Application photoshop = new ps2.Application();
          photoshop.Open(tempFile, null);
          ParentForm.WindowState = FormWindowState.Minimized;
        }
      }
      catch (Exception)
      {
        ShowError(new Exception("Export failed, please make sure Photoshop CS2 is installed on this computer and try again"));
      }
    }

    private void Cs3MenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        using (new WaitCursorScope(ParentForm))
        {
          string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".tif");
          Save48BitTiff(tempFile);
          ps3.Application photoshop = new ps3.Application();
          photoshop.Open(tempFile, null, null);
          ParentForm.WindowState = FormWindowState.Minimized;
        }
      }
      catch (Exception)
      {
        ShowError(new Exception("Export failed, please make sure Photoshop CS3 is installed on this computer and try again"));
      }
    }

    private void Cs4MenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        using (new WaitCursorScope(ParentForm))
        {
          string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".tif");
          Save48BitTiff(tempFile);
          ps4.Application photoshop = new ps4.Application();
          photoshop.Open(tempFile, null, null);
          ParentForm.WindowState = FormWindowState.Minimized;
        }
      }
      catch (Exception)
      {
        ShowError(new Exception("Export failed, please make sure Photoshop CS4 is installed on this computer and try again"));
      }
    }

    /// <summary>
    /// Refuses previews above 4,194,304 pixels; 2048x2048 is exactly at the limit and is still
    /// copied. The clipboard can be briefly locked by other processes, so the copy is tried up to
    /// three times (retries 2, 1, 0), sleeping 200 ms after each failure except the last.
    /// </summary>
    private bool CopyToClipboard()
    {
      try
      {
        if (Document.Preview.Width * Document.Preview.Height > 4194304)
          return false;
        int retries = 2;
        bool copied = true;
        while (retries >= 0)
        {
          try
          {
            using (new WaitCursorScope(ParentForm))
              Clipboard.SetImage(Document.Preview);
            break;
          }
          catch
          {
            if (retries == 0)
              copied = false;
            else
              Thread.Sleep(200);
          }
          finally
          {
            --retries;
          }
        }
        return copied;
      }
      catch (Exception ex)
      {
        ShowError(ex);
        return false;
      }
    }

    private void OptionsMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        new OptionsForm().ShowDialog();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    private void ToneMapMenuItem_Click(object sender, EventArgs e)
    {
      ShowToneMapDialog();
    }

    private void SaveResultMenuItem_Click(object sender, EventArgs e)
    {
      SaveResultAs();
    }

    /// <summary>
    /// Paints the document's HDR histogram into the shared info box. It draws nothing until a
    /// document and its histogram image exist.
    /// </summary>
    private void HistogramPanel_Paint(object sender, PaintEventArgs e)
    {
      if (Document == null || Document.HdrHistogramImage == null || e.Graphics == null)
        return;
      e.Graphics.DrawImage(Document.HdrHistogramImage, 0, 0);
    }

    /// <summary>
    /// Toggles the application-wide info box for this window and supplies the histogram painter as
    /// its paint handler.
    /// </summary>
    private void InfoBoxButton_Click(object sender, EventArgs e)
    {
      AppHost.InfoBox.Toggle(this, false, new PaintEventHandler(HistogramPanel_Paint));
    }

    /// <summary>
    /// Refreshes the parent's toolbar whenever this child becomes active, so the toolbar matches
    /// the active document.
    /// </summary>
    private void ToneMapForm_Activated(object sender, EventArgs e)
    {
      ((HDRMainForm) MdiParent).UpdateToolbar();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the form's controls. The tool strip starts disabled, so nothing can run until the
    /// first tone-mapping pass completes. The initial undo and redo dropdown entries are cleared
    /// and rebuilt by the completed handler once history exists.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof (ToneMapForm));
      kryptonManager = new KryptonManager(components);
      statusStrip = new StatusStrip();
      basicInfoLabel = new ToolStripStatusLabel();
      timeSpentLabel = new ToolStripStatusLabel();
      toolStripContainer = new ToolStripContainer();
      canvas = new ImageCanvas();
      toolStrip = new ToolStrip();
      toneMapButton = new ToolStripButton();
      undoButton = new ToolStripSplitButton();
      test1MenuItem = new ToolStripMenuItem();
      redoButton = new ToolStripSplitButton();
      test2MenuItem = new ToolStripMenuItem();
      toolStripSeparator1 = new ToolStripSeparator();
      exportButton = new ToolStripDropDownButton();
      cs2MenuItem = new ToolStripMenuItem();
      cs3MenuItem = new ToolStripMenuItem();
      saveResultButton = new ToolStripButton();
      toolStripSeparator2 = new ToolStripSeparator();
      infoBoxButton = new ToolStripButton();
      toneMapWorker = new BackgroundWorker();
      loadWorker = new BackgroundWorker();
      contextMenu = new ContextMenuStrip(components);
      optionsMenuItem = new ToolStripMenuItem();
      toneMapMenuItem = new ToolStripMenuItem();
      saveResultMenuItem = new ToolStripMenuItem();
      copyMenuItem = new ToolStripMenuItem();
      tableLayoutPanel2 = new TableLayoutPanel();
      panel1 = new Panel();
      colorSlider = new GradientSlider();
      tableLayoutPanel3 = new TableLayoutPanel();
      blackPointButton = new KryptonCheckButton();
      whitePointButton = new KryptonCheckButton();
      cs4MenuItem = new ToolStripMenuItem();
      statusStrip.SuspendLayout();
      toolStripContainer.ContentPanel.SuspendLayout();
      toolStripContainer.TopToolStripPanel.SuspendLayout();
      toolStripContainer.SuspendLayout();
      toolStrip.SuspendLayout();
      contextMenu.SuspendLayout();
      tableLayoutPanel2.SuspendLayout();
      tableLayoutPanel3.SuspendLayout();
      SuspendLayout();
      kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Black;
      statusStrip.Font = new Font("Microsoft Sans Serif", 8.25f);
      statusStrip.Items.AddRange(new ToolStripItem[] {
        basicInfoLabel,
        timeSpentLabel
      });
      statusStrip.Location = new Point(0, 603);
      statusStrip.Name = "statusStrip";
      statusStrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
      statusStrip.Size = new Size(777, 22);
      statusStrip.TabIndex = 0;
      statusStrip.Text = "statusStrip1";
      basicInfoLabel.BackColor = SystemColors.Control;
      basicInfoLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
      basicInfoLabel.Name = "LabelBasicInfo";
      basicInfoLabel.Size = new Size(0, 17);
      timeSpentLabel.Margin = new Padding(10, 3, 0, 2);
      timeSpentLabel.Name = "labelTimeSpent";
      timeSpentLabel.Size = new Size(0, 17);
      toolStripContainer.ContentPanel.Controls.Add(canvas);
      toolStripContainer.ContentPanel.Size = new Size(777, 578);
      toolStripContainer.Dock = DockStyle.Fill;
      toolStripContainer.Location = new Point(0, 0);
      toolStripContainer.Margin = new Padding(0);
      toolStripContainer.Name = "toolStripContainer1";
      toolStripContainer.Size = new Size(777, 603);
      toolStripContainer.TabIndex = 2;
      toolStripContainer.Text = "toolStripContainer1";
      toolStripContainer.TopToolStripPanel.Controls.Add(toolStrip);
      canvas.BackColor = SystemColors.ControlLightLight;
      canvas.Dock = DockStyle.Fill;
      canvas.SetImage(null);
      canvas.Location = new Point(0, 0);
      canvas.Margin = new Padding(0);
      canvas.Name = "canvas";
      canvas.Size = new Size(777, 578);
      canvas.TabIndex = 0;
      toolStrip.Dock = DockStyle.None;
      toolStrip.Enabled = false;
      toolStrip.Font = new Font("Segoe UI", 8.25f);
      toolStrip.Items.AddRange(new ToolStripItem[] {
        toneMapButton,
        undoButton,
        redoButton,
        toolStripSeparator1,
        exportButton,
        saveResultButton,
        toolStripSeparator2,
        infoBoxButton
      });
      toolStrip.Location = new Point(3, 0);
      toolStrip.Name = "toolStrip1";
      toolStrip.Size = new Size(623, 25);
      toolStrip.TabIndex = 0;
      toneMapButton.Image = hdr.Properties.Resources.chart_curve;
      toneMapButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      toneMapButton.Name = "tonemapButton";
      toneMapButton.Size = new Size(102, 22);
      toneMapButton.Text = "Tone Mapping";
      toneMapButton.ToolTipText = "Bring the images to Tone Map\r\nPreview dialog";
      toneMapButton.Click += new EventHandler(ToneMapButton_Click);
      undoButton.DropDownItems.AddRange(new ToolStripItem[] {
        test1MenuItem
      });
      undoButton.Image = hdr.Properties.Resources.arrow_undo;
      undoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      undoButton.Name = "undoButton";
      undoButton.Size = new Size(68, 22);
      undoButton.Text = "Undo";
      undoButton.ButtonClick += new EventHandler(UndoButton_ButtonClick);
      test1MenuItem.Name = "test1ToolStripMenuItem";
      test1MenuItem.Size = new Size(100, 22);
      test1MenuItem.Text = "Test1";
      redoButton.DropDownItems.AddRange(new ToolStripItem[] {
        test2MenuItem
      });
      redoButton.Image = hdr.Properties.Resources.arrow_redo;
      redoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      redoButton.Name = "redoButton";
      redoButton.Size = new Size(66, 22);
      redoButton.Text = "Redo";
      redoButton.ButtonClick += new EventHandler(RedoButton_ButtonClick);
      test2MenuItem.Name = "test2ToolStripMenuItem";
      test2MenuItem.Size = new Size(100, 22);
      test2MenuItem.Text = "Test2";
      toolStripSeparator1.Name = "toolStripSeparator1";
      toolStripSeparator1.Size = new Size(6, 25);
      exportButton.DropDownItems.AddRange(new ToolStripItem[] {
        cs2MenuItem,
        cs3MenuItem,
        cs4MenuItem
      });
      exportButton.Image = hdr.Properties.Resources.picture_go;
      exportButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      exportButton.Name = "toolStripDropDownButton1";
      exportButton.Size = new Size(93, 22);
      exportButton.Text = "Export To...";
      cs2MenuItem.Name = "CS2MenuItem";
      cs2MenuItem.ShowShortcutKeys = false;
      cs2MenuItem.Size = new Size(190, 22);
      cs2MenuItem.Text = "Adobe Photoshop CS2";
      cs2MenuItem.Click += new EventHandler(Cs2MenuItem_Click);
      cs3MenuItem.Name = "adobePhotoshopCS3ToolStripMenuItem";
      cs3MenuItem.Size = new Size(190, 22);
      cs3MenuItem.Text = "Adobe Photoshop CS3";
      cs3MenuItem.Click += new EventHandler(Cs3MenuItem_Click);
      saveResultButton.Image = hdr.Properties.Resources.disk;
      saveResultButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      saveResultButton.Name = "toolStripButton3";
      saveResultButton.Size = new Size(109, 22);
      saveResultButton.Text = "Save Result As...";
      saveResultButton.Click += new EventHandler(SaveResultButton_Click);
      toolStripSeparator2.Name = "toolStripSeparator2";
      toolStripSeparator2.Size = new Size(6, 25);
      infoBoxButton.BackgroundImageLayout = ImageLayout.None;
      infoBoxButton.Image = hdr.Properties.Resources.information;
      infoBoxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      infoBoxButton.Name = "toolStripButton1";
      infoBoxButton.Size = new Size(130, 22);
      infoBoxButton.Text = "Show/Hide Info Box";
      infoBoxButton.Click += new EventHandler(InfoBoxButton_Click);
      toneMapWorker.DoWork += new DoWorkEventHandler(ToneMapWorker_DoWork);
      toneMapWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ToneMapWorker_RunWorkerCompleted);
      toneMapWorker.ProgressChanged += new ProgressChangedEventHandler(ToneMapWorker_ProgressChanged);
      loadWorker.DoWork += new DoWorkEventHandler(LoadWorker_DoWork);
      loadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadWorker_RunWorkerCompleted);
      contextMenu.Font = new Font("Microsoft Sans Serif", 8.25f);
      contextMenu.Items.AddRange(new ToolStripItem[] {
        optionsMenuItem,
        toneMapMenuItem,
        saveResultMenuItem,
        copyMenuItem
      });
      contextMenu.Name = "contextMenuStrip1";
      contextMenu.Size = new Size(133, 70);
      optionsMenuItem.Name = "optionsToolStripMenuItem";
      optionsMenuItem.Size = new Size(132, 22);
      optionsMenuItem.Text = "Options";
      optionsMenuItem.Click += new EventHandler(OptionsMenuItem_Click);
      toneMapMenuItem.Name = "tonemapToolStripMenuItem";
      toneMapMenuItem.Size = new Size(132, 22);
      toneMapMenuItem.Text = "Tonemap";
      toneMapMenuItem.Click += new EventHandler(ToneMapMenuItem_Click);
      saveResultMenuItem.Name = "saveResultToolStripMenuItem";
      saveResultMenuItem.Size = new Size(132, 22);
      saveResultMenuItem.Text = "Save Result";
      saveResultMenuItem.Click += new EventHandler(SaveResultMenuItem_Click);
      copyMenuItem.Name = "copyToolStripMenuItem";
      copyMenuItem.Size = new Size(132, 22);
      copyMenuItem.Text = "Copy";
      copyMenuItem.Click += new EventHandler(CopyMenuItem_Click);
      tableLayoutPanel2.AutoSize = true;
      tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tableLayoutPanel2.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
      tableLayoutPanel2.ColumnCount = 5;
      tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
      tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12f));
      tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 256f));
      tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12f));
      tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
      tableLayoutPanel2.Controls.Add(panel1, 2, 1);
      tableLayoutPanel2.Controls.Add(colorSlider, 1, 2);
      tableLayoutPanel2.Dock = DockStyle.Top;
      tableLayoutPanel2.Location = new Point(0, 0);
      tableLayoutPanel2.Margin = new Padding(0);
      tableLayoutPanel2.MaximumSize = new Size(500, 200);
      tableLayoutPanel2.MinimumSize = new Size(200, 125);
      tableLayoutPanel2.Name = "tableLayoutPanel2";
      tableLayoutPanel2.RowCount = 4;
      tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
      tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
      tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
      tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
      tableLayoutPanel2.Size = new Size(200, 125);
      tableLayoutPanel2.TabIndex = 0;
      panel1.Location = new Point(-28, 20);
      panel1.Margin = new Padding(0);
      panel1.Name = "panel1";
      panel1.Size = new Size(256, 20);
      panel1.TabIndex = 0;
      colorSlider.innerColor = System.Drawing.Color.Gray;
      tableLayoutPanel2.SetColumnSpan(colorSlider, 3);
      colorSlider.Dock = DockStyle.Fill;
      colorSlider.Location = new Point(-40, 40);
      colorSlider.Margin = new Padding(0);
      colorSlider.Name = "colorSlider1";
      colorSlider.Size = new Size(280, 20);
      colorSlider.TabIndex = 1;
      colorSlider.Text = "colorSlider1";
      tableLayoutPanel3.ColumnCount = 5;
      tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
      tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
      tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
      tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
      tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
      tableLayoutPanel3.Controls.Add(blackPointButton, 1, 0);
      tableLayoutPanel3.Controls.Add(whitePointButton, 3, 0);
      tableLayoutPanel3.Dock = DockStyle.Fill;
      tableLayoutPanel3.Location = new Point(122, 138);
      tableLayoutPanel3.Margin = new Padding(0);
      tableLayoutPanel3.Name = "tableLayoutPanel3";
      tableLayoutPanel3.RowCount = 1;
      tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
      tableLayoutPanel3.Size = new Size(256, 30);
      tableLayoutPanel3.TabIndex = 2;
      blackPointButton.Dock = DockStyle.Fill;
      blackPointButton.Enabled = false;
      blackPointButton.Location = new Point(13, 3);
      blackPointButton.Name = "kryptonCheckButton1";
      blackPointButton.Size = new Size(107, 24);
      blackPointButton.TabIndex = 1;
      blackPointButton.Text = "Black Point";
      blackPointButton.Values.ExtraText = "";
      blackPointButton.Values.Image = hdr.Properties.Resources.eyedropper_black;
      blackPointButton.Values.Text = "Black Point";
      whitePointButton.Dock = DockStyle.Fill;
      whitePointButton.Enabled = false;
      whitePointButton.Location = new Point(136, 3);
      whitePointButton.Name = "kryptonCheckButton2";
      whitePointButton.Size = new Size(107, 24);
      whitePointButton.TabIndex = 2;
      whitePointButton.Text = "White Point";
      whitePointButton.Values.ExtraText = "";
      whitePointButton.Values.Image = hdr.Properties.Resources.eyedropper_white;
      whitePointButton.Values.Text = "White Point";
      cs4MenuItem.Name = "toolStripMenuItem1";
      cs4MenuItem.Size = new Size(190, 22);
      cs4MenuItem.Text = "Adobe Photoshop CS4";
      cs4MenuItem.Click += new EventHandler(Cs4MenuItem_Click);
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      AutoScroll = true;
      BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
      ClientSize = new Size(777, 625);
      ContextMenuStrip = contextMenu;
      Controls.Add(toolStripContainer);
      Controls.Add(statusStrip);
      FormBorderStyle = FormBorderStyle.FixedSingle;
      Icon = (Icon) resources.GetObject("$this.Icon");
      Name = "ChildForm";
      ShowInTaskbar = false;
      StateCommon.Border.DrawBorders = PaletteDrawBorders.All;
      Shown += new EventHandler(ToneMapForm_Shown);
      Activated += new EventHandler(ToneMapForm_Activated);
      FormClosing += new FormClosingEventHandler(ToneMapForm_FormClosing);
      statusStrip.ResumeLayout(false);
      statusStrip.PerformLayout();
      toolStripContainer.ContentPanel.ResumeLayout(false);
      toolStripContainer.TopToolStripPanel.ResumeLayout(false);
      toolStripContainer.TopToolStripPanel.PerformLayout();
      toolStripContainer.ResumeLayout(false);
      toolStripContainer.PerformLayout();
      toolStrip.ResumeLayout(false);
      toolStrip.PerformLayout();
      contextMenu.ResumeLayout(false);
      tableLayoutPanel2.ResumeLayout(false);
      tableLayoutPanel3.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
