// Stand-in for the Krypton toolkit's KryptonSplitContainer (the Krypton UI library is not served):
// a Windows Forms split container whose two panels are Krypton panels filling its own panels.
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonSplitContainer : SplitContainer
    {
        private readonly KryptonPanel panel1 = new KryptonPanel();
        private readonly KryptonPanel panel2 = new KryptonPanel();

        public KryptonSplitContainer()
        {
            panel1.Dock = DockStyle.Fill;
            panel2.Dock = DockStyle.Fill;
            base.Panel1.Controls.Add(panel1);
            base.Panel2.Controls.Add(panel2);
        }

        public new KryptonPanel Panel1
        {
            get { return panel1; }
        }

        public new KryptonPanel Panel2
        {
            get { return panel2; }
        }

        public SeparatorStyle SeparatorStyle { get; set; }
    }
}
