/*
 * Opens a DICOM file and accepts it only if its transfer syntax is implicit VR little endian and
 * its modality is CR. For an accepted file, it prints every readable element to the console and
 * copies the pixel stream into a two-bytes-per-pixel buffer in fixed-size chunks. It then builds a
 * histogram with min and max from sampled values and reads patient, study, series and window
 * attributes. All of this goes into a CRImageIOD that becomes the returned image's Definition.
 */
using System;
using System.Collections.Generic;
using MyDICOM;

namespace DicomImport
{ 
    /// <summary>
    /// Read CR exam into a EssentialHDR image object
    /// </summary>
    public class DicomConverter
    {
        /// <summary>
        /// Chunk buffer of 262144 bytes for draining the pixel stream; being static, one array is
        /// shared by all instances and calls, created on the first LoadImage.
        /// </summary>
        private static byte[] readBuffer = null;

        /// <summary>
        /// This is the primary entry point ...
        /// </summary>
        public JpegTransforms.ImageFile LoadImage(string argFile)
        {
            if (DicomConverter.readBuffer == null)
            {
                DicomConverter.readBuffer = new byte[262144];
            }
            JpegTransforms.ImageFile rv = new JpegTransforms.ImageFile();
            MyDICOM.DICOMFile lDICOMFile = new MyDICOM.DICOMFile();
            lDICOMFile.Open(argFile);
            MyDICOM.Element lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.MODALITY);
            string lCR_EXAM = lElement.Get(0).ToString();
            string lReadSyntax = lDICOMFile.MetaData.Tsn.ToString();
            // The transfer syntax is checked before the modality, so a file with any other syntax
            // fails here whatever its modality.
            if (lReadSyntax.Equals("Implicit Vr Little Endian") == false)
            {
                throw new NotImplementedException("This is a proof of concept prototype. I can only accept non-compressed image format, not including ["
                    + lReadSyntax + "]");
            }
            if (lCR_EXAM.Equals("CR"))
            {
                // Prints tag, VM and first value, tab-separated, for each element; elements whose
                // Get(0) throws or yields null are skipped.
                System.Collections.IEnumerator enumerator = lDICOMFile.DataSet.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    MyDICOM.Element lElement2 = (MyDICOM.Element)enumerator.Current;
                    object v = null;
                    try
                    {
                        v = lElement2.Get(0);
                    }
                    catch (Exception)
                    {
                    }
                    if (v != null)
                        Console.WriteLine("" + lElement2.Tag + " \t " + lElement2.Vm + " \t " + lElement2.Get(0).ToString());
                }
                digimed.dom.iod.CRImageIOD lCRImageIOD = new digimed.dom.iod.CRImageIOD();
                lCRImageIOD.imagePixel = new digimed.dom.iod.module.ImagePixelModule();
                lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.SAMPLE_PER_PIXEL);
                // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, and
                // nothing here catches it.
                lCRImageIOD.imagePixel.samplePerPixel = Convert.ToUInt16(lElement.Get(0));
                lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.ROWS);
                lCRImageIOD.imagePixel.rows = Convert.ToUInt16(lElement.Get(0));
                lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.COLUMNS);
                lCRImageIOD.imagePixel.columns = Convert.ToUInt16(lElement.Get(0));
                lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.BITS_ALLOCATED);
                lCRImageIOD.imagePixel.bitsAllocated = Convert.ToUInt16(lElement.Get(0));
                lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.BITS_STORED);
                lCRImageIOD.imagePixel.bitsStored = Convert.ToUInt16(lElement.Get(0));
                lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.PIXEL_DATA);
                MyDICOM.DeferredStream lInputDeferredStream = (MyDICOM.DeferredStream)lElement.Get(0);
                Int32 lNbrOfByteInInputFile = Convert.ToInt32(lInputDeferredStream.Length);
                //read in image bytes into bitmap
                rv.Pixels = new Imaging.ByteBuffer(lCRImageIOD.imagePixel.columns, lCRImageIOD.imagePixel.rows * 2);
                int lCapacity = lCRImageIOD.imagePixel.columns * lCRImageIOD.imagePixel.rows * 2;
                int i = 0;
                int j = 1;
                int tbytes = 0;
                // Reads until the stream returns 0 bytes; lCount clamps each chunk to the space
                // left, so bytes beyond lCapacity are read but dropped, and i and tbytes end equal
                // and at most lCapacity. If CanRead is false nothing is copied and tbytes stays 0.
                if (lInputDeferredStream.CanRead)
                {
                    do
                    {
                        j = lInputDeferredStream.Read(readBuffer, 0, readBuffer.Length);
                        int lCount = Math.Max(0, Math.Min(j, lCapacity - i));
                        for (int ik = i; ik < i + lCount; ik++)
                            rv.Pixels[ik] = readBuffer[ik - i];
                        i += lCount;
                        tbytes += lCount;
                    } while (j > 0);
                }
                // With no bytes copied, the module records min 65535, max 0 and an all-zero
                // histogram.
                lCRImageIOD.imagePixel.histogram = new int[65536];
                Int32 minPixelValue = 65535;
                int maxPixelValue = 0;
                // Samples every eighth Pixels element within the first tbytes/2 positions, using
                // each value directly as a histogram index. Example: tbytes 10,240,000 keeps ik
                // below 5,120,000, giving 640,000 samples.
                for (int ik = 0; ik < tbytes / 2; ik += 8)
                {
                    if (rv.Pixels[ik] > maxPixelValue)
                        maxPixelValue = rv.Pixels[ik];
                    if (rv.Pixels[ik] < minPixelValue)
                        minPixelValue = rv.Pixels[ik];
                    lCRImageIOD.imagePixel.histogram[rv.Pixels[ik]]++;
                }
                lCRImageIOD.imagePixel.maxPixelValue = maxPixelValue;
                lCRImageIOD.imagePixel.minPixelValue = minPixelValue;

                lCRImageIOD.patient = new digimed.dom.iod.module.PatientModule();
                // ReadAttribute turns a missing or unreadable tag into a null field rather than
                // stopping the load.
                lCRImageIOD.patient.patientName = this.ReadAttribute(lDICOMFile, lCRImageIOD, MyDICOM.Dictionary.TAGS.PATIENT_NAME);
                lCRImageIOD.patient.patientID = this.ReadAttribute(lDICOMFile, lCRImageIOD, MyDICOM.Dictionary.TAGS.PATIENT_ID);
                lCRImageIOD.patient.patientDOB = this.ReadAttribute(lDICOMFile, lCRImageIOD, MyDICOM.Dictionary.TAGS.PATIENT_DOB);
                lCRImageIOD.patient.patientSex = this.ReadAttribute(lDICOMFile, lCRImageIOD, MyDICOM.Dictionary.TAGS.PATIENT_SEX);

                lCRImageIOD.generalStudy = new digimed.dom.iod.module.GeneralStudyModule();
                lCRImageIOD.generalStudy.studyID = this.ReadAttribute(lDICOMFile, lCRImageIOD, MyDICOM.Dictionary.TAGS.STUDY_ID);
                lCRImageIOD.generalStudy.studyDescription = this.ReadAttribute(lDICOMFile, lCRImageIOD, MyDICOM.Dictionary.TAGS.STUDY_DESCRIPTION);
                lCRImageIOD.generalSeries = new digimed.dom.iod.module.GeneralSeriesModule();
                lCRImageIOD.generalSeries.bodypart = this.ReadAttribute(lDICOMFile, lCRImageIOD, MyDICOM.Dictionary.TAGS.BODY_PART);


                try
                {
                    // -1 is set before the lookup, so a missing tag or a value outside the UInt16
                    // range leaves -1 behind once the empty catch swallows the error.
                    lCRImageIOD.winCenter = -1;
                    lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.WINDOW_CENTER);
                    lCRImageIOD.winCenter = Convert.ToUInt16(lElement.Get(0));
                }
                catch (Exception)
                {
                }
                try
                {
                    lCRImageIOD.winWidth = -1;
                    lElement = lDICOMFile.DataSet.Get(MyDICOM.Dictionary.TAGS.WINDOW_WIDTH);
                    lCRImageIOD.winWidth = Convert.ToUInt16(lElement.Get(0));
                }
                catch (Exception)
                {
                }
                // The IOD carries pixel statistics and study data; the pixel bytes themselves stay
                // in Pixels.
                rv.Definition = lCRImageIOD;
            }
            else
            {
                // Reached only for a file that passed the transfer-syntax check but whose modality
                // is not exactly CR.
                throw new NotImplementedException("This is a proof of concept prototype. I can only read CR images.");
            }
            return rv;
        }

        /// <summary>
        /// Read attribute into string. Return null if not found.
        /// </summary>
        private string ReadAttribute(MyDICOM.DICOMFile argDICOMFile, digimed.dom.iod.CRImageIOD argCRImageIOD, MyDICOM.Dictionary.TAGS argTags)
        {
            string rv = null;
            // Any exception from the lookup or from Get(0) is swallowed, so callers also get null
            // for a tag that exists but cannot be read.
            try
            {
                MyDICOM.Element lElement = argDICOMFile.DataSet.Get(argTags);
                rv = lElement.Get(0).ToString();
            }
            catch (Exception)
            {
            }
            return rv;
        }

    }
}
