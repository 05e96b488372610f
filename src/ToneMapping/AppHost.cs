using System;
using System.Windows.Forms;

using DicomImport;

namespace ToneMapping
{
	/// <summary>
	/// What the windows of the application share: the events between the tone-map preview and
	/// the result windows, and the one information toolbox.
	/// </summary>
	public static class AppHost
	{
		/// <summary>
		/// Raised by Apply in the preview with the settings to tone-map the result window with.
		/// </summary>
		public static readonly Notifier<ParameterSet> ParameterEvents = new Notifier<ParameterSet>();

		/// <summary>
		/// Raised by the preview each time one of its values changes.
		/// </summary>
		public static readonly Notifier<bool> ParametersChanged = new Notifier<bool>();

		/// <summary>
		/// Raised by the preview after Apply, so its dialog closes without asking.
		/// </summary>
		public static readonly Notifier<object> CloseRequested = new Notifier<object>();

		/// <summary>
		/// The one HistogramToolbox, shown beside the window whose RGB histogram it draws.
		/// </summary>
		public static class InfoBox
		{
			private static HistogramToolbox toolbox;
			private static Form owner;
			private static PaintEventHandler painter;

			/// <summary>
			/// Shows the toolbox beside the form, drawing with the form's paint handler, or hides it
			/// when it shows that form's histogram. With hide set it only hides, and only when it
			/// shows that form's histogram.
			/// </summary>
			public static void Toggle(Form form, bool hide, PaintEventHandler paint)
			{
				if (hide)
				{
					if (toolbox != null && owner == form)
					{
						toolbox.Hide();
						owner = null;
						painter = null;
					}
					return;
				}
				if (toolbox != null && toolbox.Visible && owner == form)
				{
					toolbox.Hide();
					return;
				}
				owner = form;
				painter = paint;
				if (toolbox == null || toolbox.IsDisposed)
				{
					// Placed once, as it is built: PositionToForm sizes the box from its own
					// layout, which it changes.
					Form main = form.MdiParent != null ? form.MdiParent : form;
					toolbox = new HistogramToolbox();
					toolbox.HistogramPanel().Paint += new PaintEventHandler(PanelPaint);
					toolbox.Owner = main;
					toolbox.Show();
					toolbox.PositionToForm(main);
				}
				toolbox.Show();
				toolbox.HistogramPanel().Invalidate();
			}

			/// <summary>
			/// Repaints the histogram when the toolbox shows that form's histogram.
			/// </summary>
			public static void Repaint(Form form)
			{
				if (toolbox != null && toolbox.Visible && owner == form)
					toolbox.HistogramPanel().Invalidate();
			}

			private static void PanelPaint(object sender, PaintEventArgs e)
			{
				if (painter != null)
					painter(sender, e);
			}
		}
	}
}
