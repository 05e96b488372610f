// Stand-in for the MyDICOM library's file meta information (group 0002).
using System;
using System.Collections.Generic;

namespace MyDICOM
{
    public class MetaData
    {
        internal const string IMPLICIT_VR_LITTLE_ENDIAN = "1.2.840.10008.1.2";

        internal MetaData(SortedList<uint, Element> argElements)
        {
            this.TransferSyntaxUid = (string)argElements[(uint)Dictionary.TAGS.TRANSFER_SYNTAX_UID].Get(0);
            switch (this.TransferSyntaxUid)
            {
                case IMPLICIT_VR_LITTLE_ENDIAN:
                    this.Tsn = "Implicit Vr Little Endian";
                    break;
                case "1.2.840.10008.1.2.1":
                    this.Tsn = "Explicit Vr Little Endian";
                    break;
                case "1.2.840.10008.1.2.2":
                    this.Tsn = "Explicit Vr Big Endian";
                    break;
                default:
                    this.Tsn = this.TransferSyntaxUid;
                    break;
            }
        }

        internal string TransferSyntaxUid { get; private set; }

        /// <summary>
        /// The transfer syntax's name, or its UID when it has no name here.
        /// </summary>
        public string Tsn { get; private set; }
    }
}
