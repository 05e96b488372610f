// Stand-in for the Krypton toolkit's content values (the Krypton UI library is not served): the
// text and image a control shows. Text is the control's own Text; the image goes onto the label or
// button, before the text. ExtraText and the checked-state images are kept only.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class LabelValues
    {
        private readonly Control owner;
        private Image image;

        internal LabelValues(Control owner)
        {
            this.owner = owner;
        }

        public string Text
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }

        public string ExtraText { get; set; }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Label label = owner as Label;
                if (label != null)
                {
                    label.Image = value;
                    label.ImageAlign = ContentAlignment.MiddleLeft;
                }
                else
                {
                    ButtonBase button = (ButtonBase)owner;
                    button.Image = value;
                    button.TextImageRelation = TextImageRelation.ImageBeforeText;
                }
            }
        }
    }

    public class ButtonValues : LabelValues
    {

        internal ButtonValues(ButtonBase owner) : base(owner)
        {
        }

        public ButtonImageStates ImageStates { get; } = new ButtonImageStates();
    }

    public class ButtonImageStates
    {
        public Image ImageCheckedNormal { get; set; }
        public Image ImageCheckedPressed { get; set; }
        public Image ImageCheckedTracking { get; set; }
    }
}
