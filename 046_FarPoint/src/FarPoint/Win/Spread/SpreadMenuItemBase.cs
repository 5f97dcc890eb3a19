/*
 * Base menu item that swallows Left and Right keys when there is no menu to move to. It also
 * carries a SuppressCheckMark flag, which ModernMenuRenderer reads to leave the tick out of a
 * checked item.
 */
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    internal class SpreadMenuItemBase : ToolStripMenuItem
    {
        private bool suppressCheckMark;

        public SpreadMenuItemBase(string text) : base(text) { }
        public SpreadMenuItemBase() { }

        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // Left is consumed when the item lacks an owner item or owner. Right is consumed when
            // there is no non-empty drop-down. Returning true marks the key handled.
            if (keyData == Keys.Left && (OwnerItem == null || Owner == null)
                || keyData == Keys.Right
                && (!HasDropDownItems ||
                DropDown == null || DropDown.Items.Count == 0))
            {
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        internal bool SuppressCheckMark
        {
            get { return suppressCheckMark; }
            set { suppressCheckMark = value; }
        }
    }
}
