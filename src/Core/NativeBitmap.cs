namespace Core
{
    /// <summary>
    /// The bitmap a MessageHandler is given with its message. No caller builds one, so it holds
    /// nothing.
    /// </summary>
    public class NativeBitmap
    {
    }
}
