/*
 * Every open-dialog choice or file drop becomes a LoadRequest handed to a new ToneMapForm child,
 * which loads and tone-maps it once shown. Menu items and toolbar buttons share the same handlers.
 * Save and Info Box act on the active child through ActiveResult, which skips a closing window.
 * UpdateToolbar enables them only when that child has a Document, and it runs at construction, for
 * each new window, on MDI activation and when a child closes. The currentPath setting carries the
 * last folder between dialogs, and handler errors go to ToneMapForm.ShowError.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Core;
using HdrMerge;
using Imaging2;
using ToneMapping;

namespace HdrToneMapping
{
  /// <summary>
  /// The MDI main window. Every image opened from its menus, its toolbar or by dropping files on
  /// it gets its own ToneMapForm, which loads and tone-maps it.
  /// </summary>
  public class HDRMainForm : KryptonForm
  {
    /// <summary>
    /// The kind is taken from the chosen file's extension in HdrKind, not from which filter entry
    /// is picked.
    /// </summary>
    private const string HdrFilter = "HDR Files (*.hdr;*.pic;*.exr)|*.hdr;*.pic;*.exr|Radiance Files (*.hdr;*.pic)|*.hdr;*.pic|OpenEXR Files (*.exr)|*.exr";
    private const string LdrFilter = "8-bit Photos (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff";
    /// <summary>
    /// Drag and drop also sends any unlisted extension to the MDR merge, like this filter's All
    /// Files entry.
    /// </summary>
    private const string MdrFilter = "16-bit TIFF and Raw Photos|*.tif;*.tiff;*.dng;*.crw;*.cr2;*.nef;*.orf;*.arw;*.pef;*.raf;*.rw2;*.srw;*.mrw;*.dcr;*.kdc;*.erf;*.3fr;*.mos;*.x3f|All Files (*.*)|*.*";
    private const string DicomFilter = "DICOM Files (*.dcm)|*.dcm|All Files (*.*)|*.*";
    private IContainer components;
    private KryptonManager kryptonManager;
    private MenuStrip menuStrip;
    private ToolStripMenuItem fileMenu;
    private ToolStripMenuItem openHdrMenuItem;
    private ToolStripMenuItem openLdrMenuItem;
    private ToolStripMenuItem openMdrMenuItem;
    private ToolStripMenuItem openDicomMenuItem;
    private ToolStripMenuItem autoAlignMenuItem;
    private ToolStripSeparator fileSeparator1;
    private ToolStripMenuItem saveHdrMenuItem;
    private ToolStripSeparator fileSeparator2;
    private ToolStripMenuItem exitMenuItem;
    private ToolStripMenuItem toolsMenu;
    private ToolStripMenuItem optionsMenuItem;
    private ToolStripMenuItem infoBoxMenuItem;
    private ToolStripMenuItem helpMenu;
    private ToolStripMenuItem aboutMenuItem;
    private ToolStripMenuItem licenseMenuItem;
    private ToolStrip toolStrip;
    private ToolStripButton openHdrButton;
    private ToolStripButton openLdrButton;
    private ToolStripButton openMdrButton;
    private ToolStripButton openDicomButton;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton saveHdrButton;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripButton infoBoxButton;
    private ToolStripButton optionsButton;

    public HDRMainForm()
    {
      InitializeComponent();
      // Files are dropped on the MDI client area, which covers the window below the toolbar.
      foreach (Control control in Controls)
      {
        if (control is MdiClient)
        {
          control.AllowDrop = true;
          control.DragEnter += new DragEventHandler(HDRMainForm_DragEnter);
          control.DragDrop += new DragEventHandler(HDRMainForm_DragDrop);
        }
      }
      // With no child yet, ActiveResult gives null, so Save and Info Box start disabled.
      UpdateToolbar();
    }

    /// <summary>
    /// A new result window for the request, shown as a child of this window; it starts loading
    /// once shown.
    /// </summary>
    internal ToneMapForm OpenImage(LoadRequest job)
    {
      ToneMapForm form = new ToneMapForm();
      // The job is set before Show because the window starts loading once it is shown.
      form.pendingJob = job;
      form.MdiParent = this;
      form.Show();
      // Refreshes Save and Info Box for whichever child is active after the show.
      UpdateToolbar();
      return form;
    }

    private void OpenImage(ImageKind kind, string[] fileNames, bool autoAlign)
    {
      LoadRequest job = new LoadRequest();
      job.Kind = kind;
      // fileNames must hold at least one name; callers pass dialog results after OK or non-empty
      // drop lists.
      job.FileName = fileNames[0];
      job.FileNames = fileNames;
      // Option carries the auto-align choice into the request.
      job.Option = autoAlign;
      OpenImage(job);
    }

    /// <summary>
    /// Opens the files chosen in an open dialog as one request of the kind (an HDR choice is
    /// HDR or EXR by its extension); the dialog starts in the current path and the folder of the
    /// choice becomes the current path.
    /// </summary>
    private void ChooseAndOpen(string title, string filter, ImageKind kind, bool multiselect)
    {
      try
      {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
          dialog.Title = title;
          dialog.Filter = filter;
          dialog.Multiselect = multiselect;
          // The dialog opens where the last open or save left off.
          dialog.InitialDirectory = ImageState.Context.currentPath.GetValue();
          if (dialog.ShowDialog(this) != DialogResult.OK)
            return;
          // Only the folder of the first chosen file is remembered.
          ImageState.Context.currentPath.SetValue(Path.GetDirectoryName(dialog.FileName));
          if (kind == ImageKind.HDR)
            kind = HdrKind(dialog.FileName);
          OpenImage(kind, dialog.FileNames, autoAlignMenuItem.Checked);
        }
      }
      catch (Exception ex)
      {
        ToneMapForm.ShowError(ex);
      }
    }

    private static ImageKind HdrKind(string fileName)
    {
      // The comparison ignores case, so ".EXR" counts; every other extension, .hdr and .pic
      // included, stays HDR.
      return Path.GetExtension(fileName).ToLower() == ".exr" ? ImageKind.EXR : ImageKind.HDR;
    }

    private void OpenHdr_Click(object sender, EventArgs e)
    {
      ChooseAndOpen("Open HDR Image", HdrFilter, ImageKind.HDR, false);
    }

    private void OpenLdr_Click(object sender, EventArgs e)
    {
      ChooseAndOpen("Open Bracketed 8-bit Photos", LdrFilter, ImageKind.LDR, true);
    }

    private void OpenMdr_Click(object sender, EventArgs e)
    {
      ChooseAndOpen("Open 16-bit TIFF or Raw Photos", MdrFilter, ImageKind.MDR, true);
    }

    private void OpenDicom_Click(object sender, EventArgs e)
    {
      ChooseAndOpen("Open DICOM Image", DicomFilter, ImageKind.DICOM, false);
    }

    private void HDRMainForm_DragEnter(object sender, DragEventArgs e)
    {
      // Only file lists are accepted; anything else shows the no-drop cursor.
      e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    /// <summary>
    /// Each HDR, EXR and DICOM file opens in its own window; the 8-bit photos open together as
    /// one LDR merge and the 16-bit TIFF and raw photos as one MDR merge, aligned when
    /// alignDragNDrop is set.
    /// </summary>
    private void HDRMainForm_DragDrop(object sender, DragEventArgs e)
    {
      try
      {
        string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
        // The data is not a file list, so nothing opens.
        if (files == null)
          return;
        System.Collections.Generic.List<string> ldr = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> mdr = new System.Collections.Generic.List<string>();
        // For example, dropping c.hdr, a.jpg and a 48-bit b.tif opens a window for c inside the
        // loop, then an LDR window for a and an MDR window for b.
        foreach (string file in files)
        {
          switch (Path.GetExtension(file).ToLower())
          {
            case ".hdr":
            case ".pic":
            case ".exr":
              OpenImage(HdrKind(file), new string[] { file }, false);
              break;
            case ".dcm":
              OpenImage(ImageKind.DICOM, new string[] { file }, false);
              break;
            case ".jpg":
            case ".jpeg":
            case ".png":
            case ".bmp":
              ldr.Add(file);
              break;
            case ".tif":
            case ".tiff":
              // A TIFF of more than 8 bits a sample is merged as a 16-bit photo.
              uint tiff = TiffWriter.OpenImage(file);
              if (TiffWriter.GetBPP(tiff) >= 48)
                mdr.Add(file);
              else
                ldr.Add(file);
              TiffWriter.CloseImage(tiff);
              break;
            default:
              // Raw files and any other extension go to the MDR merge.
              mdr.Add(file);
              break;
          }
        }
        // Drops use the alignDragNDrop setting, not the Auto-Align menu check used by the dialogs.
        bool autoAlign = ImageState.Context.alignDragNDrop.GetValue();
        if (ldr.Count > 0)
          OpenImage(ImageKind.LDR, ldr.ToArray(), autoAlign);
        if (mdr.Count > 0)
          OpenImage(ImageKind.MDR, mdr.ToArray(), autoAlign);
      }
      catch (Exception ex)
      {
        ToneMapForm.ShowError(ex);
      }
    }

    /// <summary>
    /// The active result window, unless it is closing.
    /// </summary>
    private ToneMapForm ActiveResult()
    {
      // A child that is not a ToneMapForm counts as no result window.
      ToneMapForm form = ActiveMdiChild as ToneMapForm;
      if (form == null || form.isClosing)
        return null;
      return form;
    }

    private void SaveHdr_Click(object sender, EventArgs e)
    {
      try
      {
        ToneMapForm form = ActiveResult();
        // Without a window or its document there is nothing to save, so no dialog appears.
        if (form == null || form.Document == null)
          return;
        using (SaveFileDialog dialog = new SaveFileDialog())
        {
          dialog.Filter = "Radiance HDR Files (*.hdr)|*.hdr";
          dialog.InitialDirectory = ImageState.Context.currentPath.GetValue();
          // The suggested name is the document's base name with .hdr.
          dialog.FileName = Path.GetFileNameWithoutExtension(form.Document.FileName) + ".hdr";
          if (dialog.ShowDialog(this) != DialogResult.OK)
            return;
          string fileName = dialog.FileName;
          // A name typed with another extension keeps it and gains .hdr, so "scene.png" becomes
          // "scene.png.hdr".
          if (!fileName.ToLower().EndsWith(".hdr"))
            fileName += ".hdr";
          using (new WaitCursorScope(this))
            form.Document.SaveImage(fileName);
          // Reached only when SaveImage returns; a failure skips to ShowError and leaves the
          // folder unchanged.
          ImageState.Context.currentPath.SetValue(Path.GetDirectoryName(fileName));
        }
      }
      catch (Exception ex)
      {
        ToneMapForm.ShowError(ex);
      }
    }

    private void Options_Click(object sender, EventArgs e)
    {
      try
      {
        new OptionsForm().ShowDialog();
      }
      catch (Exception ex)
      {
        ToneMapForm.ShowError(ex);
      }
    }

    private void InfoBox_Click(object sender, EventArgs e)
    {
      ToneMapForm form = ActiveResult();
      if (form != null)
        form.infoBoxButton.PerformClick();
    }

    private void About_Click(object sender, EventArgs e)
    {
      new AboutDialog().ShowDialog();
    }

    private void License_Click(object sender, EventArgs e)
    {
      new LicenseInfoForm().ShowDialog();
    }

    private void Exit_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void HDRMainForm_Shown(object sender, EventArgs e)
    {
      // Shown modally, owned by this window, each time the Shown event fires.
      new LimitedEditionForm().ShowDialog(this);
    }

    private void HDRMainForm_MdiChildActivate(object sender, EventArgs e)
    {
      UpdateToolbar();
    }

    /// <summary>
    /// Enables what needs an active result window that has its document.
    /// </summary>
    public void UpdateToolbar()
    {
      ToneMapForm form = ActiveResult();
      bool hasDocument = form != null && form.Document != null;
      saveHdrMenuItem.Enabled = hasDocument;
      saveHdrButton.Enabled = hasDocument;
      infoBoxMenuItem.Enabled = hasDocument;
      infoBoxButton.Enabled = hasDocument;
    }

    /// <summary>
    /// Called by a result window as it closes: its info box goes and the toolbar follows.
    /// </summary>
    public void ChildClosing()
    {
      foreach (Form child in MdiChildren)
      {
        ToneMapForm form = child as ToneMapForm;
        // isClosing marks the window on its way out; its info box is toggled off for it.
        if (form != null && form.isClosing)
          AppHost.InfoBox.Toggle(form, true, null);
      }
      UpdateToolbar();
      // Once the window is gone another one may be active.
      BeginInvoke(new MethodInvoker(UpdateToolbar));
    }

    protected override void Dispose(bool disposing)
    {
      // components owns the KryptonManager created in InitializeComponent.
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Wires each toolbar button to the same handler as its menu item. Auto-Align is only a check
    /// item that ChooseAndOpen reads. Shown and MdiChildActivate are hooked here, and the toolbar
    /// sits at y 24, below the 24-pixel menu.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      kryptonManager = new KryptonManager(components);
      menuStrip = new MenuStrip();
      fileMenu = new ToolStripMenuItem();
      openHdrMenuItem = new ToolStripMenuItem();
      openLdrMenuItem = new ToolStripMenuItem();
      openMdrMenuItem = new ToolStripMenuItem();
      openDicomMenuItem = new ToolStripMenuItem();
      autoAlignMenuItem = new ToolStripMenuItem();
      fileSeparator1 = new ToolStripSeparator();
      saveHdrMenuItem = new ToolStripMenuItem();
      fileSeparator2 = new ToolStripSeparator();
      exitMenuItem = new ToolStripMenuItem();
      toolsMenu = new ToolStripMenuItem();
      optionsMenuItem = new ToolStripMenuItem();
      infoBoxMenuItem = new ToolStripMenuItem();
      helpMenu = new ToolStripMenuItem();
      aboutMenuItem = new ToolStripMenuItem();
      licenseMenuItem = new ToolStripMenuItem();
      toolStrip = new ToolStrip();
      openHdrButton = new ToolStripButton();
      openLdrButton = new ToolStripButton();
      openMdrButton = new ToolStripButton();
      openDicomButton = new ToolStripButton();
      toolStripSeparator1 = new ToolStripSeparator();
      saveHdrButton = new ToolStripButton();
      toolStripSeparator2 = new ToolStripSeparator();
      infoBoxButton = new ToolStripButton();
      optionsButton = new ToolStripButton();
      menuStrip.SuspendLayout();
      toolStrip.SuspendLayout();
      SuspendLayout();
      kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Black;
      menuStrip.Font = new Font("Segoe UI", 8.25f);
      menuStrip.Items.AddRange(new ToolStripItem[] {
        fileMenu,
        toolsMenu,
        helpMenu
      });
      menuStrip.Location = new Point(0, 0);
      menuStrip.Name = "menuStrip";
      menuStrip.Size = new Size(1024, 24);
      menuStrip.TabIndex = 0;
      fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
        openHdrMenuItem,
        openLdrMenuItem,
        openMdrMenuItem,
        openDicomMenuItem,
        autoAlignMenuItem,
        fileSeparator1,
        saveHdrMenuItem,
        fileSeparator2,
        exitMenuItem
      });
      fileMenu.Name = "fileMenu";
      fileMenu.Text = "&File";
      openHdrMenuItem.Image = hdr.Properties.Resources.folder_picture;
      openHdrMenuItem.Name = "openHdrMenuItem";
      openHdrMenuItem.ShortcutKeys = Keys.Control | Keys.O;
      openHdrMenuItem.Text = "Open HDR Image...";
      openHdrMenuItem.Click += new EventHandler(OpenHdr_Click);
      openLdrMenuItem.Image = hdr.Properties.Resources.images;
      openLdrMenuItem.Name = "openLdrMenuItem";
      openLdrMenuItem.Text = "Open Bracketed 8-bit Photos...";
      openLdrMenuItem.Click += new EventHandler(OpenLdr_Click);
      openMdrMenuItem.Image = hdr.Properties.Resources.layers;
      openMdrMenuItem.Name = "openMdrMenuItem";
      openMdrMenuItem.Text = "Open 16-bit TIFF or Raw Photos...";
      openMdrMenuItem.Click += new EventHandler(OpenMdr_Click);
      openDicomMenuItem.Image = hdr.Properties.Resources.image;
      openDicomMenuItem.Name = "openDicomMenuItem";
      openDicomMenuItem.Text = "Open DICOM Image...";
      openDicomMenuItem.Click += new EventHandler(OpenDicom_Click);
      autoAlignMenuItem.CheckOnClick = true;
      autoAlignMenuItem.Name = "autoAlignMenuItem";
      autoAlignMenuItem.Text = "Auto-Align Photos";
      fileSeparator1.Name = "fileSeparator1";
      saveHdrMenuItem.Image = hdr.Properties.Resources.drive_disk;
      saveHdrMenuItem.Name = "saveHdrMenuItem";
      saveHdrMenuItem.Text = "Save HDR Image As...";
      saveHdrMenuItem.Click += new EventHandler(SaveHdr_Click);
      fileSeparator2.Name = "fileSeparator2";
      exitMenuItem.Name = "exitMenuItem";
      exitMenuItem.Text = "Exit";
      exitMenuItem.Click += new EventHandler(Exit_Click);
      toolsMenu.DropDownItems.AddRange(new ToolStripItem[] {
        optionsMenuItem,
        infoBoxMenuItem
      });
      toolsMenu.Name = "toolsMenu";
      toolsMenu.Text = "&Tools";
      optionsMenuItem.Image = hdr.Properties.Resources.cog;
      optionsMenuItem.Name = "optionsMenuItem";
      optionsMenuItem.Text = "Options...";
      optionsMenuItem.Click += new EventHandler(Options_Click);
      infoBoxMenuItem.Image = hdr.Properties.Resources.information;
      infoBoxMenuItem.Name = "infoBoxMenuItem";
      infoBoxMenuItem.Text = "Show/Hide Info Box";
      infoBoxMenuItem.Click += new EventHandler(InfoBox_Click);
      helpMenu.DropDownItems.AddRange(new ToolStripItem[] {
        aboutMenuItem,
        licenseMenuItem
      });
      helpMenu.Name = "helpMenu";
      helpMenu.Text = "&Help";
      aboutMenuItem.Name = "aboutMenuItem";
      aboutMenuItem.Text = "About...";
      aboutMenuItem.Click += new EventHandler(About_Click);
      licenseMenuItem.Name = "licenseMenuItem";
      licenseMenuItem.Text = "License...";
      licenseMenuItem.Click += new EventHandler(License_Click);
      toolStrip.Font = new Font("Segoe UI", 8.25f);
      toolStrip.Items.AddRange(new ToolStripItem[] {
        openHdrButton,
        openLdrButton,
        openMdrButton,
        openDicomButton,
        toolStripSeparator1,
        saveHdrButton,
        toolStripSeparator2,
        infoBoxButton,
        optionsButton
      });
      toolStrip.Location = new Point(0, 24);
      toolStrip.Name = "toolStrip";
      toolStrip.Size = new Size(1024, 25);
      toolStrip.TabIndex = 1;
      openHdrButton.Image = hdr.Properties.Resources.folder_picture;
      openHdrButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      openHdrButton.Name = "openHdrButton";
      openHdrButton.Text = "HDR";
      openHdrButton.ToolTipText = "Open an HDR or EXR file";
      openHdrButton.Click += new EventHandler(OpenHdr_Click);
      openLdrButton.Image = hdr.Properties.Resources.images;
      openLdrButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      openLdrButton.Name = "openLdrButton";
      openLdrButton.Text = "8-bit Photos";
      openLdrButton.ToolTipText = "Merge bracketed 8-bit photos";
      openLdrButton.Click += new EventHandler(OpenLdr_Click);
      openMdrButton.Image = hdr.Properties.Resources.layers;
      openMdrButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      openMdrButton.Name = "openMdrButton";
      openMdrButton.Text = "16-bit / Raw";
      openMdrButton.ToolTipText = "Merge 16-bit TIFF or camera raw photos";
      openMdrButton.Click += new EventHandler(OpenMdr_Click);
      openDicomButton.Image = hdr.Properties.Resources.image;
      openDicomButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      openDicomButton.Name = "openDicomButton";
      openDicomButton.Text = "DICOM";
      openDicomButton.ToolTipText = "Open a DICOM image";
      openDicomButton.Click += new EventHandler(OpenDicom_Click);
      toolStripSeparator1.Name = "toolStripSeparator1";
      saveHdrButton.Image = hdr.Properties.Resources.drive_disk;
      saveHdrButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      saveHdrButton.Name = "saveHdrButton";
      saveHdrButton.Text = "Save HDR";
      saveHdrButton.ToolTipText = "Save the HDR image as a Radiance file";
      saveHdrButton.Click += new EventHandler(SaveHdr_Click);
      toolStripSeparator2.Name = "toolStripSeparator2";
      infoBoxButton.Image = hdr.Properties.Resources.information;
      infoBoxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      infoBoxButton.Name = "infoBoxButton";
      infoBoxButton.Text = "Info Box";
      infoBoxButton.Click += new EventHandler(InfoBox_Click);
      optionsButton.Image = hdr.Properties.Resources.cog;
      optionsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      optionsButton.Name = "optionsButton";
      optionsButton.Text = "Options";
      optionsButton.Click += new EventHandler(Options_Click);
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(1024, 720);
      Controls.Add(toolStrip);
      Controls.Add(menuStrip);
      IsMdiContainer = true;
      MainMenuStrip = menuStrip;
      Name = "MainForm";
      StartPosition = FormStartPosition.CenterScreen;
      Text = "HDR Tone Mapping";
      WindowState = FormWindowState.Maximized;
      Shown += new EventHandler(HDRMainForm_Shown);
      MdiChildActivate += new EventHandler(HDRMainForm_MdiChildActivate);
      menuStrip.ResumeLayout(false);
      menuStrip.PerformLayout();
      toolStrip.ResumeLayout(false);
      toolStrip.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
