// Stand-in for the Krypton toolkit's KryptonPanel (the Krypton UI library is not served): a Windows
// Forms panel whose common state's Color1 is its background colour.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonPanel : Panel, ISupportInitialize
    {
        private readonly PaletteBack stateCommon;

        public KryptonPanel()
        {
            stateCommon = new PaletteBack(this);
        }

        public PaletteBack StateCommon
        {
            get { return stateCommon; }
        }

        /// <summary>
        /// The panel has no settings that wait for the end of initialization.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class PaletteBack
    {
        private readonly Control owner;
        private Color color1 = Color.Empty;

        internal PaletteBack(Control owner)
        {
            this.owner = owner;
        }

        public Color Color1
        {
            get { return color1; }
            set
            {
                color1 = value;
                owner.BackColor = value;
            }
        }
    }
}
