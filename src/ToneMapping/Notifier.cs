using System;
using System.Windows.Forms;

namespace ToneMapping
{
	/// <summary>
	/// One application-wide event carrying a value of type T: windows subscribe a handler, and
	/// Notify calls every subscribed handler in turn with the sender and the value. A window's
	/// handler is dropped when the window closes, so a closed window is neither called nor kept.
	/// </summary>
	public class Notifier<T>
	{
		public delegate void Handler(object sender, T value);

		private Handler handlers;

		public void Subscribe(Handler handler)
		{
			handlers += handler;
			Form window = handler.Target as Form;
			if (window != null)
				window.FormClosed += delegate { handlers -= handler; };
		}

		public void Notify(object sender, T value)
		{
			Handler current = handlers;
			if (current != null)
				current(sender, value);
		}
	}
}
