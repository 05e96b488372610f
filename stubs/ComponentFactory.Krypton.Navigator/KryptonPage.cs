// Stand-in for the Krypton navigator's KryptonPage (the Krypton UI library is not served): a
// Windows Forms tab page; its tooltip title, unique name and palette states are kept only.
using System.ComponentModel;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Navigator
{
    public class KryptonPage : TabPage, ISupportInitialize
    {

        public string ToolTipTitle { get; set; }
        public string UniqueName { get; set; }

        public PaletteNavigator OverrideFocus { get; } = new PaletteNavigator();

        public PaletteNavigator StateCommon { get; } = new PaletteNavigator();

        public PaletteNavigator StateDisabled { get; } = new PaletteNavigator();

        public PaletteNavigator StateNormal { get; } = new PaletteNavigator();

        public PaletteNavigator StatePressed { get; } = new PaletteNavigator();

        public PaletteNavigator StateSelected { get; } = new PaletteNavigator();

        public PaletteNavigator StateTracking { get; } = new PaletteNavigator();

        /// <summary>
        /// The page has no settings that wait for the end of initialization.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
