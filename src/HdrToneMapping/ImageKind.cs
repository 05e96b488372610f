/*
 * Internal int-backed enum numbering five image kinds from 0 to 4.
 */
namespace HdrToneMapping
{
    enum ImageKind:int
    {
        HDR = 0,
        EXR = 1,
        LDR = 2,
        MDR = 3,
        DICOM = 4,
    }
}
