namespace JpegTransforms
{
    public class ImageFile : System.IDisposable
    {

        public byte[] Data;
        public global::Imaging.ImageMetadata Metadata;
        public digimed.dom.iod.InformationObjectDefinition Definition;
        public long Length;
        public string FileName;

        public global::Imaging.ByteBuffer Pixels;


        public ImageFile()
        {
        }

        /// <summary>
        /// Only Pixels is released, while Data, Metadata and Definition are kept. Every call forces
        /// a full garbage collection.
        /// </summary>
        public void Dispose()
        {
            if (Pixels != null)
            {
                Pixels.Dispose();
            }
            Pixels = null;
            System.GC.Collect();
        }

    }
}
