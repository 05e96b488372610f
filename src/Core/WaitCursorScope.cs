/*
 * Swaps the current cursor for the wait cursor on construction and restores the earlier cursor on
 * Dispose, so a using block shows the wait cursor for as long as it runs.
 */
using System;

namespace Core
{
	using System;

	public sealed class WaitCursorScope : IDisposable
	{
		private System.Windows.Forms.Control   owner;
		private System.Windows.Forms.Cursor   MyCursor;
		private static int Counter = 0;
		private int mycount = System.Threading.Interlocked.Increment(ref Counter);

		public WaitCursorScope(System.Windows.Forms.Control owner)
		{
			this.owner = owner;
			MyCursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
		}

		~WaitCursorScope()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only an explicit Dispose restores the cursor, because the finalizer path passes false.
		/// Nulling MyCursor makes a second Dispose do nothing.
		/// </summary>
		private void Dispose(bool exiting)
		{
			// Cleanup to do if the object is exiting (disposing)
			if (exiting && MyCursor != null)
			{
				System.Windows.Forms.Cursor.Current = MyCursor;
				MyCursor = null;
			}
		}// Dispose
	} // WaitCursorScope
}
