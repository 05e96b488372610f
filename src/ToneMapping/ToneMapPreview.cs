using System;
using System.Drawing;
using System.Windows.Forms;

using Core;
using DicomImport;
using Imaging;
using Imaging2;

namespace ToneMapping
{
	/// <summary>
	/// One pane of the tone-map preview dialog: a thumbnail document's picture and the controls for
	/// the five values a parameter set file keeps. Each change tone-maps the thumbnail again and
	/// raises AppHost.ParametersChanged; Apply raises AppHost.ParameterEvents with the pane's values
	/// and then AppHost.CloseRequested, both with this control as the sender.
	/// </summary>
	public class ToneMapPreview : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The control strip's size: its height below the picture, its width beside it. These are
		/// the sizes ToneMapDialog.ComputeLayout keeps free for it.
		/// </summary>
		const int kBottomBarSize = 192;
		const int kRightBarSize = 271;

		ImageDocument _document;

		/// <summary>
		/// The values the controls show. A tone map runs on a clone of it; once the run succeeds it
		/// is replaced by a clone of the committed settings, whose update flags are cleared, so a
		/// failed run leaves its flags set and the next change runs the operator again.
		/// </summary>
		ParameterSet _shown;

		/// <summary>
		/// Set while the controls are filled from _shown, so their events change nothing.
		/// </summary>
		bool _updating = false;

		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.FlowLayoutPanel controlPanel;
		private System.Windows.Forms.Panel operatorPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel operatorLabel;
		private System.Windows.Forms.RadioButton ftbButton;
		private System.Windows.Forms.RadioButton drButton;
		private System.Windows.Forms.Panel strengthPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel strengthLabel;
		private GradientSlider strengthSlider;
		private System.Windows.Forms.Panel lumPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel lumLabel;
		private GradientSlider lumSlider;
		private System.Windows.Forms.Panel gammaPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel gammaLabel;
		private GradientSlider gammaSlider;
		private System.Windows.Forms.Panel fillLightPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel fillLightLabel;
		private GradientSlider fillLightSlider;
		private ComponentFactory.Krypton.Toolkit.KryptonButton applyButton;

		public ToneMapPreview()
		{
			InitializeComponent();
		}

		public ImageDocument Document
		{
			get
			{
				return _document;
			}
		}

		/// <summary>
		/// Shows the thumbnail document and tone-maps it with its own settings. Its settings may
		/// come from a document already tone-mapped, with their update flags cleared, so TMOIndex
		/// is flagged to make the operator run. Raises AppHost.ParametersChanged, as SetParameters does.
		/// </summary>
		public void LoadDocument(ImageDocument doc)
		{
			_document = doc;
			_shown = ParameterSet.Clone(doc.Settings);
			_shown.GetParameter("TMOIndex").NeedsUpdate = true;
			ShowValues();
			this.pictureBox.Image = doc.Preview;
			ToneMap();
			AppHost.ParametersChanged.Notify(this, true);
		}

		/// <summary>
		/// Horizontal puts the controls in a strip below the picture, Vertical in a strip beside it.
		/// </summary>
		public void SetOrientation(System.Windows.Forms.Orientation o)
		{
			if (o == System.Windows.Forms.Orientation.Horizontal)
			{
				this.controlPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
				this.controlPanel.Height = kBottomBarSize;
			}
			else
			{
				this.controlPanel.Dock = System.Windows.Forms.DockStyle.Right;
				this.controlPanel.Width = kRightBarSize;
			}
		}

		/// <summary>
		/// Applies a loaded parameter set: the controls show it and the pane is tone-mapped with it.
		/// </summary>
		public void SetParameters(ParameterSet set)
		{
			_shown = set;
			ShowValues();
			ToneMap();
			AppHost.ParametersChanged.Notify(this, true);
		}

