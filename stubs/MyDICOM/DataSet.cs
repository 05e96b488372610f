// Stand-in for the MyDICOM library's data set: the elements of a DICOM file by tag.
using System;
using System.Collections;
using System.Collections.Generic;

namespace MyDICOM
{
    public class DataSet
    {
        private SortedList<uint, Element> elements;

        internal DataSet(SortedList<uint, Element> argElements)
        {
            elements = argElements;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the data set has no such element.
        /// </summary>
        public Element Get(Dictionary.TAGS argTag)
        {
            return elements[(uint)argTag];
        }

        /// <summary>
        /// The elements in tag order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return elements.Values.GetEnumerator();
        }
    }
}
