// Stand-in for the MyDICOM library's data element: one tag with its values.
using System;

namespace MyDICOM
{
    public class Element
    {
        private object[] values;

        internal Element(uint argTag, object[] argValues)
        {
            this.Tag = String.Format("({0:X4},{1:X4})", argTag >> 16, argTag & 0xFFFF);
            this.values = argValues;
        }

        /// <summary>
        /// The tag as (gggg,eeee).
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// Value multiplicity: how many values the element holds.
        /// </summary>
        public int Vm
        {
            get { return values.Length; }
        }

        /// <summary>
        /// Text values are strings, US values ushort, UL values uint, pixel data a DeferredStream and
        /// anything else the raw bytes. Throws when the element has no value at argIndex.
        /// </summary>
        public object Get(int argIndex)
        {
            return values[argIndex];
        }
    }
}
