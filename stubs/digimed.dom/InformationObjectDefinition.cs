// Stand-in for the digimed.dom.iod library: the information object definitions (IODs) a DICOM
// image is read into.
using System;

namespace digimed.dom.iod
{
    public class InformationObjectDefinition
    {
    }

    /// <summary>
    /// A computed radiography image.
    /// </summary>
    public class CRImageIOD : InformationObjectDefinition
    {
        public module.PatientModule patient;
        public module.GeneralStudyModule generalStudy;
        public module.GeneralSeriesModule generalSeries;
        public module.ImagePixelModule imagePixel;
        public int winCenter;
        public int winWidth;
    }
}
