/*
 * A dialog with no control box that states this edition's output limit and offers a purchase link.
 * InitializeComponent centres a label, the link and an OK button in the 350-pixel middle column of
 * a three-column table inside a Krypton panel. The link opens the purchase page through
 * Process.Start under a wait cursor, and OK closes the form.
 */
namespace ToneMapping
{
    public class LimitedEditionForm : ComponentFactory.Krypton.Toolkit.KryptonForm
    {

        private System.ComponentModel.IContainer components;
        private ComponentFactory.Krypton.Toolkit.KryptonManager kryptonManager;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel limitLabel;
        private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel purchaseLinkLabel;
        private ComponentFactory.Krypton.Toolkit.KryptonButton okButton;

        /// <summary>
        /// components owns kryptonManager, so disposing it here releases the manager before the
        /// base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(components);
            kryptonPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            limitLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            purchaseLinkLabel = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
            okButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            ((System.ComponentModel.ISupportInitialize)kryptonPanel).BeginInit();
            kryptonPanel.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            kryptonManager.GlobalPaletteMode = ComponentFactory.Krypton.Toolkit.PaletteModeManager.Office2007Silver;
            kryptonPanel.Controls.Add(tableLayoutPanel);
            kryptonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            kryptonPanel.Location = new System.Drawing.Point(0, 0);
            kryptonPanel.Name = "kryptonPanel";
            kryptonPanel.Size = new System.Drawing.Size(468, 175);
            kryptonPanel.StateCommon.Color1 = System.Drawing.Color.FromArgb(224, 224, 224);
            kryptonPanel.TabIndex = 0;
            tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            tableLayoutPanel.ColumnCount = 3;
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 350f));
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            tableLayoutPanel.Controls.Add(limitLabel, 1, 1);
            tableLayoutPanel.Controls.Add(purchaseLinkLabel, 1, 2);
            tableLayoutPanel.Controls.Add(okButton, 1, 5);
            tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel1";
            tableLayoutPanel.RowCount = 7;
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
            tableLayoutPanel.Size = new System.Drawing.Size(468, 175);
            tableLayoutPanel.TabIndex = 2;
            limitLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
            limitLabel.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitlePanel;
            limitLabel.Location = new System.Drawing.Point(92, 23);
            limitLabel.Name = "kryptonLabel1";
            limitLabel.Size = new System.Drawing.Size(283, 16);
            limitLabel.TabIndex = 0;
            limitLabel.Text = "This version is limited to output up to 1M Pixel in result";
            limitLabel.Values.ExtraText = "";
            limitLabel.Values.Image = null;
            limitLabel.Values.Text = "This version is limited to output up to 1M Pixel in result";
            purchaseLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
            purchaseLinkLabel.Location = new System.Drawing.Point(129, 45);
            purchaseLinkLabel.Name = "kryptonLinkLabel1";
            purchaseLinkLabel.Size = new System.Drawing.Size(209, 16);
            purchaseLinkLabel.TabIndex = 1;
            purchaseLinkLabel.Text = "Click here to purchase Standard Edition";
            purchaseLinkLabel.Values.ExtraText = "";
            purchaseLinkLabel.Values.Image = null;
            purchaseLinkLabel.Values.Text = "Click here to purchase Standard Edition";
            purchaseLinkLabel.LinkClicked += new System.EventHandler(OnPurchaseLinkClicked);
            okButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
            okButton.Location = new System.Drawing.Point(189, 107);
            okButton.Name = "kryptonButton1";
            okButton.Size = new System.Drawing.Size(90, 25);
            okButton.TabIndex = 2;
            okButton.Text = "OK";
            okButton.Values.ExtraText = "";
            okButton.Values.Image = null;
            okButton.Values.ImageStates.ImageCheckedNormal = null;
            okButton.Values.ImageStates.ImageCheckedPressed = null;
            okButton.Values.ImageStates.ImageCheckedTracking = null;
            okButton.Values.Text = "OK";
            okButton.Click += new System.EventHandler(this.OnOkClick);
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(468, 175);
            ControlBox = false;
            Controls.Add(kryptonPanel);
            Name = "StartForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Welcome to Essential HDR Community Edition";
            ((System.ComponentModel.ISupportInitialize)kryptonPanel).EndInit();
            kryptonPanel.ResumeLayout(false);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        public LimitedEditionForm()
        {
            InitializeComponent();
        }

        private void OnPurchaseLinkClicked(object sender, System.EventArgs e)
        {
            using (new global::Core.WaitCursorScope(this))
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/Purchase.aspx");
            }
        }

        private void OnOkClick(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
