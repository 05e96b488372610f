/*
 * Asks the user to confirm closing and discarding changes, with a checkbox to stop the prompt.
 * Both buttons record Confirmed and save the checkbox choice to a shared setting before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using  ComponentFactory.Krypton.Toolkit ;
using  System.ComponentModel ;
namespace ToneMapping
{
	public class ExitConfirmDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only the two button handlers set this, and with ControlBox off the title bar offers no
		/// other way to close.
		/// </summary>
		public bool Confirmed;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private ComponentFactory.Krypton.Toolkit.KryptonButton okButton;
		private ComponentFactory.Krypton.Toolkit.KryptonButton cancelButton;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel messageLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonCheckBox doNotShowCheckBox;
		public ExitConfirmDialog()
		{
			InitializeComponent();
		}
		private void OkClicked(object sender, System.EventArgs e)
		{
			this.Confirmed = true;
			// The setting stores the inverse of the checkbox, so a ticked box saves false. It is
			// saved on cancel as well.
			global::Imaging2.ImageState.Context.promptForPreviewChanged.SetValue(!this.doNotShowCheckBox.Checked);
			base.Close();
		}
		private void CancelClicked(object sender, System.EventArgs e)
		{
			this.Confirmed = false;
			global::Imaging2.ImageState.Context.promptForPreviewChanged.SetValue(!this.doNotShowCheckBox.Checked);
			base.Close();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.okButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.cancelButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.messageLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.doNotShowCheckBox = new ComponentFactory.Krypton.Toolkit.KryptonCheckBox();
			this.tableLayoutPanel.SuspendLayout();
			base.SuspendLayout();
			this.tableLayoutPanel.ColumnCount = 5;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100f));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100f));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tableLayoutPanel.Controls.Add(this.okButton, 1, 4);
			this.tableLayoutPanel.Controls.Add(this.cancelButton, 3, 4);
			this.tableLayoutPanel.Controls.Add(this.messageLabel, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.doNotShowCheckBox, 1, 6);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel1";
			this.tableLayoutPanel.RowCount = 8;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tableLayoutPanel.Size = new System.Drawing.Size(385, 208);
			this.tableLayoutPanel.TabIndex = 0;
			this.okButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.okButton.Location = new System.Drawing.Point(85, 107);
			this.okButton.Name = "kryptonButton1";
			this.okButton.Size = new System.Drawing.Size(94, 25);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.Values.ExtraText = "";
			this.okButton.Values.Image = null;
			this.okButton.Values.ImageStates.ImageCheckedNormal = null;
			this.okButton.Values.ImageStates.ImageCheckedPressed = null;
			this.okButton.Values.ImageStates.ImageCheckedTracking = null;
			this.okButton.Values.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.OkClicked);
			this.cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cancelButton.Location = new System.Drawing.Point(205, 107);
			this.cancelButton.Name = "kryptonButton2";
			this.cancelButton.Size = new System.Drawing.Size(94, 25);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Values.ExtraText = "";
			this.cancelButton.Values.Image = null;
			this.cancelButton.Values.ImageStates.ImageCheckedNormal = null;
			this.cancelButton.Values.ImageStates.ImageCheckedPressed = null;
			this.cancelButton.Values.ImageStates.ImageCheckedTracking = null;
			this.cancelButton.Values.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.CancelClicked);
			this.messageLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom);
			this.tableLayoutPanel.SetColumnSpan(this.messageLabel, 3);
			this.messageLabel.Location = new System.Drawing.Point(115, 35);
			this.messageLabel.Name = "kryptonLabel1";
			this.messageLabel.Size = new System.Drawing.Size(153, 16);
			this.messageLabel.TabIndex = 2;
			this.messageLabel.Text = "Close and discard changes?";
			this.messageLabel.Values.ExtraText = "";
			this.messageLabel.Values.Image = null;
			this.messageLabel.Values.Text = "Close and discard changes?";
			this.doNotShowCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom);
			this.doNotShowCheckBox.Checked = false;
			this.doNotShowCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.tableLayoutPanel.SetColumnSpan(this.doNotShowCheckBox, 3);
			this.doNotShowCheckBox.Location = new System.Drawing.Point(123, 158);
			this.doNotShowCheckBox.Name = "kryptonCheckBox1";
			this.doNotShowCheckBox.Size = new System.Drawing.Size(137, 34);
			this.doNotShowCheckBox.TabIndex = 3;
			this.doNotShowCheckBox.Text = "Do not show this again";
			this.doNotShowCheckBox.Values.ExtraText = "";
			this.doNotShowCheckBox.Values.Image = null;
			this.doNotShowCheckBox.Values.Text = "Do not show this again";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(385, 208);
			this.ControlBox = false;
			base.Controls.Add(this.tableLayoutPanel);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "ToneMapConfirmationDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Plese Confirm";
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
