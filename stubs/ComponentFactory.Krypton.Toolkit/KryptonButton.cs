// Stand-in for the Krypton toolkit's KryptonButton, KryptonCheckButton and KryptonCheckBox (the
// Krypton UI library is not served): a Windows Forms button, a check box drawn as a toggle button,
// and a check box, each showing its Values text and image.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonButton : Button
    {
        private readonly ButtonValues values;

        public KryptonButton()
        {
            values = new ButtonValues(this);
        }

        public ButtonValues Values
        {
            get { return values; }
        }
    }

    public class KryptonCheckButton : CheckBox
    {
        private readonly ButtonValues values;

        public KryptonCheckButton()
        {
            values = new ButtonValues(this);
            Appearance = Appearance.Button;
            TextAlign = ContentAlignment.MiddleCenter;
        }

        public ButtonValues Values
        {
            get { return values; }
        }
    }

    public class KryptonCheckBox : CheckBox
    {
        private readonly LabelValues values;

        public KryptonCheckBox()
        {
            values = new LabelValues(this);
        }

        public LabelValues Values
        {
            get { return values; }
        }
    }
}
