// Stand-in for the MyDICOM library's file reader: a DICOM part 10 file (128-byte preamble, "DICM",
// the meta group in explicit VR little endian, then the data set in its transfer syntax).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MyDICOM
{
    /// <summary>
    /// The data set is read in implicit VR little endian when the transfer syntax says so and in
    /// explicit VR little endian otherwise. Sequences are skipped; pixel data stays in the file.
    /// </summary>
    public class DICOMFile
    {
        private const uint UNDEFINED_LENGTH = 0xFFFFFFFF;
        private const uint ITEM_DELIMITER = 0xFFFEE00D;
        private const uint SEQUENCE_DELIMITER = 0xFFFEE0DD;

        // Explicit VRs whose length takes 4 bytes after 2 reserved ones
        private static readonly string[] LONG_VRS = { "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV" };
        private static readonly string[] TEXT_VRS = { "AE", "AS", "CS", "DA", "DS", "DT", "IS", "LO", "LT", "PN", "SH", "ST", "TM", "UC", "UI", "UR", "UT" };
        private static readonly Encoding LATIN1 = Encoding.GetEncoding("ISO-8859-1");

        public MetaData MetaData { get; private set; }

        public DataSet DataSet { get; private set; }

        public void Open(string argFile)
        {
            using (BinaryReader lReader = new BinaryReader(new FileStream(argFile, FileMode.Open, FileAccess.Read)))
            {
                lReader.BaseStream.Position = 128;
                if (Encoding.ASCII.GetString(lReader.ReadBytes(4)) != "DICM")
                {
                    throw new InvalidDataException(argFile + " is not a DICOM file.");
                }
                this.MetaData = new MetaData(ReadElements(lReader, argFile, true, true));
                bool lExplicitVr = this.MetaData.TransferSyntaxUid != MetaData.IMPLICIT_VR_LITTLE_ENDIAN;
                this.DataSet = new DataSet(ReadElements(lReader, argFile, lExplicitVr, false));
            }
        }

        /// <summary>
        /// Reads elements up to the end of the file, the end of the meta group when argMetaGroup is
        /// set, or the delimiter of the item of undefined length being read.
        /// </summary>
        private static SortedList<uint, Element> ReadElements(BinaryReader argReader, string argFile, bool argExplicitVr, bool argMetaGroup)
        {
            SortedList<uint, Element> rv = new SortedList<uint, Element>();
            Stream lStream = argReader.BaseStream;
            while (lStream.Position < lStream.Length)
            {
                long lStart = lStream.Position;
                uint lTag = ReadTag(argReader);
                if (lTag == ITEM_DELIMITER)
                {
                    argReader.ReadUInt32();
                    break;
                }
                if (argMetaGroup && (lTag >> 16) != 0x0002)
                {
                    lStream.Position = lStart;
                    break;
                }
                string lVr = Dictionary.GetVr(lTag);
                long lLength;
                if (argExplicitVr)
                {
                    lVr = Encoding.ASCII.GetString(argReader.ReadBytes(2));
                    if (Array.IndexOf(LONG_VRS, lVr) >= 0)
                    {
                        argReader.ReadUInt16();
                        lLength = argReader.ReadUInt32();
                    }
                    else
                    {
                        lLength = argReader.ReadUInt16();
                    }
                }
                else
                {
                    lLength = argReader.ReadUInt32();
                }
                if (lLength == UNDEFINED_LENGTH)
                {
                    if (lTag != (uint)Dictionary.TAGS.PIXEL_DATA)
                    {
                        SkipItems(argReader, argFile, argExplicitVr);
                        continue;
                    }
                    // encapsulated pixel data: its fragments run to the end of the file
                    lLength = lStream.Length - lStream.Position;
                }
                rv[lTag] = new Element(lTag, ReadValues(argReader, argFile, lTag, lVr, lLength));
            }
            return rv;
        }

        /// <summary>
        /// Skips the items of a sequence of undefined length, up to and including its delimiter.
        /// </summary>
        private static void SkipItems(BinaryReader argReader, string argFile, bool argExplicitVr)
        {
            while (true)
            {
                uint lTag = ReadTag(argReader);
                uint lLength = argReader.ReadUInt32();
                if (lTag == SEQUENCE_DELIMITER)
                {
                    return;
                }
                if (lLength == UNDEFINED_LENGTH)
                {
                    ReadElements(argReader, argFile, argExplicitVr, false);
                }
                else
                {
                    argReader.BaseStream.Position += lLength;
                }
            }
        }

        private static uint ReadTag(BinaryReader argReader)
        {
            uint lGroup = argReader.ReadUInt16();
            return (lGroup << 16) | argReader.ReadUInt16();
        }

        private static object[] ReadValues(BinaryReader argReader, string argFile, uint argTag, string argVr, long argLength)
        {
            if (argTag == (uint)Dictionary.TAGS.PIXEL_DATA)
            {
                DeferredStream lPixels = new DeferredStream(argFile, argReader.BaseStream.Position, argLength);
                argReader.BaseStream.Position += argLength;
                return new object[] { lPixels };
            }
            byte[] lBytes = argReader.ReadBytes((int)argLength);
            if (lBytes.Length == 0)
            {
                return new object[0];
            }
            if (argVr == "US" || argVr == "UL")
            {
                int lSize = argVr == "US" ? 2 : 4;
                object[] rv = new object[lBytes.Length / lSize];
                for (int i = 0; i < rv.Length; i++)
                {
                    if (lSize == 2)
                        rv[i] = BitConverter.ToUInt16(lBytes, i * lSize);
                    else
                        rv[i] = BitConverter.ToUInt32(lBytes, i * lSize);
                }
                return rv;
            }
            if (Array.IndexOf(TEXT_VRS, argVr) >= 0)
            {
                string lText = LATIN1.GetString(lBytes).TrimEnd(' ', '\0');
                if (argVr == "LT" || argVr == "ST" || argVr == "UT")
                {
                    return new object[] { lText };
                }
                return lText.Split('\\');
            }
            return new object[] { lBytes };
        }
    }
}
