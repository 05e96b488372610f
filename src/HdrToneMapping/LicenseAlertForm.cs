/*
 * Shows an alert dialog, styled with Krypton controls, saying this version is outdated and
 * suggesting a download. The constructor builds all controls through InitializeComponent. Clicking
 * the link label opens a fixed web address through the shell, and the OK button closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;


namespace HdrToneMapping
{
    public class LicenseAlertForm : KryptonForm
    {
        private System.ComponentModel.IContainer components;
        private ComponentFactory.Krypton.Toolkit.KryptonManager kryptonManager;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel;
        private ComponentFactory.Krypton.Toolkit.KryptonButton okButton;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel1;
        private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel downloadLinkLabel;
        private Label outdatedLabel;
        private Label suggestionLabel;

        public LicenseAlertForm()
        {
            this.InitializeComponent();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void DownloadLinkLabel_LinkClicked(object sender, EventArgs e)
        {
            // Process.Start runs inside the wait-cursor scope, and the using block disposes the
            // scope even if the launch throws.
            using (new Core.WaitCursorScope(this))
                Process.Start("http://www.software-vendor.example/Download.aspx");
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns the KryptonManager, so disposing it releases that
            // manager along with the form.
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended while controls are added and positioned, so it runs once at the
        /// final resume.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = (IContainer)new System.ComponentModel.Container();
            this.kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this.kryptonPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.suggestionLabel = new System.Windows.Forms.Label();
            this.outdatedLabel = new System.Windows.Forms.Label();
            this.downloadLinkLabel = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
            this.okButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.kryptonLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            ((System.ComponentModel.ISupportInitialize)this.kryptonPanel).BeginInit();
            ((System.Windows.Forms.Control)this.kryptonPanel).SuspendLayout();
            this.SuspendLayout();
            this.kryptonManager.GlobalPaletteMode = ComponentFactory.Krypton.Toolkit.PaletteModeManager.Office2007Silver;
            ((System.Windows.Forms.Control)this.kryptonPanel).Controls.Add((System.Windows.Forms.Control)this.suggestionLabel);
            ((System.Windows.Forms.Control)this.kryptonPanel).Controls.Add((System.Windows.Forms.Control)this.outdatedLabel);
            ((System.Windows.Forms.Control)this.kryptonPanel).Controls.Add((System.Windows.Forms.Control)this.downloadLinkLabel);
            ((System.Windows.Forms.Control)this.kryptonPanel).Controls.Add((System.Windows.Forms.Control)this.okButton);
            ((System.Windows.Forms.Control)this.kryptonPanel).Controls.Add((System.Windows.Forms.Control)this.kryptonLabel1);
            ((System.Windows.Forms.Control)this.kryptonPanel).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)this.kryptonPanel).Location = new System.Drawing.Point(0, 0);
            ((System.Windows.Forms.Control)this.kryptonPanel).Name = "kryptonPanel";
            ((System.Windows.Forms.Control)this.kryptonPanel).Size = new System.Drawing.Size(426, 187);
            ((System.Windows.Forms.Control)this.kryptonPanel).TabIndex = 0;
            this.suggestionLabel.AutoSize = true;
            this.suggestionLabel.BackColor = System.Drawing.Color.LightGray;
            this.suggestionLabel.ForeColor = System.Drawing.Color.Black;
            this.suggestionLabel.Location = new System.Drawing.Point(99, 50);
            this.suggestionLabel.Name = "label2";
            this.suggestionLabel.Size = new System.Drawing.Size(237, 13);
            this.suggestionLabel.TabIndex = 3;
            this.suggestionLabel.Text = "We suggest you download the new version from:";
            this.suggestionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.outdatedLabel.AutoSize = true;
            this.outdatedLabel.BackColor = System.Drawing.Color.LightGray;
            this.outdatedLabel.ForeColor = System.Drawing.Color.Black;
            this.outdatedLabel.Location = new System.Drawing.Point(148, 24);
            this.outdatedLabel.Name = "label1";
            this.outdatedLabel.Size = new System.Drawing.Size(122, 13);
            this.outdatedLabel.TabIndex = 3;
            this.outdatedLabel.Text = "This version is outdated.";
            this.outdatedLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            ((System.Windows.Forms.Control)this.downloadLinkLabel).Location = new System.Drawing.Point(134, 82);
            ((System.Windows.Forms.Control)this.downloadLinkLabel).Name = "kryptonLinkLabel1";
            ((System.Windows.Forms.Control)this.downloadLinkLabel).Size = new System.Drawing.Size(149, 16);
            ((System.Windows.Forms.Control)this.downloadLinkLabel).TabIndex = 2;
            ((System.Windows.Forms.Control)this.downloadLinkLabel).Text = "http://software-vendor.example/";
            ((KryptonLabel)this.downloadLinkLabel).Values.ExtraText = "";
            ((KryptonLabel)this.downloadLinkLabel).Values.Image = (Image)null;
            ((KryptonLabel)this.downloadLinkLabel).Values.Text = "http://software-vendor.example/";
            this.downloadLinkLabel.LinkClicked += new EventHandler(this.DownloadLinkLabel_LinkClicked);
            ((System.Windows.Forms.Control)this.okButton).Location = new System.Drawing.Point(165, 117);
            ((System.Windows.Forms.Control)this.okButton).Name = "kryptonButton1";
            ((System.Windows.Forms.Control)this.okButton).Size = new System.Drawing.Size(90, 25);
            ((System.Windows.Forms.Control)this.okButton).TabIndex = 1;
            ((System.Windows.Forms.Control)this.okButton).Text = "OK";
            this.okButton.Values.ExtraText = "";
            this.okButton.Values.Image = (Image)null;
            this.okButton.Values.ImageStates.ImageCheckedNormal = (Image)null;
            this.okButton.Values.ImageStates.ImageCheckedPressed = (Image)null;
            this.okButton.Values.ImageStates.ImageCheckedTracking = (Image)null;
            this.okButton.Values.Text = "OK";
            ((System.Windows.Forms.Control)this.okButton).Click += new EventHandler(this.OkButton_Click);
            ((System.Windows.Forms.Control)this.kryptonLabel1).Location = new System.Drawing.Point(87, 50);
            ((System.Windows.Forms.Control)this.kryptonLabel1).Name = "kryptonLabel1";
            ((System.Windows.Forms.Control)this.kryptonLabel1).Size = new System.Drawing.Size(6, 2);
            ((System.Windows.Forms.Control)this.kryptonLabel1).TabIndex = 0;
            ((KryptonLabel)this.kryptonLabel1).Values.ExtraText = "";
            ((KryptonLabel)this.kryptonLabel1).Values.Image = (Image)null;
            ((KryptonLabel)this.kryptonLabel1).Values.Text = "";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 187);
            this.Controls.Add((System.Windows.Forms.Control)this.kryptonPanel);
            this.Name = "LicenseAlert";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "License Expired Alert";
            ((System.ComponentModel.ISupportInitialize)this.kryptonPanel).EndInit();
            ((System.Windows.Forms.Control)this.kryptonPanel).ResumeLayout(false);
            ((System.Windows.Forms.Control)this.kryptonPanel).PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
