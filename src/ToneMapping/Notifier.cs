using System;

namespace ToneMapping
{
	/// <summary>
	/// One application-wide event carrying a value of type T: windows subscribe a handler, and
	/// Notify calls every subscribed handler in turn with the sender and the value.
	/// </summary>
	public class Notifier<T>
	{
		public delegate void Handler(object sender, T value);

		private Handler handlers;

		public void Subscribe(Handler handler)
		{
			handlers += handler;
		}

		public void Notify(object sender, T value)
		{
			Handler current = handlers;
			if (current != null)
				current(sender, value);
		}
	}
}
