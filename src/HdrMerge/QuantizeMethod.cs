/*
 * Int-backed enum with two options, numbered 0 and 1.
 */
namespace HdrMerge
{
    public enum QuantizeMethod: int
    {
        FIQ_WUQUANT = 0,
        FIQ_NNQUANT = 1
    }
}
