namespace HdrToneMapping
{
  /// <summary>
  /// What a new ToneMapForm loads on its worker: one file for HDR, EXR and DICOM, a list of
  /// photos for LDR and MDR, with Option telling whether they are auto-aligned.
  /// </summary>
  internal class LoadRequest
  {
    public ImageKind Kind;
    public string FileName;
    public string[] FileNames;
    public bool Option;
  }
}
