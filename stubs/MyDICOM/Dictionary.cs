// Stand-in for the MyDICOM library's data dictionary: the tags DicomConverter asks for, and the
// value representation of each, which an implicit-VR data set does not carry.
using System;

namespace MyDICOM
{
    public static class Dictionary
    {
        /// <summary>
        /// Each value is the tag as group * 65536 + element.
        /// </summary>
        public enum TAGS : uint
        {
            TRANSFER_SYNTAX_UID = 0x00020010,
            MODALITY = 0x00080060,
            PATIENT_NAME = 0x00100010,
            PATIENT_ID = 0x00100020,
            PATIENT_DOB = 0x00100030,
            PATIENT_SEX = 0x00100040,
            BODY_PART = 0x00180015,
            STUDY_ID = 0x00200010,
            STUDY_DESCRIPTION = 0x00081030,
            SAMPLE_PER_PIXEL = 0x00280002,
            ROWS = 0x00280010,
            COLUMNS = 0x00280011,
            BITS_ALLOCATED = 0x00280100,
            BITS_STORED = 0x00280101,
            WINDOW_CENTER = 0x00281050,
            WINDOW_WIDTH = 0x00281051,
            PIXEL_DATA = 0x7FE00010
        }

        /// <summary>
        /// The value representation of a tag in this dictionary; UN for any other tag.
        /// </summary>
        internal static string GetVr(uint argTag)
        {
            switch ((TAGS)argTag)
            {
                case TAGS.TRANSFER_SYNTAX_UID:
                    return "UI";
                case TAGS.MODALITY:
                case TAGS.PATIENT_SEX:
                case TAGS.BODY_PART:
                    return "CS";
                case TAGS.PATIENT_NAME:
                    return "PN";
                case TAGS.PATIENT_ID:
                case TAGS.STUDY_DESCRIPTION:
                    return "LO";
                case TAGS.PATIENT_DOB:
                    return "DA";
                case TAGS.STUDY_ID:
                    return "SH";
                case TAGS.SAMPLE_PER_PIXEL:
                case TAGS.ROWS:
                case TAGS.COLUMNS:
                case TAGS.BITS_ALLOCATED:
                case TAGS.BITS_STORED:
                    return "US";
                case TAGS.WINDOW_CENTER:
                case TAGS.WINDOW_WIDTH:
                    return "DS";
                case TAGS.PIXEL_DATA:
                    return "OW";
                default:
                    return "UN";
            }
        }
    }
}
