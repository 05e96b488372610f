namespace Imaging2
{
    /// <summary>
    /// Input for ImageDocument.ApplySettings. Append becomes the update flag passed to
    /// ImageHistory.Commit.
    /// </summary>
    public sealed class SettingsRequest
    {
        public DicomImport.ParameterSet Settings;
        public bool Append;

        public SettingsRequest(DicomImport.ParameterSet adjusts, bool append)
        {
             Settings = adjusts;
             Append = append;
        }
    }
}
