/*
 * Immutable holder for three integers; the readonly fields are set once by the constructor and
 * never change.
 */
using System;

namespace Imaging
{
    class IndexTriple
    {
        internal readonly Int32 First;
        internal readonly Int32 Second;
        internal readonly Int32 Third;

        internal IndexTriple(Int32 first, Int32 second, Int32 third)
        {
            First = first;
            this.Second = second;
            this.Third = third;
        }
    }
}
