using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Navigator;

namespace ToneMapping
{
	partial class HistogramToolbox : ComponentFactory.Krypton.Toolkit.KryptonForm
	{
		private System.ComponentModel.IContainer components;
		private ComponentFactory.Krypton.Toolkit.KryptonManager kryptonManager;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel;
		private ComponentFactory.Krypton.Navigator.KryptonNavigator kryptonNavigator;
		private ComponentFactory.Krypton.Navigator.KryptonPage tabHist;
		private ComponentFactory.Krypton.Toolkit.ButtonSpecAny collapseBtn;
        private System.Windows.Forms.TableLayoutPanel tabHistTable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel histPanel;

		#region Windows Form Designer generated code
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
			this.kryptonPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.kryptonNavigator = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
			this.tabHist = new ComponentFactory.Krypton.Navigator.KryptonPage();
			this.tabHistTable = new System.Windows.Forms.TableLayoutPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.histPanel = new System.Windows.Forms.Panel();
			this.collapseBtn = new ComponentFactory.Krypton.Toolkit.ButtonSpecAny();
			((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).BeginInit();
			this.kryptonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator)).BeginInit();
			this.kryptonNavigator.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tabHist)).BeginInit();
			this.tabHist.SuspendLayout();
			this.tabHistTable.SuspendLayout();
			this.SuspendLayout();
			// 
			// kryptonManager
			// 
			this.kryptonManager.GlobalPaletteMode = ComponentFactory.Krypton.Toolkit.PaletteModeManager.Office2007Black;
			// 
			// kryptonPanel
			// 
			this.kryptonPanel.Controls.Add(this.kryptonNavigator);
			this.kryptonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kryptonPanel.Location = new System.Drawing.Point(0, 0);
			this.kryptonPanel.Name = "kryptonPanel";
			this.kryptonPanel.Size = new System.Drawing.Size(356, 324);
			this.kryptonPanel.TabIndex = 0;
			// 
			// kryptonNavigator
			// 
			this.kryptonNavigator.AutoSize = true;
			this.kryptonNavigator.Bar.BarOrientation = ComponentFactory.Krypton.Toolkit.VisualOrientation.Bottom;
			this.kryptonNavigator.Bar.TabStyle = ComponentFactory.Krypton.Toolkit.TabStyle.StandardProfile;
			this.kryptonNavigator.Button.CloseButton.ExtraText = "";
			this.kryptonNavigator.Button.CloseButton.Image = null;
			this.kryptonNavigator.Button.CloseButton.Text = "";
			this.kryptonNavigator.Button.CloseButton.ToolTipImage = null;
			this.kryptonNavigator.Button.CloseButton.UniqueName = "F6B547BF9292421DF6B547BF9292421D";
			this.kryptonNavigator.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
			this.kryptonNavigator.Button.ContextButton.ExtraText = "";
			this.kryptonNavigator.Button.ContextButton.Image = null;
			this.kryptonNavigator.Button.ContextButton.Text = "";
			this.kryptonNavigator.Button.ContextButton.ToolTipImage = null;
			this.kryptonNavigator.Button.ContextButton.UniqueName = "CDD41C561922420ECDD41C561922420E";
			this.kryptonNavigator.Button.NextButton.ExtraText = "";
			this.kryptonNavigator.Button.NextButton.Image = null;
			this.kryptonNavigator.Button.NextButton.Text = "";
			this.kryptonNavigator.Button.NextButton.ToolTipImage = null;
			this.kryptonNavigator.Button.NextButton.UniqueName = "3413C08697114D643413C08697114D64";
			this.kryptonNavigator.Button.PreviousButton.ExtraText = "";
			this.kryptonNavigator.Button.PreviousButton.Image = null;
			this.kryptonNavigator.Button.PreviousButton.Text = "";
			this.kryptonNavigator.Button.PreviousButton.ToolTipImage = null;
			this.kryptonNavigator.Button.PreviousButton.UniqueName = "376EB9068C6143C9376EB9068C6143C9";
			this.kryptonNavigator.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kryptonNavigator.Header.HeaderValuesPrimary.Description = "";
			this.kryptonNavigator.Header.HeaderValuesPrimary.Heading = "(Empty)";
			this.kryptonNavigator.Header.HeaderValuesPrimary.Image = null;
			this.kryptonNavigator.Header.HeaderValuesSecondary.Description = "";
			this.kryptonNavigator.Header.HeaderValuesSecondary.Heading = " ";
			this.kryptonNavigator.Header.HeaderValuesSecondary.Image = null;
			this.kryptonNavigator.Location = new System.Drawing.Point(0, 0);
			this.kryptonNavigator.Name = "kryptonNavigator1";
			this.kryptonNavigator.OverrideFocus.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.kryptonNavigator.OverrideFocus.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.kryptonNavigator.OverrideFocus.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.kryptonNavigator.OverrideFocus.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.kryptonNavigator.OverrideFocus.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.kryptonNavigator.OverrideFocus.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.kryptonNavigator.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] {
            this.tabHist});
			this.kryptonNavigator.SelectedIndex = 0;
			this.kryptonNavigator.Size = new System.Drawing.Size(356, 324);
			this.kryptonNavigator.StateCommon.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateCommon.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateCommon.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateCommon.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateCommon.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateCommon.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateDisabled.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateDisabled.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateDisabled.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateDisabled.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateDisabled.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateDisabled.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateNormal.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateNormal.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateNormal.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateNormal.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateNormal.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateNormal.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.kryptonNavigator.StatePressed.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StatePressed.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StatePressed.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StatePressed.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StatePressed.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StatePressed.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateSelected.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateSelected.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateSelected.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateSelected.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateSelected.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateSelected.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateTracking.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateTracking.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateTracking.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateTracking.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateTracking.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.kryptonNavigator.StateTracking.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.kryptonNavigator.TabIndex = 0;
			this.kryptonNavigator.Text = "kryptonNavigator1";
			// 
			// tabHist
			// 
			this.tabHist.Controls.Add(this.tabHistTable);
			this.tabHist.MinimumSize = new System.Drawing.Size(50, 50);
			this.tabHist.Name = "tabHist";
			this.tabHist.OverrideFocus.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.tabHist.OverrideFocus.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.tabHist.OverrideFocus.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.tabHist.OverrideFocus.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.tabHist.OverrideFocus.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.tabHist.OverrideFocus.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.tabHist.Padding = new System.Windows.Forms.Padding(5);
			this.tabHist.Size = new System.Drawing.Size(354, 301);
			this.tabHist.StateCommon.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.tabHist.StateCommon.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.tabHist.StateCommon.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.tabHist.StateCommon.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.tabHist.StateCommon.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.tabHist.StateCommon.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.tabHist.StateDisabled.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.tabHist.StateDisabled.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.tabHist.StateDisabled.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.tabHist.StateDisabled.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.tabHist.StateDisabled.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.tabHist.StateDisabled.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.tabHist.StateNormal.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.tabHist.StateNormal.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.tabHist.StateNormal.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.tabHist.StateNormal.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.tabHist.StateNormal.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.tabHist.StateNormal.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.tabHist.StatePressed.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.tabHist.StatePressed.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.tabHist.StatePressed.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.tabHist.StatePressed.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.tabHist.StatePressed.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.tabHist.StatePressed.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.tabHist.StateSelected.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.tabHist.StateSelected.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.tabHist.StateSelected.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.tabHist.StateSelected.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.tabHist.StateSelected.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.tabHist.StateSelected.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.tabHist.StateTracking.RibbonTab.TabDraw.BackColor1 = System.Drawing.Color.Empty;
			this.tabHist.StateTracking.RibbonTab.TabDraw.BackColor2 = System.Drawing.Color.Empty;
			this.tabHist.StateTracking.RibbonTab.TabDraw.BackColor3 = System.Drawing.Color.Empty;
			this.tabHist.StateTracking.RibbonTab.TabDraw.BackColor4 = System.Drawing.Color.Empty;
			this.tabHist.StateTracking.RibbonTab.TabDraw.BackColor5 = System.Drawing.Color.Empty;
			this.tabHist.StateTracking.RibbonTab.TabDraw.TextColor = System.Drawing.Color.Empty;
			this.tabHist.Text = "RGB Histogram";
			this.tabHist.ToolTipTitle = "Page ToolTip";
			this.tabHist.UniqueName = "24151D3B959441A124151D3B959441A1";
			// 
			// tabHistTable
			// 
			this.tabHistTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tabHistTable.AutoSize = true;
			this.tabHistTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabHistTable.BackColor = System.Drawing.Color.White;
			this.tabHistTable.ColumnCount = 3;
			this.tabHistTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabHistTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 256F));
			this.tabHistTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabHistTable.Controls.Add(this.label1, 1, 2);
			this.tabHistTable.Controls.Add(this.histPanel, 1, 1);
			this.tabHistTable.Location = new System.Drawing.Point(5, 5);
			this.tabHistTable.Name = "tabHistTable";
			this.tabHistTable.RowCount = 3;
			this.tabHistTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabHistTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tabHistTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabHistTable.Size = new System.Drawing.Size(256, 153);
			this.tabHistTable.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.label1.Location = new System.Drawing.Point(2, 102);
			this.label1.Margin = new System.Windows.Forms.Padding(2);
			this.label1.Name = "label1";
			this.label1.Padding = new System.Windows.Forms.Padding(5);
			this.label1.Size = new System.Drawing.Size(252, 49);
			this.label1.TabIndex = 1;
			this.label1.Text = "RGB Histogram displays the relative amount of red, green, and blue pixels in the " +
    "final result, after tonemapping and other adjustments.";
			// 
			// histPanel
			// 
			this.histPanel.BackColor = System.Drawing.Color.LightGray;
			this.histPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.histPanel.Location = new System.Drawing.Point(0, 0);
			this.histPanel.Margin = new System.Windows.Forms.Padding(0);
			this.histPanel.Name = "histPanel";
			this.histPanel.Size = new System.Drawing.Size(256, 100);
			this.histPanel.TabIndex = 2;
			// 
			// collapseBtn
			// 
			this.collapseBtn.ExtraText = "";
			this.collapseBtn.Image = global::hdr.Properties.Resources.arrow_out;
			this.collapseBtn.Style = ComponentFactory.Krypton.Toolkit.PaletteButtonStyle.Gallery;
			this.collapseBtn.Text = "Hide";
			this.collapseBtn.ToolTipImage = null;
			this.collapseBtn.UniqueName = "3D8A1109FB7445123D8A1109FB744512";
			// 
			// HistogramToolbox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.ButtonSpecs.AddRange(new ComponentFactory.Krypton.Toolkit.ButtonSpecAny[] {
            this.collapseBtn});
			this.ClientSize = new System.Drawing.Size(356, 324);
			this.ControlBox = false;
			this.Controls.Add(this.kryptonPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Location = new System.Drawing.Point(-1000, 0);
			this.Name = "Toolbox";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Information";
			((System.ComponentModel.ISupportInitialize)(this.kryptonPanel)).EndInit();
			this.kryptonPanel.ResumeLayout(false);
			this.kryptonPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.kryptonNavigator)).EndInit();
			this.kryptonNavigator.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tabHist)).EndInit();
			this.tabHist.ResumeLayout(false);
			this.tabHist.PerformLayout();
			this.tabHistTable.ResumeLayout(false);
			this.tabHistTable.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
