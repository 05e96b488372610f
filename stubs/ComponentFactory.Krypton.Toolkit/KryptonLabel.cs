// Stand-in for the Krypton toolkit's KryptonLabel and KryptonLinkLabel (the Krypton UI library is
// not served): Windows Forms labels that size to their text; the link label looks like a link and
// raises LinkClicked when clicked.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonLabel : Label
    {
        private readonly LabelValues values;

        public KryptonLabel()
        {
            values = new LabelValues(this);
            AutoSize = true;
        }

        public LabelValues Values
        {
            get { return values; }
        }

        public LabelStyle LabelStyle { get; set; }
    }

    public class KryptonLinkLabel : KryptonLabel
    {
        public event EventHandler LinkClicked;

        public KryptonLinkLabel()
        {
            ForeColor = Color.Blue;
            Font = new Font(Font, FontStyle.Underline);
            Cursor = Cursors.Hand;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (LinkClicked != null)
                LinkClicked(this, e);
        }
    }
}
