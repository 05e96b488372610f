/*
 * Callback signature taking a native bitmap together with a text message.
 */
namespace Metadata
{
	public delegate void MessageHandler(Core.NativeBitmap bitmap, string message);
}
