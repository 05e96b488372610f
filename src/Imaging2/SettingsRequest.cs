namespace Imaging2
{
    /// <summary>
    /// Input for ImageDocument.ApplySettings. Force becomes the update flag passed to
    /// ImageHistory.Commit.
    /// </summary>
    public sealed class SettingsRequest
    {
        public DicomImport.ParameterSet Settings;
        public bool Force;

        public SettingsRequest(DicomImport.ParameterSet adjusts, bool append)
        {
             Settings = adjusts;
             Force = append;
        }
    }
}
