/*
 * Holds a width and height as two mutable internal integer fields.
 */
using System;

namespace Metadata
{
    class Dimensions
    {
        internal Int32 Width;
        internal Int32 Height;
    }
}
