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
        private readonly NavigatorButton button = new NavigatorButton();
        private readonly NavigatorHeader header = new NavigatorHeader();
        private readonly KryptonPageCollection pages;
        private readonly PaletteNavigator overrideFocus = new PaletteNavigator();
        private readonly PaletteNavigator stateCommon = new PaletteNavigator();
        private readonly PaletteNavigator stateDisabled = new PaletteNavigator();
        private readonly PaletteNavigator stateNormal = new PaletteNavigator();
        private readonly PaletteNavigator statePressed = new PaletteNavigator();
        private readonly PaletteNavigator stateSelected = new PaletteNavigator();
        private readonly PaletteNavigator stateTracking = new PaletteNavigator();

        public KryptonNavigator()
        {
            bar = new NavigatorBar(this);
            pages = new KryptonPageCollection(this);
        }

        public NavigatorBar Bar
        {
            get { return bar; }
        }

        public NavigatorButton Button
        {
            get { return button; }
        }

        public NavigatorHeader Header
        {
            get { return header; }
        }

        public KryptonPageCollection Pages
        {
            get { return pages; }
        }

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
        private readonly ButtonSpecAny closeButton = new ButtonSpecAny();
        private readonly ButtonSpecAny contextButton = new ButtonSpecAny();
        private readonly ButtonSpecAny nextButton = new ButtonSpecAny();
        private readonly ButtonSpecAny previousButton = new ButtonSpecAny();

        public ButtonSpecAny CloseButton
        {
            get { return closeButton; }
        }

        public ButtonSpecAny ContextButton
        {
            get { return contextButton; }
        }

        public ButtonSpecAny NextButton
        {
            get { return nextButton; }
        }

        public ButtonSpecAny PreviousButton
        {
            get { return previousButton; }
        }

        public ButtonDisplay CloseButtonDisplay { get; set; }
    }

    public class NavigatorHeader
    {
        private readonly HeaderValues headerValuesPrimary = new HeaderValues();
        private readonly HeaderValues headerValuesSecondary = new HeaderValues();

        public HeaderValues HeaderValuesPrimary
        {
            get { return headerValuesPrimary; }
        }

        public HeaderValues HeaderValuesSecondary
        {
            get { return headerValuesSecondary; }
        }
    }

    public class HeaderValues
    {
        public string Heading { get; set; }
        public string Description { get; set; }
        public Image Image { get; set; }
    }

    public class PaletteNavigator
    {
        private readonly PaletteRibbonTab ribbonTab = new PaletteRibbonTab();

        public PaletteRibbonTab RibbonTab
        {
            get { return ribbonTab; }
        }
    }

    public class PaletteRibbonTab
    {
        private readonly PaletteRibbonDouble tabDraw = new PaletteRibbonDouble();

        public PaletteRibbonDouble TabDraw
        {
            get { return tabDraw; }
        }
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
