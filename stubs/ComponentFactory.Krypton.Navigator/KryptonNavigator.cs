// Stand-in for the Krypton navigator's KryptonNavigator (the Krypton UI library is not served): a
// Windows Forms tab control whose pages are KryptonPages; the bar orientation places the tabs.
// Header, buttons and palette states only style the real navigator's drawing and are kept only.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Navigator
{
    public class KryptonNavigator : TabControl, ISupportInitialize
    {
        private readonly NavigatorBar bar;
        private readonly KryptonPageCollection pages;

        public KryptonNavigator()
        {
            bar = new NavigatorBar(this);
            pages = new KryptonPageCollection(this);
        }

        public NavigatorBar Bar
        {
            get { return bar; }
        }

        public NavigatorButton Button { get; } = new NavigatorButton();

        public NavigatorHeader Header { get; } = new NavigatorHeader();

        public KryptonPageCollection Pages
        {
            get { return pages; }
        }

        public PaletteNavigator OverrideFocus { get; } = new PaletteNavigator();

        public PaletteNavigator StateCommon { get; } = new PaletteNavigator();

        public PaletteNavigator StateDisabled { get; } = new PaletteNavigator();

        public PaletteNavigator StateNormal { get; } = new PaletteNavigator();

        public PaletteNavigator StatePressed { get; } = new PaletteNavigator();

        public PaletteNavigator StateSelected { get; } = new PaletteNavigator();

        public PaletteNavigator StateTracking { get; } = new PaletteNavigator();

        /// <summary>
        /// The tab control has no settings that wait for the end of initialization.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class KryptonPageCollection
    {
        private readonly TabControl owner;

        internal KryptonPageCollection(TabControl owner)
        {
            this.owner = owner;
        }

        public void AddRange(KryptonPage[] pages)
        {
            owner.TabPages.AddRange(pages);
        }
    }

    /// <summary>
    /// BarOrientation puts the tabs at the top or the bottom of the pages.
    /// </summary>
    public class NavigatorBar
    {
        private readonly TabControl owner;
        private VisualOrientation barOrientation = VisualOrientation.Top;

        internal NavigatorBar(TabControl owner)
        {
            this.owner = owner;
        }

        public VisualOrientation BarOrientation
        {
            get { return barOrientation; }
            set
            {
                barOrientation = value;
                // Only Bottom moves the tabs in this stub, and Left and Right both leave them at
                // the top, unlike the Krypton navigator, which places its bar on the left or right
                // side for those values.
                owner.Alignment = value == VisualOrientation.Bottom ? TabAlignment.Bottom : TabAlignment.Top;
            }
        }

        public TabStyle TabStyle { get; set; }
    }

    public enum ButtonDisplay
    {
        Hide
    }

    public class NavigatorButton
    {

        public ButtonSpecAny CloseButton { get; } = new ButtonSpecAny();

        public ButtonSpecAny ContextButton { get; } = new ButtonSpecAny();

        public ButtonSpecAny NextButton { get; } = new ButtonSpecAny();

        public ButtonSpecAny PreviousButton { get; } = new ButtonSpecAny();

        public ButtonDisplay CloseButtonDisplay { get; set; }
    }

    public class NavigatorHeader
    {

        public HeaderValues HeaderValuesPrimary { get; } = new HeaderValues();

        public HeaderValues HeaderValuesSecondary { get; } = new HeaderValues();
    }

    public class HeaderValues
    {
        public string Heading { get; set; }
        public string Description { get; set; }
        public Image Image { get; set; }
    }

    public class PaletteNavigator
    {

        public PaletteRibbonTab RibbonTab { get; } = new PaletteRibbonTab();
    }

    public class PaletteRibbonTab
    {

        public PaletteRibbonDouble TabDraw { get; } = new PaletteRibbonDouble();
    }

    public class PaletteRibbonDouble
    {
        public Color BackColor1 { get; set; }
        public Color BackColor2 { get; set; }
        public Color BackColor3 { get; set; }
        public Color BackColor4 { get; set; }
        public Color BackColor5 { get; set; }
        public Color TextColor { get; set; }
    }
}
