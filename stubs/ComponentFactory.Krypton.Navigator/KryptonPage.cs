// Stand-in for the Krypton navigator's KryptonPage (the Krypton UI library is not served): a
// Windows Forms tab page; its tooltip title, unique name and palette states are kept only.
using System.ComponentModel;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Navigator
{
    public class KryptonPage : TabPage, ISupportInitialize
    {
        private readonly PaletteNavigator overrideFocus = new PaletteNavigator();
        private readonly PaletteNavigator stateCommon = new PaletteNavigator();
        private readonly PaletteNavigator stateDisabled = new PaletteNavigator();
        private readonly PaletteNavigator stateNormal = new PaletteNavigator();
        private readonly PaletteNavigator statePressed = new PaletteNavigator();
        private readonly PaletteNavigator stateSelected = new PaletteNavigator();
        private readonly PaletteNavigator stateTracking = new PaletteNavigator();

        public string ToolTipTitle { get; set; }
        public string UniqueName { get; set; }

        public PaletteNavigator OverrideFocus
        {
            get { return overrideFocus; }
        }

        public PaletteNavigator StateCommon
        {
            get { return stateCommon; }
        }

        public PaletteNavigator StateDisabled
        {
            get { return stateDisabled; }
        }

        public PaletteNavigator StateNormal
        {
            get { return stateNormal; }
        }

        public PaletteNavigator StatePressed
        {
            get { return statePressed; }
        }

        public PaletteNavigator StateSelected
        {
            get { return stateSelected; }
        }

        public PaletteNavigator StateTracking
        {
            get { return stateTracking; }
        }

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
