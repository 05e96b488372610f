/*
 * Builds the dialog's controls, then fills them from the shared ImageContext in
 * Imaging2.ImageState, so InitializeComponent must run before LoadSettings, which writes into
 * those controls. OkClicked reads every control back into its setting and saves the file. Both
 * buttons close the dialog through their DialogResult, but only OK has a handler, so Cancel writes
 * nothing back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using DicomImport;

namespace ToneMapping
{
	/// <summary>
	/// Edits the preferences on three pages: General (0), Tone Mapping defaults (1) and Raw (2),
	/// the last holding the dynamic range given to a single raw photo. OK stores every value and
	/// saves the file; Cancel leaves the preferences as they were.
	/// </summary>
	public class OptionsForm : KryptonForm
	{
		/// <summary>
		/// Owns the KryptonManager built in InitializeComponent; Dispose releases it with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private KryptonManager kryptonManager;
		private KryptonPanel kryptonPanel;
		private TabControl tabControl;
		private TabPage generalPage;
		private TabPage toneMappingPage;
		private TabPage rawPage;
		private KryptonLabel currentPathLabel;
		private TextBox currentPathTextBox;
		private KryptonCheckBox preferExifDataCheckBox;
		private KryptonCheckBox invertMouseZoomCheckBox;
		private KryptonCheckBox alignDragNDropCheckBox;
		private KryptonCheckBox promptForPreviewChangedCheckBox;
		private KryptonLabel previewImageNumberLabel;
		private NumericUpDown previewImageNumberUpDown;
		private KryptonLabel operatorLabel;
		private ComboBox operatorComboBox;
		private KryptonLabel strengthLabel;
		private NumericUpDown strengthUpDown;
		private KryptonLabel brightnessLabel;
		private NumericUpDown brightnessUpDown;
		private KryptonLabel saturationLabel;
		private NumericUpDown saturationUpDown;
		private KryptonLabel fillLightLabel;
		private NumericUpDown fillLightUpDown;
		private KryptonCheckBox promptForSingleRawCheckBox;
		private KryptonLabel dynamicRangeLabel;
		private NumericUpDown dynamicRangeUpDown;
		private KryptonLabel interpolationLabel;
		private NumericUpDown interpolationUpDown;
		private KryptonButton okButton;
		private KryptonButton cancelButton;

		public OptionsForm()
		{
			InitializeComponent();
			LoadSettings();
		}

		/// <summary>
		/// Opens on the given page; 2 is the page for a single raw photo.
		/// </summary>
		public OptionsForm(int page) : this()
		{
			// Runs after the chained constructor has loaded the settings, so the chosen page opens
			// already filled. Indexes follow the order the pages are added to tabControl.
			this.tabControl.SelectedIndex = page;
		}

		private void LoadSettings()
		{
			ImageContext context = Imaging2.ImageState.Context;
			this.currentPathTextBox.Text = context.currentPath.GetValue();
			this.preferExifDataCheckBox.Checked = context.preferExifData.GetValue();
			this.invertMouseZoomCheckBox.Checked = context.enableInvertMouseZoom.GetValue();
			this.alignDragNDropCheckBox.Checked = context.alignDragNDrop.GetValue();
			this.promptForPreviewChangedCheckBox.Checked = context.promptForPreviewChanged.GetValue();
			// A NumericUpDown throws when its Value is set outside its range, so each stored
			// setting must lie within the limits set in InitializeComponent: 1 to 2 here, 1 to 16
			// for the dynamic range and 0 to 4 for the interpolation quality.
			this.previewImageNumberUpDown.Value = context.previewImageNumber.GetValue();
			// The list holds two entries, so the stored operator must be 0 or 1, or -1 for no
			// selection; any other index throws.
			this.operatorComboBox.SelectedIndex = context.toneMappingOperator.GetValue();
			// The limits are those Parameter gives the same values in a result window.
			this.strengthUpDown.Minimum = context.MinimumStrength;
			// Each pair of limits is set before its Value because the default range is 0 to 100.
			// For example, a stored brightness of -20 would throw unless Minimum is lowered first.
			this.strengthUpDown.Maximum = context.MaximumStrength;
			this.strengthUpDown.Value = context.strengthOrContrast.GetValue();
			this.brightnessUpDown.Minimum = context.MinimumLum;
			this.brightnessUpDown.Maximum = context.MaximumLum;
			this.brightnessUpDown.Value = context.brightness.GetValue();
			this.saturationUpDown.Minimum = context.MinimumGamma;
			this.saturationUpDown.Maximum = context.MaximumGamma;
			this.saturationUpDown.Value = context.saturation.GetValue();
			this.fillLightUpDown.Minimum = context.MinimumFillLight;
			this.fillLightUpDown.Maximum = context.MaximumFillLight;
			this.fillLightUpDown.Value = context.fillLight.GetValue();
			this.promptForSingleRawCheckBox.Checked = context.promptForSingleRaw.GetValue();
			this.dynamicRangeUpDown.Value = context.singleRawDynamicRange.GetValue();
			this.interpolationUpDown.Value = context.rawInterpolationQuality.GetValue();
		}

		private void OkClicked(object sender, EventArgs e)
		{
			ImageContext context = Imaging2.ImageState.Context;
			context.currentPath.SetValue(this.currentPathTextBox.Text);
			context.preferExifData.SetValue(this.preferExifDataCheckBox.Checked);
			context.enableInvertMouseZoom.SetValue(this.invertMouseZoomCheckBox.Checked);
			context.alignDragNDrop.SetValue(this.alignDragNDropCheckBox.Checked);
			context.promptForPreviewChanged.SetValue(this.promptForPreviewChangedCheckBox.Checked);
			// The casts take the integer part of each decimal Value.
			context.previewImageNumber.SetValue((int)this.previewImageNumberUpDown.Value);
			context.toneMappingOperator.SetValue(this.operatorComboBox.SelectedIndex);
			context.strengthOrContrast.SetValue((int)this.strengthUpDown.Value);
			context.brightness.SetValue((int)this.brightnessUpDown.Value);
			context.saturation.SetValue((int)this.saturationUpDown.Value);
			context.fillLight.SetValue((int)this.fillLightUpDown.Value);
			context.promptForSingleRaw.SetValue(this.promptForSingleRawCheckBox.Checked);
			context.singleRawDynamicRange.SetValue((int)this.dynamicRangeUpDown.Value);
			context.rawInterpolationQuality.SetValue((int)this.interpolationUpDown.Value);
			// The file is written only here, after every setting above has been set. The dialog
			// then closes because okButton's DialogResult is OK.
			context.Save();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				// Releases the container and with it the KryptonManager; the base call then
				// disposes the controls the form holds.
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each page lays out a column of labels at x 12 and their fields at x 250; OK and Cancel
		/// sit under the pages on the right.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.kryptonManager = new KryptonManager(this.components);
			this.kryptonPanel = new KryptonPanel();
			this.tabControl = new TabControl();
			this.generalPage = new TabPage();
			this.toneMappingPage = new TabPage();
			this.rawPage = new TabPage();
			this.currentPathLabel = new KryptonLabel();
			this.currentPathTextBox = new TextBox();
			this.preferExifDataCheckBox = new KryptonCheckBox();
			this.invertMouseZoomCheckBox = new KryptonCheckBox();
			this.alignDragNDropCheckBox = new KryptonCheckBox();
			this.promptForPreviewChangedCheckBox = new KryptonCheckBox();
			this.previewImageNumberLabel = new KryptonLabel();
			this.previewImageNumberUpDown = new NumericUpDown();
			this.operatorLabel = new KryptonLabel();
			this.operatorComboBox = new ComboBox();
			this.strengthLabel = new KryptonLabel();
			this.strengthUpDown = new NumericUpDown();
			this.brightnessLabel = new KryptonLabel();
			this.brightnessUpDown = new NumericUpDown();
			this.saturationLabel = new KryptonLabel();
			this.saturationUpDown = new NumericUpDown();
			this.fillLightLabel = new KryptonLabel();
			this.fillLightUpDown = new NumericUpDown();
			this.promptForSingleRawCheckBox = new KryptonCheckBox();
			this.dynamicRangeLabel = new KryptonLabel();
			this.dynamicRangeUpDown = new NumericUpDown();
			this.interpolationLabel = new KryptonLabel();
			this.interpolationUpDown = new NumericUpDown();
			this.okButton = new KryptonButton();
			this.cancelButton = new KryptonButton();
			((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).BeginInit();
			this.kryptonPanel.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.generalPage.SuspendLayout();
			this.toneMappingPage.SuspendLayout();
			this.rawPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.previewImageNumberUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.strengthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.brightnessUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.saturationUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fillLightUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dynamicRangeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.interpolationUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// kryptonManager
			// 
			this.kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Black;
			// 
			// kryptonPanel
			// 
			this.kryptonPanel.Controls.Add(this.tabControl);
			this.kryptonPanel.Controls.Add(this.okButton);
			this.kryptonPanel.Controls.Add(this.cancelButton);
			this.kryptonPanel.Dock = DockStyle.Fill;
			this.kryptonPanel.Location = new Point(0, 0);
			this.kryptonPanel.Name = "kryptonPanel";
			this.kryptonPanel.Size = new Size(424, 301);
			this.kryptonPanel.TabIndex = 0;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.generalPage);
			this.tabControl.Controls.Add(this.toneMappingPage);
			this.tabControl.Controls.Add(this.rawPage);
			this.tabControl.Location = new Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(408, 246);
			this.tabControl.TabIndex = 0;
			// 
			// generalPage
			// 
			this.generalPage.Controls.Add(this.currentPathLabel);
			this.generalPage.Controls.Add(this.currentPathTextBox);
			this.generalPage.Controls.Add(this.preferExifDataCheckBox);
			this.generalPage.Controls.Add(this.invertMouseZoomCheckBox);
			this.generalPage.Controls.Add(this.alignDragNDropCheckBox);
			this.generalPage.Controls.Add(this.promptForPreviewChangedCheckBox);
			this.generalPage.Controls.Add(this.previewImageNumberLabel);
			this.generalPage.Controls.Add(this.previewImageNumberUpDown);
			this.generalPage.Name = "generalPage";
			this.generalPage.TabIndex = 0;
			this.generalPage.Text = "General";
			// 
			// currentPathLabel
			// 
			this.currentPathLabel.Location = new Point(12, 14);
			this.currentPathLabel.Name = "currentPathLabel";
			this.currentPathLabel.Size = new Size(160, 20);
			this.currentPathLabel.TabIndex = 0;
			this.currentPathLabel.Text = "Folder to open files from:";
			// 
			// currentPathTextBox
			// 
			this.currentPathTextBox.Location = new Point(12, 38);
			this.currentPathTextBox.Name = "currentPathTextBox";
			this.currentPathTextBox.Size = new Size(376, 20);
			this.currentPathTextBox.TabIndex = 1;
			// 
			// preferExifDataCheckBox
			// 
			this.preferExifDataCheckBox.Location = new Point(12, 70);
			this.preferExifDataCheckBox.Name = "preferExifDataCheckBox";
			this.preferExifDataCheckBox.Size = new Size(376, 20);
			this.preferExifDataCheckBox.TabIndex = 2;
			this.preferExifDataCheckBox.Text = "Prefer the exposure data stored in the photos (EXIF)";
			// 
			// invertMouseZoomCheckBox
			// 
			this.invertMouseZoomCheckBox.Location = new Point(12, 96);
			this.invertMouseZoomCheckBox.Name = "invertMouseZoomCheckBox";
			this.invertMouseZoomCheckBox.Size = new Size(376, 20);
			this.invertMouseZoomCheckBox.TabIndex = 3;
			this.invertMouseZoomCheckBox.Text = "Invert the mouse wheel zoom";
			// 
			// alignDragNDropCheckBox
			// 
			this.alignDragNDropCheckBox.Location = new Point(12, 122);
			this.alignDragNDropCheckBox.Name = "alignDragNDropCheckBox";
			this.alignDragNDropCheckBox.Size = new Size(376, 20);
			this.alignDragNDropCheckBox.TabIndex = 4;
			this.alignDragNDropCheckBox.Text = "Auto-align photos dropped on the main window";
			// 
			// promptForPreviewChangedCheckBox
			// 
			this.promptForPreviewChangedCheckBox.Location = new Point(12, 148);
			this.promptForPreviewChangedCheckBox.Name = "promptForPreviewChangedCheckBox";
			this.promptForPreviewChangedCheckBox.Size = new Size(376, 20);
			this.promptForPreviewChangedCheckBox.TabIndex = 5;
			this.promptForPreviewChangedCheckBox.Text = "Confirm closing the tone mapping preview after changes";
			// 
			// previewImageNumberLabel
			// 
			this.previewImageNumberLabel.Location = new Point(12, 182);
			this.previewImageNumberLabel.Name = "previewImageNumberLabel";
			this.previewImageNumberLabel.Size = new Size(230, 20);
			this.previewImageNumberLabel.TabIndex = 6;
			this.previewImageNumberLabel.Text = "Panes in the tone mapping preview:";
			// 
			// previewImageNumberUpDown
			// 
			this.previewImageNumberUpDown.Location = new Point(250, 180);
			this.previewImageNumberUpDown.Maximum = 2;
			this.previewImageNumberUpDown.Minimum = 1;
			this.previewImageNumberUpDown.Name = "previewImageNumberUpDown";
			this.previewImageNumberUpDown.Size = new Size(60, 20);
			this.previewImageNumberUpDown.TabIndex = 7;
			// 
			// toneMappingPage
			// 
			this.toneMappingPage.Controls.Add(this.operatorLabel);
			this.toneMappingPage.Controls.Add(this.operatorComboBox);
			this.toneMappingPage.Controls.Add(this.strengthLabel);
			this.toneMappingPage.Controls.Add(this.strengthUpDown);
			this.toneMappingPage.Controls.Add(this.brightnessLabel);
			this.toneMappingPage.Controls.Add(this.brightnessUpDown);
			this.toneMappingPage.Controls.Add(this.saturationLabel);
			this.toneMappingPage.Controls.Add(this.saturationUpDown);
			this.toneMappingPage.Controls.Add(this.fillLightLabel);
			this.toneMappingPage.Controls.Add(this.fillLightUpDown);
			this.toneMappingPage.Name = "toneMappingPage";
			this.toneMappingPage.TabIndex = 1;
			this.toneMappingPage.Text = "Tone Mapping";
			// 
			// operatorLabel
			// 
			this.operatorLabel.Location = new Point(12, 16);
			this.operatorLabel.Name = "operatorLabel";
			this.operatorLabel.Size = new Size(230, 20);
			this.operatorLabel.TabIndex = 0;
			this.operatorLabel.Text = "Tone mapping operator:";
			// 
			// operatorComboBox
			// 
			this.operatorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.operatorComboBox.Items.AddRange(new object[] { "FTB", "DR" });
			this.operatorComboBox.Location = new Point(250, 14);
			this.operatorComboBox.Name = "operatorComboBox";
			this.operatorComboBox.Size = new Size(80, 21);
			this.operatorComboBox.TabIndex = 1;
			// 
			// strengthLabel
			// 
			this.strengthLabel.Location = new Point(12, 50);
			this.strengthLabel.Name = "strengthLabel";
			this.strengthLabel.Size = new Size(230, 20);
			this.strengthLabel.TabIndex = 2;
			this.strengthLabel.Text = "Strength / contrast:";
			// 
			// strengthUpDown
			// 
			this.strengthUpDown.Location = new Point(250, 48);
			this.strengthUpDown.Name = "strengthUpDown";
			this.strengthUpDown.Size = new Size(60, 20);
			this.strengthUpDown.TabIndex = 3;
			// 
			// brightnessLabel
			// 
			this.brightnessLabel.Location = new Point(12, 84);
			this.brightnessLabel.Name = "brightnessLabel";
			this.brightnessLabel.Size = new Size(230, 20);
			this.brightnessLabel.TabIndex = 4;
			this.brightnessLabel.Text = "Brightness:";
			// 
			// brightnessUpDown
			// 
			this.brightnessUpDown.Location = new Point(250, 82);
			this.brightnessUpDown.Name = "brightnessUpDown";
			this.brightnessUpDown.Size = new Size(60, 20);
			this.brightnessUpDown.TabIndex = 5;
			// 
			// saturationLabel
			// 
			this.saturationLabel.Location = new Point(12, 118);
			this.saturationLabel.Name = "saturationLabel";
			this.saturationLabel.Size = new Size(230, 20);
			this.saturationLabel.TabIndex = 6;
			this.saturationLabel.Text = "Colour saturation:";
			// 
			// saturationUpDown
			// 
			this.saturationUpDown.Location = new Point(250, 116);
			this.saturationUpDown.Name = "saturationUpDown";
			this.saturationUpDown.Size = new Size(60, 20);
			this.saturationUpDown.TabIndex = 7;
			// 
			// fillLightLabel
			// 
			this.fillLightLabel.Location = new Point(12, 152);
			this.fillLightLabel.Name = "fillLightLabel";
			this.fillLightLabel.Size = new Size(230, 20);
			this.fillLightLabel.TabIndex = 8;
			this.fillLightLabel.Text = "Fill light (DR only):";
			// 
			// fillLightUpDown
			// 
			this.fillLightUpDown.Location = new Point(250, 150);
			this.fillLightUpDown.Name = "fillLightUpDown";
			this.fillLightUpDown.Size = new Size(60, 20);
			this.fillLightUpDown.TabIndex = 9;
			// 
			// rawPage
			// 
			this.rawPage.Controls.Add(this.promptForSingleRawCheckBox);
			this.rawPage.Controls.Add(this.dynamicRangeLabel);
			this.rawPage.Controls.Add(this.dynamicRangeUpDown);
			this.rawPage.Controls.Add(this.interpolationLabel);
			this.rawPage.Controls.Add(this.interpolationUpDown);
			this.rawPage.Name = "rawPage";
			this.rawPage.TabIndex = 2;
			this.rawPage.Text = "Raw";
			// 
			// promptForSingleRawCheckBox
			// 
			this.promptForSingleRawCheckBox.Location = new Point(12, 14);
			this.promptForSingleRawCheckBox.Name = "promptForSingleRawCheckBox";
			this.promptForSingleRawCheckBox.Size = new Size(376, 20);
			this.promptForSingleRawCheckBox.TabIndex = 0;
			this.promptForSingleRawCheckBox.Text = "Show this page before opening a single raw photo";
			// 
			// dynamicRangeLabel
			// 
			this.dynamicRangeLabel.Location = new Point(12, 50);
			this.dynamicRangeLabel.Name = "dynamicRangeLabel";
			this.dynamicRangeLabel.Size = new Size(230, 20);
			this.dynamicRangeLabel.TabIndex = 1;
			this.dynamicRangeLabel.Text = "Dynamic range of a single raw photo (EV):";
			// 
			// dynamicRangeUpDown
			// 
			this.dynamicRangeUpDown.Location = new Point(250, 48);
			this.dynamicRangeUpDown.Maximum = 16;
			this.dynamicRangeUpDown.Minimum = 1;
			this.dynamicRangeUpDown.Name = "dynamicRangeUpDown";
			this.dynamicRangeUpDown.Size = new Size(60, 20);
			this.dynamicRangeUpDown.TabIndex = 2;
			// 
			// interpolationLabel
			// 
			this.interpolationLabel.Location = new Point(12, 84);
			this.interpolationLabel.Name = "interpolationLabel";
			this.interpolationLabel.Size = new Size(230, 20);
			this.interpolationLabel.TabIndex = 3;
			this.interpolationLabel.Text = "Raw colour interpolation quality:";
			// 
			// interpolationUpDown
			// 
			this.interpolationUpDown.Location = new Point(250, 82);
			this.interpolationUpDown.Maximum = 4;
			this.interpolationUpDown.Minimum = 0;
			this.interpolationUpDown.Name = "interpolationUpDown";
			this.interpolationUpDown.Size = new Size(60, 20);
			this.interpolationUpDown.TabIndex = 4;
			// 
			// okButton
			// 
			this.okButton.Location = new Point(226, 264);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(90, 25);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Click += new EventHandler(this.OkClicked);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new Point(326, 264);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(90, 25);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(424, 301);
			this.Controls.Add(this.kryptonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Options";
			((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).EndInit();
			this.kryptonPanel.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.generalPage.ResumeLayout(false);
			this.generalPage.PerformLayout();
			this.toneMappingPage.ResumeLayout(false);
			this.toneMappingPage.PerformLayout();
			this.rawPage.ResumeLayout(false);
			this.rawPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.previewImageNumberUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.strengthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.brightnessUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.saturationUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fillLightUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dynamicRangeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.interpolationUpDown)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
