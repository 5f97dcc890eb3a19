// Stand-in for the vendor's DevExpress.XtraEditors.BaseEdit: the editor base with an edited value and Enter
// moving on to the next control.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class BaseEdit : Control
    {
        /// <summary>The edited value; the stand-in editors keep it as their text.</summary>
        public virtual object EditValue
        {
            get => Text;
            set => Text = Convert.ToString(value);
        }

        public bool EnterMoveNextControl { get; set; }

        /// <summary>Called by an editor on Enter: moves the focus to the next control when asked to.</summary>
        protected void MoveNextOnEnter(Keys key)
        {
            if (key == Keys.Enter && EnterMoveNextControl && Parent != null)
            {
                Parent.SelectNextControl(this, true, true, true, true);
            }
        }
    }
}
