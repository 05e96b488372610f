// Stand-in for the Krypton toolkit's palette settings (the Krypton UI library is not served): the
// styles and border choices the forms set. They only style the real toolkit's drawing, so the
// stand-in keeps them and draws plain Windows Forms controls.
using System;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteModeManager
    {
        Office2007Silver,
        Office2007Black
    }

    [Flags]
    public enum PaletteDrawBorders
    {
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        All = Top | Bottom | Left | Right
    }

    public enum LabelStyle
    {
        TitlePanel
    }

    public enum SeparatorStyle
    {
        HighProfile
    }

    public enum PaletteButtonStyle
    {
        Gallery
    }

    public enum TabStyle
    {
        StandardProfile
    }

    public enum VisualOrientation
    {
        Top,
        Bottom
    }

    public class PaletteForm
    {
        private readonly PaletteBorder border = new PaletteBorder();

        public PaletteBorder Border
        {
            get { return border; }
        }
    }

    public class PaletteBorder
    {
        public PaletteDrawBorders DrawBorders { get; set; }
    }
}
