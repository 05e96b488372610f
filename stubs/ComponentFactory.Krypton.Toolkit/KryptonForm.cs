// Stand-in for the Krypton toolkit's KryptonForm (the Krypton UI library is not served): a plain
// Windows Forms form whose palette states keep the border settings and whose button specs show
// as buttons on a strip along the top of the window.
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonForm : Form
    {
        private readonly ButtonSpecFormCollection buttonSpecs;

        public KryptonForm()
        {
            buttonSpecs = new ButtonSpecFormCollection(this);
        }

        public PaletteForm StateCommon { get; } = new PaletteForm();

        public PaletteForm StateActive { get; } = new PaletteForm();

        public ButtonSpecFormCollection ButtonSpecs
        {
            get { return buttonSpecs; }
        }
    }
}
