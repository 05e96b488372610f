/*
 * Hosts the histogram panel in a tool window that callers draw into through HistogramPanel and
 * place with PositionToForm, which anchors it to the lower left of a given form. The window dims
 * when it loses focus and hides from its title-bar button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ToneMapping
{
	public partial class HistogramToolbox : ComponentFactory.Krypton.Toolkit.KryptonForm
	{

		const uint SWP_NOMOVE = 0x0002;
		const uint SWP_NOSIZE = 0x0001;
		const uint SWP_SHOWWINDOW = 0x0040;
		const uint SWP_NOACTIVATE = 0x0010;

		[DllImport("user32.dll", EntryPoint = "SetWindowPos")]
		internal static extern bool SetWindowPos(int hWnd /* Window handle */,
					   int hWndInsertAfter /* Placement-order handle */,
					   int X /* Horizontal position */,
					   int Y /* Vertical position */,
					   int cx /* Width */,
					   int cy /* Height */,
					   uint uFlags /* Window positioning flags */);
		
		public HistogramToolbox()	{
			InitializeComponent();
			
			this.Activated += new System.EventHandler(activated);
			this.Deactivate += deactivated;
			this.collapseBtn.Click += collapseBtn_Click;
		}
		
		internal void PositionToForm(Form f)	{
			// Size is the frame and chrome around the page plus the table's own size, so the table
			// fits with spare pixels.
			this.Height = this.Size.Height - this.tabHist.ClientSize.Height + tabHistTable.Size.Height + 20 + 10;
			this.Width = this.Size.Width - this.tabHist.ClientSize.Width + tabHistTable.Size.Width + 10;
			// Bottom edge sits 30 pixels above the form's bottom, 5 pixels in from its left.
			this.Top = f.Bottom - 30 - Height;
			this.Left = f.Left + 5;
			// Puts the form just below this window in Z order, without moving, resizing or
			// activating it, so the toolbox stays on top.
			SetWindowPos((int)f.Handle, (int)Handle, 0, 0, 0, 0, SWP_SHOWWINDOW|SWP_NOACTIVATE|SWP_NOMOVE|SWP_NOSIZE);
		}
		
		void collapseBtn_Click(object sender, EventArgs e)	{
			// Hides rather than closes, so the panel survives and can be shown again.
			this.Hide();
		}
		

		void deactivated(object sender, EventArgs e)
		{
			this.Opacity = 0.5;
		}
		void activated(object sender, EventArgs e)
		{
			this.Opacity = 1.0;
		}
		
		public Panel HistogramPanel()	{
			return histPanel;
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
