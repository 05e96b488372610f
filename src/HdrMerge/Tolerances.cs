/*
 * Two shared float constants: a very small epsilon and a 0.35 threshold.
 */
namespace HdrMerge
{
    public static class Tolerances
    {
        public static readonly float Epsilon = 1e-40f;
        public static readonly float Threshold = 0.35f;
    }
}
