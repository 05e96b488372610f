namespace JpegTransforms
{
    public class ImageFile : System.IDisposable
    {

        public byte[] Data;
        public global::Imaging.ImageMetadata Metadata;
        public digimed.dom.iod.InformationObjectDefinition Definition;
        public long Length;
        public string FileName;

        public global::Imaging.ByteBuffer Stream;


        public ImageFile()
        {
        }

        /// <summary>
        /// Only Stream is released, while Data, Metadata and Definition are kept. Every call forces
        /// a full garbage collection.
        /// </summary>
        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
            }
            Stream = null;
            System.GC.Collect();
        }

    }
}
