/*
 * About window with a fixed tool-window border, centred on screen, showing credit labels in the
 * middle column of a table; its OK button closes it.
 */
using System;

using ComponentFactory.Krypton.Toolkit;

using System.Drawing;
using System.Windows.Forms;

using JpegTransforms;

namespace ToneMapping
{
    public class AboutDialog : KryptonForm
    {
        private System.ComponentModel.IContainer components;
        private KryptonManager kryptonManager;
        private KryptonPanel kryptonPanel;
        private TableLayoutPanel tableLayoutPanel;
        private KryptonLabel creditsLabel;
        private KryptonLabel freeImageLabel;
        private KryptonLabel dcrawLabel;
        private KryptonLabel silkIconsLabel;
        private KryptonLabel installerLabel;
        private KryptonButton okButton;
        private KryptonLabel betaTestersLabel;

        public AboutDialog()
        {
            InitializeComponent();
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Disposes the components container, which owns the KryptonManager, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended while controls are added so the table arranges once; labels fill
        /// rows 2 to 8 and OK sits in row 10.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.kryptonManager = new KryptonManager(this.components);
            this.kryptonPanel = new KryptonPanel();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.creditsLabel = new KryptonLabel();
            this.freeImageLabel = new KryptonLabel();
            this.dcrawLabel = new KryptonLabel();
            this.silkIconsLabel = new KryptonLabel();
            this.installerLabel = new KryptonLabel();
            this.okButton = new KryptonButton();
            this.betaTestersLabel = new KryptonLabel();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).BeginInit();
            this.kryptonPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // kryptonManager
            // 
            this.kryptonManager.GlobalPaletteMode = PaletteModeManager.Office2007Black;
            // 
            // kryptonPanel
            // 
            this.kryptonPanel.Controls.Add(this.tableLayoutPanel);
            this.kryptonPanel.Dock = DockStyle.Fill;
            this.kryptonPanel.Location = new Point(0, 0);
            this.kryptonPanel.Name = "kryptonPanel";
            this.kryptonPanel.Size = new Size(510, 280);
            this.kryptonPanel.TabIndex = 0;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            this.tableLayoutPanel.Controls.Add(this.freeImageLabel, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.dcrawLabel, 1, 4);
            this.tableLayoutPanel.Controls.Add(this.silkIconsLabel, 1, 5);
            this.tableLayoutPanel.Controls.Add(this.installerLabel, 1, 7);
            this.tableLayoutPanel.Controls.Add(this.creditsLabel, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.okButton, 1, 10);
            this.tableLayoutPanel.Controls.Add(this.betaTestersLabel, 1, 8);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel1";
            this.tableLayoutPanel.RowCount = 12;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new Size(510, 280);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // creditsLabel
            // 
            this.creditsLabel.Location = new Point(38, 43);
            this.creditsLabel.Name = "kryptonLabel1";
            this.creditsLabel.Size = new Size(316, 16);
            this.creditsLabel.TabIndex = 0;
            this.creditsLabel.Text = "This product was impossible without helps from the following:";
            this.creditsLabel.Values.ExtraText = "";
            this.creditsLabel.Values.Image = null;
            this.creditsLabel.Values.Text = "This product was impossible without helps from the following:";
            // 
            // freeImageLabel
            // 
            this.freeImageLabel.Location = new Point(38, 65);
            this.freeImageLabel.Name = "kryptonLabel2";
            this.freeImageLabel.Size = new Size(301, 16);
            this.freeImageLabel.TabIndex = 0;
            this.freeImageLabel.Text = "Free Image Library from: http://freeimage.sourceforge.net/";
            this.freeImageLabel.Values.ExtraText = "";
            this.freeImageLabel.Values.Image = null;
            this.freeImageLabel.Values.Text = "Free Image Library from: http://freeimage.sourceforge.net/";
            // 
            // dcrawLabel
            // 
            this.dcrawLabel.Location = new Point(38, 87);
            this.dcrawLabel.Name = "kryptonLabel3";
            this.dcrawLabel.Size = new Size(358, 16);
            this.dcrawLabel.TabIndex = 0;
            this.dcrawLabel.Text = "Dave Coffin's DCRAW from: http://www.cybercom.net/~dcoffin/dcraw/";
            this.dcrawLabel.Values.ExtraText = "";
            this.dcrawLabel.Values.Image = null;
            this.dcrawLabel.Values.Text = "Dave Coffin's DCRAW from: http://www.cybercom.net/~dcoffin/dcraw/";
            // 
            // silkIconsLabel
            // 
            this.silkIconsLabel.Location = new Point(38, 109);
            this.silkIconsLabel.Name = "kryptonLabel4";
            this.silkIconsLabel.Size = new Size(298, 16);
            this.silkIconsLabel.TabIndex = 0;
            this.silkIconsLabel.Text = "Silk Icons from  http://www.famfamfam.com/lab/icons/silk/";
            this.silkIconsLabel.Values.ExtraText = "";
            this.silkIconsLabel.Values.Image = null;
            this.silkIconsLabel.Values.Text = "Silk Icons from  http://www.famfamfam.com/lab/icons/silk/";
            // 
            // installerLabel
            // 
            this.tableLayoutPanel.SetColumnSpan(this.installerLabel, 2);
            this.installerLabel.Location = new Point(38, 131);
            this.installerLabel.Name = "kryptonLabel5";
            this.installerLabel.Size = new Size(310, 16);
            this.installerLabel.TabIndex = 0;
            this.installerLabel.Text = "Nullsoft Installer from http://nsis.sourceforge.net/Main_Page";
            this.installerLabel.Values.ExtraText = "";
            this.installerLabel.Values.Image = null;
            this.installerLabel.Values.Text = "Nullsoft Installer from http://nsis.sourceforge.net/Main_Page";
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            this.tableLayoutPanel.SetColumnSpan(this.okButton, 2);
            this.okButton.Location = new Point(227, 195);
            this.okButton.Name = "kryptonButton1";
            this.okButton.Size = new Size(90, 29);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Values.ExtraText = "";
            this.okButton.Values.Image = null;
            this.okButton.Values.ImageStates.ImageCheckedNormal = null;
            this.okButton.Values.ImageStates.ImageCheckedPressed = null;
            this.okButton.Values.ImageStates.ImageCheckedTracking = null;
            this.okButton.Values.Text = "OK";
            this.okButton.Click += new EventHandler(this.OnOkClicked);
            // 
            // betaTestersLabel
            // 
            this.betaTestersLabel.Location = new Point(38, 153);
            this.betaTestersLabel.Name = "kryptonLabel6";
            this.betaTestersLabel.Size = new Size(355, 16);
            this.betaTestersLabel.TabIndex = 0;
            this.betaTestersLabel.Text = "And trenmendous contributsions from our beta testers. THANK YOU!";
            this.betaTestersLabel.Values.ExtraText = "";
            this.betaTestersLabel.Values.Image = null;
            this.betaTestersLabel.Values.Text = "And trenmendous contributsions from our beta testers. THANK YOU!";
            // 
            // AboutDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(510, 280);
            this.Controls.Add(this.kryptonPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "AboutDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).EndInit();
            this.kryptonPanel.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
