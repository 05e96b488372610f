/*
 * A fixed-size window with no control box shows one label on a docked panel; when first shown, it
 * pumps pending messages, saves the shared preferences through ImageState.Context and closes
 * itself, so the save finishes before the window goes away.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

namespace HdrToneMapping
{
    /// <summary>
    /// The last window of a run: once shown, it saves the preferences while its label says so,
    /// then closes itself, which ends the program.
    /// </summary>
    public class Progress : KryptonForm
    {
        /// <summary>
        /// Owns the Krypton manager, so disposing it in Dispose frees that manager too.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ComponentFactory.Krypton.Toolkit.KryptonManager kryptonManager;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel messageLabel;

        public Progress()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The save runs on the UI thread, so the pending messages are handled first: they map
        /// the window and paint the label.
        /// </summary>
        private void Progress_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            Imaging2.ImageState.Context.Save();
            // Closing only after Save returns keeps the label visible for the whole save.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this.kryptonPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.messageLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            ((System.ComponentModel.ISupportInitialize)this.kryptonPanel).BeginInit();
            this.kryptonPanel.SuspendLayout();
            this.SuspendLayout();
            this.kryptonManager.GlobalPaletteMode = ComponentFactory.Krypton.Toolkit.PaletteModeManager.Office2007Silver;
            this.kryptonPanel.Controls.Add(this.messageLabel);
            this.kryptonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel.Name = "kryptonPanel";
            this.kryptonPanel.Size = new System.Drawing.Size(300, 80);
            this.kryptonPanel.TabIndex = 0;
            this.messageLabel.Location = new System.Drawing.Point(70, 30);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(160, 20);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "Saving preferences...";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.ControlBox = false;
            this.Controls.Add(this.kryptonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Progress";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Closing";
            this.Shown += new EventHandler(this.Progress_Shown);
            ((System.ComponentModel.ISupportInitialize)this.kryptonPanel).EndInit();
            this.kryptonPanel.ResumeLayout(false);
            this.kryptonPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
