/*
 * A menu separator that is always disabled and never selectable: Enabled always reads false and
 * ignores writes, and CanSelect is false.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    [ToolboxItem(false)]
    internal class NonSelectableSeparator : ToolStripSeparator
    {
        public override bool Enabled
        {
            get { return false; }
            set { }
        }

        public NonSelectableSeparator()
        {
            base.Enabled = false;
        }

        public override bool CanSelect
        {
            get { return false; }
        }
    }
}
