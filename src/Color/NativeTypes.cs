namespace Color
{
    /// <summary>
    /// Field types of HdrMerge.NativeTypes records that no caller fills, so they hold nothing.
    /// </summary>
    static class NativeTypes
    {
        internal struct NativeToken
        {
        }

        internal struct ShellContext
        {
        }

        internal struct ShellOwner
        {
        }
    }
}
