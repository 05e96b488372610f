// Stand-in for the Krypton toolkit's button specs (the Krypton UI library is not served): a form's
// extra caption buttons, shown here as buttons on a tool strip at the top of the window.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class ButtonSpecAny
    {
        public string Text { get; set; }
        public string ExtraText { get; set; }
        public Image Image { get; set; }
        public Image ToolTipImage { get; set; }
        public PaletteButtonStyle Style { get; set; }
        public string UniqueName { get; set; }

        public event EventHandler Click;

        internal void PerformClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The strip is made with the first spec added. It sits in the form's top padding, so docked
    /// controls fill the client area below it.
    /// </summary>
    public class ButtonSpecFormCollection
    {
        private readonly Form owner;
        private ToolStrip strip;

        internal ButtonSpecFormCollection(Form owner)
        {
            this.owner = owner;
        }

        public void AddRange(ButtonSpecAny[] specs)
        {
            if (strip == null)
            {
                strip = new ToolStrip();
                strip.Dock = DockStyle.None;
                strip.GripStyle = ToolStripGripStyle.Hidden;
                owner.Padding = new Padding(0, strip.Height, 0, 0);
                owner.Controls.Add(strip);
            }
            foreach (ButtonSpecAny spec in specs)
            {
                ButtonSpecAny clicked = spec;
                ToolStripButton button = new ToolStripButton(spec.Text, spec.Image);
                button.Click += delegate { clicked.PerformClick(); };
                strip.Items.Add(button);
            }
        }
    }
}
