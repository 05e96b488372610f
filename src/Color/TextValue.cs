/*
 * Holds a single string; the parameterless constructor sets it to empty rather than null.
 */
namespace Color
{
    public class TextValue
    {

        private string text;

        public TextValue()
        {
            this.text = "";
        }

        public TextValue(string text)
        {
            this.text = text;
        }

    }
}