		/// <summary>
		/// Enter applies the pane's values, as the Apply button does.
		/// </summary>
		public void HandleKeyShortcut(Keys key)
		{
			if (key == Keys.Enter)
			{
				ApplyButton_Click(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Disposes the thumbnail document; the pane shows nothing afterwards.
		/// </summary>
		public void ReleaseResources()
		{
			this.pictureBox.Image = null;
			if (_document != null)
			{
				_document.Dispose();
				_document = null;
			}
		}

		/// <summary>
		/// Tone-maps the thumbnail with the shown values; an error is shown through
		/// ToneMapForm.ShowError.
		/// </summary>
		private void ToneMap()
		{
			try
			{
				using (new WaitCursorScope(this))
				{
					ParameterSet set = ParameterSet.Clone(_shown);
					_document.ApplySettings(new SettingsRequest(set, false));
					_shown = ParameterSet.Clone(_document.Settings);
				}
			}
			catch (Exception ex)
			{
				HdrToneMapping.ToneMapForm.ShowError(ex);
			}
			this.pictureBox.Invalidate();
		}

		/// <summary>
		/// Sets one value from a control; an unchanged value does nothing.
		/// </summary>
		private void ChangeValue(string name, int value)
		{
			if (_updating || _document == null)
				return;
			Parameter parameter = _shown.GetParameter(name);
			if (parameter.GetIntValue() == value)
				return;
			parameter.SetValue(value);
			parameter.NeedsUpdate = true;
			ShowValues();
			ToneMap();
			AppHost.ParametersChanged.Notify(this, true);
		}

		private void ShowValues()
		{
			_updating = true;
			bool dr = _shown.GetParameter("TMOIndex").GetIntValue() == 1;
			this.ftbButton.Checked = !dr;
			this.drButton.Checked = dr;
			ShowValue(this.strengthSlider, this.strengthLabel, "Strength");
			ShowValue(this.lumSlider, this.lumLabel, "Brightness");
			ShowValue(this.gammaSlider, this.gammaLabel, "Saturation");
			ShowValue(this.fillLightSlider, this.fillLightLabel, "Fill Light");
			// Fill light is a value of the DR operator only.
			this.fillLightSlider.Enabled = dr;
			this.fillLightLabel.Enabled = dr;
			_updating = false;
		}

		/// <summary>
		/// The slider's 0..255 positions span the parameter's Minimum..Maximum.
		/// </summary>
		private void ShowValue(GradientSlider slider, Control label, string text)
		{
			Parameter parameter = _shown.GetParameter((string)slider.Tag);
			slider.lowerPosition = (int)Math.Round(255.0 * (parameter.GetIntValue() - parameter.Minimum) / (parameter.Maximum - parameter.Minimum));
			label.Text = text + ": " + parameter.GetIntValue();
		}

		private void Slider_Changed(object sender, EventArgs e)
		{
			GradientSlider slider = (GradientSlider)sender;
			if (_shown == null)
				return;
			Parameter parameter = _shown.GetParameter((string)slider.Tag);
			ChangeValue(parameter.Name, parameter.Minimum + (int)Math.Round(slider.lowerPosition * (parameter.Maximum - parameter.Minimum) / 255.0));
		}

		private void OperatorButton_CheckedChanged(object sender, EventArgs e)
		{
			if (!((RadioButton)sender).Checked)
				return;
			ChangeValue("TMOIndex", this.drButton.Checked ? 1 : 0);
		}

		private void ApplyButton_Click(object sender, EventArgs e)
		{
			if (_document == null)
				return;
			AppHost.ParameterEvents.Notify(this, ParameterSet.Clone(_shown));
			AppHost.CloseRequested.Notify(this, null);
		}

		#region 资源 Code
		private void InitializeComponent()
		{
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.controlPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.operatorPanel = new System.Windows.Forms.Panel();
			this.operatorLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.ftbButton = new System.Windows.Forms.RadioButton();
			this.drButton = new System.Windows.Forms.RadioButton();
			this.strengthPanel = new System.Windows.Forms.Panel();
			this.strengthLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.strengthSlider = new GradientSlider();
			this.lumPanel = new System.Windows.Forms.Panel();
			this.lumLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.lumSlider = new GradientSlider();
			this.gammaPanel = new System.Windows.Forms.Panel();
			this.gammaLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.gammaSlider = new GradientSlider();
			this.fillLightPanel = new System.Windows.Forms.Panel();
			this.fillLightLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.fillLightSlider = new GradientSlider();
			this.applyButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.controlPanel.SuspendLayout();
			this.operatorPanel.SuspendLayout();
			this.strengthPanel.SuspendLayout();
			this.lumPanel.SuspendLayout();
			this.gammaPanel.SuspendLayout();
			this.fillLightPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
			this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(347, 327);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// controlPanel
			// 
			this.controlPanel.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.controlPanel.Controls.Add(this.operatorPanel);
			this.controlPanel.Controls.Add(this.strengthPanel);
			this.controlPanel.Controls.Add(this.lumPanel);
			this.controlPanel.Controls.Add(this.gammaPanel);
			this.controlPanel.Controls.Add(this.fillLightPanel);
			this.controlPanel.Controls.Add(this.applyButton);
			this.controlPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.controlPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.controlPanel.Location = new System.Drawing.Point(0, 327);
			this.controlPanel.Margin = new System.Windows.Forms.Padding(0);
			this.controlPanel.Name = "controlPanel";
			this.controlPanel.Padding = new System.Windows.Forms.Padding(1, 4, 0, 0);
			this.controlPanel.Size = new System.Drawing.Size(347, 192);
			this.controlPanel.TabIndex = 1;
			this.controlPanel.WrapContents = true;
			// 
			// operatorPanel
			// 
			this.operatorPanel.Controls.Add(this.operatorLabel);
			this.operatorPanel.Controls.Add(this.ftbButton);
			this.operatorPanel.Controls.Add(this.drButton);
			this.operatorPanel.Name = "operatorPanel";
			this.operatorPanel.Size = new System.Drawing.Size(264, 28);
			this.operatorPanel.TabIndex = 0;
			// 
			// operatorLabel
			// 
			this.operatorLabel.Location = new System.Drawing.Point(4, 6);
			this.operatorLabel.Name = "operatorLabel";
			this.operatorLabel.Size = new System.Drawing.Size(70, 16);
			this.operatorLabel.TabIndex = 0;
			this.operatorLabel.Text = "Operator";
			// 
			// ftbButton
			// 
			this.ftbButton.Location = new System.Drawing.Point(80, 3);
			this.ftbButton.Name = "ftbButton";
			this.ftbButton.Size = new System.Drawing.Size(80, 22);
			this.ftbButton.TabIndex = 1;
			this.ftbButton.Text = "FTB";
			this.ftbButton.CheckedChanged += new System.EventHandler(this.OperatorButton_CheckedChanged);
			// 
			// drButton
			// 
			this.drButton.Location = new System.Drawing.Point(170, 3);
			this.drButton.Name = "drButton";
			this.drButton.Size = new System.Drawing.Size(80, 22);
			this.drButton.TabIndex = 2;
			this.drButton.Text = "DR";
			this.drButton.CheckedChanged += new System.EventHandler(this.OperatorButton_CheckedChanged);
			// 
			// strengthPanel
			// 
			this.strengthPanel.Controls.Add(this.strengthSlider);
			this.strengthPanel.Controls.Add(this.strengthLabel);
			this.strengthPanel.Name = "strengthPanel";
			this.strengthPanel.Size = new System.Drawing.Size(264, 44);
			this.strengthPanel.TabIndex = 1;
			// 
			// strengthLabel
			// 
			this.strengthLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.strengthLabel.Name = "strengthLabel";
			this.strengthLabel.Size = new System.Drawing.Size(264, 18);
			this.strengthLabel.TabIndex = 0;
			this.strengthLabel.Text = "Strength";
			// 
			// strengthSlider
			// 
			this.strengthSlider.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.strengthSlider.Name = "strengthSlider";
			this.strengthSlider.showUpperThumb = false;
			this.strengthSlider.Size = new System.Drawing.Size(264, 25);
			this.strengthSlider.TabIndex = 1;
			this.strengthSlider.Tag = "Strength";
			this.strengthSlider.Changed += new System.EventHandler(this.Slider_Changed);
			// 
			// lumPanel
			// 
			this.lumPanel.Controls.Add(this.lumSlider);
			this.lumPanel.Controls.Add(this.lumLabel);
			this.lumPanel.Name = "lumPanel";
			this.lumPanel.Size = new System.Drawing.Size(264, 44);
			this.lumPanel.TabIndex = 2;
			// 
			// lumLabel
			// 
			this.lumLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.lumLabel.Name = "lumLabel";
			this.lumLabel.Size = new System.Drawing.Size(264, 18);
			this.lumLabel.TabIndex = 0;
			this.lumLabel.Text = "Brightness";
			// 
			// lumSlider
			// 
			this.lumSlider.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lumSlider.Name = "lumSlider";
			this.lumSlider.showUpperThumb = false;
			this.lumSlider.Size = new System.Drawing.Size(264, 25);
			this.lumSlider.TabIndex = 1;
			this.lumSlider.Tag = "Lum";
			this.lumSlider.Changed += new System.EventHandler(this.Slider_Changed);
			// 
			// gammaPanel
			// 
			this.gammaPanel.Controls.Add(this.gammaSlider);
			this.gammaPanel.Controls.Add(this.gammaLabel);
			this.gammaPanel.Name = "gammaPanel";
			this.gammaPanel.Size = new System.Drawing.Size(264, 44);
			this.gammaPanel.TabIndex = 3;
			// 
			// gammaLabel
			// 
			this.gammaLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.gammaLabel.Name = "gammaLabel";
			this.gammaLabel.Size = new System.Drawing.Size(264, 18);
			this.gammaLabel.TabIndex = 0;
			this.gammaLabel.Text = "Saturation";
			// 
			// gammaSlider
			// 
			this.gammaSlider.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.gammaSlider.Name = "gammaSlider";
			this.gammaSlider.showUpperThumb = false;
			this.gammaSlider.Size = new System.Drawing.Size(264, 25);
			this.gammaSlider.TabIndex = 1;
			this.gammaSlider.Tag = "Gamma";
			this.gammaSlider.Changed += new System.EventHandler(this.Slider_Changed);
			// 
			// fillLightPanel
			// 
			this.fillLightPanel.Controls.Add(this.fillLightSlider);
			this.fillLightPanel.Controls.Add(this.fillLightLabel);
			this.fillLightPanel.Name = "fillLightPanel";
			this.fillLightPanel.Size = new System.Drawing.Size(264, 44);
			this.fillLightPanel.TabIndex = 4;
			// 
			// fillLightLabel
			// 
			this.fillLightLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.fillLightLabel.Name = "fillLightLabel";
			this.fillLightLabel.Size = new System.Drawing.Size(264, 18);
			this.fillLightLabel.TabIndex = 0;
			this.fillLightLabel.Text = "Fill Light";
			// 
			// fillLightSlider
			// 
			this.fillLightSlider.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.fillLightSlider.Name = "fillLightSlider";
			this.fillLightSlider.showUpperThumb = false;
			this.fillLightSlider.Size = new System.Drawing.Size(264, 25);
			this.fillLightSlider.TabIndex = 1;
			this.fillLightSlider.Tag = "FillLight";
			this.fillLightSlider.Changed += new System.EventHandler(this.Slider_Changed);
			// 
			// applyButton
			// 
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(120, 26);
			this.applyButton.TabIndex = 5;
			this.applyButton.Text = "Apply";
			this.applyButton.Click += new System.EventHandler(this.ApplyButton_Click);
			// 
			// ToneMapPreview
			// 
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.controlPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ToneMapPreview";
			this.Size = new System.Drawing.Size(347, 519);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.controlPanel.ResumeLayout(false);
			this.operatorPanel.ResumeLayout(false);
			this.strengthPanel.ResumeLayout(false);
			this.lumPanel.ResumeLayout(false);
			this.gammaPanel.ResumeLayout(false);
			this.fillLightPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
