// Stand-in for the Krypton toolkit's KryptonManager (the Krypton UI library is not served): it only
// keeps the palette mode chosen for the whole program; the stand-in controls draw as plain Windows
// Forms controls whatever the mode.
using System.ComponentModel;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonManager : Component
    {
        private static PaletteModeManager globalPaletteMode;

        public KryptonManager(IContainer container)
        {
            container.Add(this);
        }

        public PaletteModeManager GlobalPaletteMode
        {
            get { return globalPaletteMode; }
            set { globalPaletteMode = value; }
        }
    }
}
