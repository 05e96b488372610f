// Stand-in for the digimed.dom.iod library: the modules an information object definition is
// made of, with the attributes they hold.
using System;

namespace digimed.dom.iod.module
{
    public class PatientModule
    {
        public string patientName;
        public string patientID;
        public string patientDOB;
        public string patientSex;
    }

    public class GeneralStudyModule
    {
        public string studyID;
        public string studyDescription;
    }

    public class GeneralSeriesModule
    {
        public string bodypart;
    }

    public class ImagePixelModule
    {
        public ushort samplePerPixel;
        public ushort rows;
        public ushort columns;
        public ushort bitsAllocated;
        public ushort bitsStored;
        public int[] histogram;
        public int maxPixelValue;
        public int minPixelValue;
    }
}
