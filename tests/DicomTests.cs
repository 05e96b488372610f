/*
 * Checks that DicomConverter.LoadImage reads a hand-built DICOM part 10 file into a CR image
 * definition and raw pixel bytes, and that it refuses files in another transfer syntax or of
 * another modality. WriteDicom assembles each file in the test's temporary folder, writing every
 * element through WriteElement, which picks the implicit or explicit layout for that element. The
 * tests then load the file and check the definition, the pixels or the exception message.
 */
using System;
using System.IO;
using System.Text;
using DicomImport;
using Xunit;

namespace HdrToneMapping.Tests
{
    [Collection("ImageState")]
    public class DicomTests : FolderTests
    {
        private const string ImplicitVrLittleEndian = "1.2.840.10008.1.2";
        private const string ExplicitVrLittleEndian = "1.2.840.10008.1.2.1";

        [Fact]
        public void LoadImage_FillsDefinitionAndPixels()
        {
            // Twelve samples fill 3 rows of 4 columns, stepping by 5000 so the largest, 11 × 5000
            // = 55000, still fits a ushort and every sample after the first needs its high byte.
            ushort[] gradient = new ushort[3 * 4];
            for (int i = 0; i < gradient.Length; i++)
            {
                gradient[i] = (ushort)(i * 5000);
            }
            JpegTransforms.ImageFile image = new DicomConverter().LoadImage(WriteDicom(ImplicitVrLittleEndian, 3, 4, gradient));
            digimed.dom.iod.CRImageIOD iod = (digimed.dom.iod.CRImageIOD)image.Definition;
            Assert.Equal(3, iod.imagePixel.rows);
            Assert.Equal(4, iod.imagePixel.columns);
            Assert.Equal(16, iod.imagePixel.bitsAllocated);
            Assert.Equal(16, iod.imagePixel.bitsStored);
            Assert.Equal("Doe^Jane", iod.patient.patientName);
            // No patient ID or window centre element is written, so the definition has no ID and
            // the centre is expected as -1.
            Assert.Null(iod.patient.patientID);
            Assert.Equal(-1, iod.winCenter);
            for (int i = 0; i < gradient.Length; i++)
            {
                // Pixels holds two bytes per sample, low byte first: 55000 is read back as 216 +
                // 256 × 214.
                Assert.Equal(gradient[i], image.Pixels[2 * i] + 256 * image.Pixels[2 * i + 1]);
            }
            image.Dispose();
        }

        [Fact]
        public void LoadImage_RefusesOtherTransferSyntax()
        {
            string path = WriteDicom(ExplicitVrLittleEndian, 2, 2, new ushort[4]);
            NotImplementedException e = Assert.Throws<NotImplementedException>(() => new DicomConverter().LoadImage(path));
            Assert.Equal("This is a proof of concept prototype. I can only accept non-compressed image format, not including [Explicit Vr Little Endian]", e.Message);

            // An implicit-VR file passes the transfer syntax check, so the CT modality alone
            // brings the second refusal.
            path = WriteDicom(ImplicitVrLittleEndian, 2, 2, new ushort[4], "CT");
            e = Assert.Throws<NotImplementedException>(() => new DicomConverter().LoadImage(path));
            Assert.Equal("This is a proof of concept prototype. I can only read CR images.", e.Message);
        }

        /// <summary>
        /// A part 10 file: preamble, DICM, the transfer syntax in the explicit-VR meta group, then a
        /// data set of the modality (one 16-bit sample per pixel) in that transfer syntax.
        /// </summary>
        private string WriteDicom(string transferSyntax, ushort rows, ushort columns, ushort[] pixels, string modality = "CR")
        {
            string path = Path.Combine(directory, "image.dcm");
            // Any syntax other than implicit VR little endian gets VR codes in its data set; the
            // meta element is written with them in every case.
            bool explicitVr = transferSyntax != ImplicitVrLittleEndian;
            byte[] pixelData = new byte[pixels.Length * 2];
            // BlockCopy keeps the machine's byte order, which on a little-endian machine matches
            // both little-endian syntaxes used here.
            Buffer.BlockCopy(pixels, 0, pixelData, 0, pixelData.Length);
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new byte[128]);
                writer.Write(Encoding.ASCII.GetBytes("DICM"));
                // The trailing NUL pads the UID to an even length: the 17 characters of
                // ImplicitVrLittleEndian become 18 bytes.
                WriteElement(writer, 0x0002, 0x0010, "UI", true, Encoding.ASCII.GetBytes(transferSyntax + "\0"));
                WriteElement(writer, 0x0008, 0x0060, "CS", explicitVr, Encoding.ASCII.GetBytes(modality));
                WriteElement(writer, 0x0010, 0x0010, "PN", explicitVr, Encoding.ASCII.GetBytes("Doe^Jane"));
                WriteElement(writer, 0x0028, 0x0002, "US", explicitVr, BitConverter.GetBytes((ushort)1));
                WriteElement(writer, 0x0028, 0x0010, "US", explicitVr, BitConverter.GetBytes(rows));
                WriteElement(writer, 0x0028, 0x0011, "US", explicitVr, BitConverter.GetBytes(columns));
                WriteElement(writer, 0x0028, 0x0100, "US", explicitVr, BitConverter.GetBytes((ushort)16));
                WriteElement(writer, 0x0028, 0x0101, "US", explicitVr, BitConverter.GetBytes((ushort)16));
                WriteElement(writer, 0x7FE0, 0x0010, "OW", explicitVr, pixelData);
            }
            return path;
        }

        private static void WriteElement(BinaryWriter writer, ushort group, ushort element, string vr, bool explicitVr, byte[] value)
        {
            writer.Write(group);
            writer.Write(element);
            // Implicit VR writes only a 4-byte length after the tag; explicit VR writes the
            // two-letter code, then for OW two zero bytes and a 4-byte length, otherwise a 2-byte
            // length.
            if (!explicitVr)
            {
                writer.Write((uint)value.Length);
            }
            else if (vr == "OW")
            {
                writer.Write(Encoding.ASCII.GetBytes(vr));
                writer.Write((ushort)0);
                writer.Write((uint)value.Length);
            }
            else
            {
                writer.Write(Encoding.ASCII.GetBytes(vr));
                writer.Write((ushort)value.Length);
            }
            writer.Write(value);
        }
    }
}
