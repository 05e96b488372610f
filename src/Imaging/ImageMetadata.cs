/*
 * Holds an image's descriptive fields, some as TextValue and some as plain strings; the
 * constructor sets nothing, so every reference field starts null.
 */
namespace Imaging
{
    public class ImageMetadata
    {

        public ushort BitDepth;


        public global::Color.TextValue Title;

        public global::Color.TextValue Author;


        public global::Color.TextValue Creator;

        public global::Color.TextValue Notes;

        public string Source;

        public string Camera;


        public global::Color.TextValue Location;

        public string Format;


        public ImageMetadata()
        {
        }
    }
}
